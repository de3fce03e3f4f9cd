namespace SimpleJSON
{
	/// <summary>Stands in for a missing item; the first write through it attaches a new container to the parent.</summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;
		private JSONNode m_Created;

		public JSONLazyCreator(JSONNode aNode)
		{
			m_Node = aNode;
		}
		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		/// <summary>Reads give lazy creators and a write makes a JSONArray, until one exists.</summary>
		public override JSONNode this[int aIndex]
		{
			get { return (m_Created != null) ? m_Created[aIndex] : new JSONLazyCreator(this); }
			set {
				if (m_Created != null)
					m_Created[aIndex] = value;
				else
					Add(null, value);
			}
		}
		/// <summary>As the int indexer, but a write makes a JSONClass.</summary>
		public override JSONNode this[string aKey]
		{
			get { return (m_Created != null) ? m_Created[aKey] : new JSONLazyCreator(this, aKey); }
			set {
				if (m_Created != null)
					m_Created[aKey] = value;
				else
					Add(aKey ?? "", value);
			}
		}
		/// <summary>Always null; the inherited ToString gives "" and Serialize an empty value.</summary>
		public override string Value
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// The first call puts a new JSONClass (JSONArray for a null key) into the parent, under the
		/// constructor's key if one was given, else appended; items then go into it.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (m_Created == null)
			{
				m_Created = (aKey == null) ? (JSONNode)new JSONArray() : new JSONClass();
				m_Node.Add(m_Key, m_Created);
			}
			m_Created.Add(aKey, aItem);
		}
	}
}
