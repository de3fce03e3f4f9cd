using System.Collections.Generic;

namespace SimpleJSON
{
	/// <summary>A JSON object whose entries keep the order in which their keys were first added.</summary>
	public class JSONClass : JSONNode
	{
		private List<string> m_Keys = new List<string>();
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		/// <summary>A missing key reads as a lazy creator; a write adds or replaces in place.</summary>
		public override JSONNode this[string aKey]
		{
			get {
				JSONNode tmp;
				if (m_Dict.TryGetValue(aKey ?? "", out tmp))
					return tmp;
				return new JSONLazyCreator(this, aKey);
			}
			set { Add(aKey, value); }
		}
		/// <summary>Out of range, a read gives a lazy creator and a write adds under "".</summary>
		public override JSONNode this[int aIndex]
		{
			get {
				if (aIndex < 0 || aIndex >= m_Keys.Count)
					return new JSONLazyCreator(this);
				return m_Dict[m_Keys[aIndex]];
			}
			set {
				if (aIndex < 0 || aIndex >= m_Keys.Count)
					Add(null, value);
				else
					m_Dict[m_Keys[aIndex]] = value;
			}
		}
		public override int Count
		{
			get { return m_Keys.Count; }
		}

		/// <summary>Adds or replaces; a null key is stored as "".</summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null)
				aKey = "";
			if (!m_Dict.ContainsKey(aKey))
				m_Keys.Add(aKey);
			m_Dict[aKey] = aItem;
		}
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Keys.Count)
				return null;
			string key = m_Keys[aIndex];
			JSONNode tmp = m_Dict[key];
			m_Keys.RemoveAt(aIndex);
			m_Dict.Remove(key);
			return tmp;
		}
		/// <summary>Removes the first entry holding this very node; returns the argument either way.</summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			Remove(m_Keys.FindIndex(K => ReferenceEquals(m_Dict[K], aNode)));
			return aNode;
		}

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (string K in m_Keys)
				{
					yield return m_Dict[K];
				}
			}
		}

		public override string ToString()
		{
			string tmp = "{";
			for (int i = 0; i < m_Keys.Count; i++)
			{
				tmp += ((i > 0) ? ", \"" : "\"") + Escape(m_Keys[i]) + "\" : " + m_Dict[m_Keys[i]].ToString();
			}
			return tmp + "}";
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			for (int i = 0; i < m_Keys.Count; i++)
			{
				tmp += ((i > 0) ? ", \n" : "\n") + aPrefix + "   \"" + Escape(m_Keys[i]) + "\" : ";
				tmp += m_Dict[m_Keys[i]].ToString(aPrefix + "   ");
			}
			return tmp + "\n" + aPrefix + "}";
		}
		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			// Layout is the tag byte, an Int32 count, then each key followed by its child.
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Keys.Count);
			foreach (string K in m_Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}
}
