namespace SimpleJSON
{
	/// <summary>A JSON value (string, number, true, false or null) kept as its text.</summary>
	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData)
		{
			m_Data = aData;
		}
		public override string Value
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		/// <summary>
		/// Always a quoted string, also for numbers, true, false and null.
		/// </summary>
		public override string ToString()
		{
			return "\"" + Escape(m_Data) + "\"";
		}
	}
}
