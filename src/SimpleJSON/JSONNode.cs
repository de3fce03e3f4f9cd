using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>Base of every node; its members behave as for a leaf, which has no children.</summary>
	public class JSONNode
	{
		/// <summary>A leaf has no items: reads give a lazy creator and writes are ignored.</summary>
		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { }
		}
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { }
		}
		public virtual string Value
		{
			get { return ""; }
			set { }
		}
		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}
		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}
		public virtual JSONNode Remove(JSONNode aNode)
		{
			return aNode;
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public override string ToString()
		{
			return "";
		}
		public virtual string ToString(string aPrefix)
		{
			return ToString();
		}
		/// <summary>Writes the Value tag byte, then Value (null as "").</summary>
		public virtual void Serialize(System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(Value ?? "");
		}

		/// <summary>Escapes aText for use between JSON double quotes (not added).</summary>
		public static string Escape(string aText)
		{
			if (aText == null)
				return "";
			StringBuilder sb = new StringBuilder(aText.Length + 8);
			foreach (char c in aText)
			{
				int at = "\\\"\n\r\t\b\f".IndexOf(c);
				if (at >= 0)
					sb.Append('\\').Append("\\\"nrtbf"[at]);
				else if (c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>The node's Value; null for a null node or a missing item.</summary>
		public static implicit operator string(JSONNode d)
		{
			return (d is null) ? null : d.Value;
		}
		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}
	}
}
