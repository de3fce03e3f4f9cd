/*
 * Turns JSON text into a tree of nodes by recursive descent over one index i passed by ref. Parse
 * starts ParseValue at 0. ParseValue calls Peek to skip whitespace, then goes to ParseString, to a
 * container loop that recurses for each item, or to a bare literal. Each step leaves i just past
 * what it read, and Fail builds each error with its position.
 */
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>Parses JSON text into JSONClass, JSONArray and JSONData nodes.</summary>
	public static class JSON
	{
		/// <summary>
		/// Returns the top node; numbers, true, false and null become JSONData holding their text.
		/// Throws an Exception on malformed input.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			// Null text parses like empty text, so it ends in the "unexpected end" error rather
			// than a NullReferenceException.
			aJSON = aJSON ?? "";
			JSONNode node = ParseValue(aJSON, ref i);
			// Anything but whitespace after the value is an error; for example "1 2" fails with
			// "unexpected '2'" at 2.
			if (Peek(aJSON, ref i) != '\0')
				throw Fail("unexpected '" + aJSON[i] + "'", i);
			return node;
		}

		private static Exception Fail(string aWhat, int aAt)
		{
			return new Exception("JSON: " + aWhat + " at " + aAt);
		}
		// Skips whitespace (and a byte order mark); returns the next character, or '\0' at the end.
		private static char Peek(string aJSON, ref int i)
		{
			while (i < aJSON.Length && (char.IsWhiteSpace(aJSON[i]) || aJSON[i] == '\uFEFF'))
				i++;
			return (i < aJSON.Length) ? aJSON[i] : '\0';
		}

		private static JSONNode ParseValue(string aJSON, ref int i)
		{
			char c = Peek(aJSON, ref i);
			if (c == '"')
				return new JSONData(ParseString(aJSON, ref i));
			if (c == '{' || c == '[')
			{
				char close = (c == '{') ? '}' : ']';
				JSONNode node = (c == '{') ? (JSONNode)new JSONClass() : new JSONArray();
				i++;
				// Empty containers close here; without this check "[]" would try to parse ']' as
				// an item and fail.
				if (Peek(aJSON, ref i) == close)
				{
					i++;
					return node;
				}
				while (true)
				{
					string key = null;
					if (c == '{')
					{
						if (Peek(aJSON, ref i) != '"')
							throw Fail("expected a quoted key", i);
						key = ParseString(aJSON, ref i);
						if (Peek(aJSON, ref i) != ':')
							throw Fail("expected ':'", i);
						i++;
					}
					// For an array the key stays null; in an object a repeated key replaces the
					// earlier value in place, as JSONClass.Add does.
					node.Add(key, ParseValue(aJSON, ref i));
					char d = Peek(aJSON, ref i);
					if (d != close && d != ',')
						throw Fail((d == '\0') ? "unclosed '" + c + "'" : "expected ',' or '" + close + "'", i);
					i++;
					if (d == close)
						return node;
				}
			}
			int start = i;
			// A bare literal runs up to a comma, colon, bracket, brace, quote or whitespace, so
			// "12}" gives "12".
			while (i < aJSON.Length && ",:[]{}\"".IndexOf(aJSON[i]) < 0 && !char.IsWhiteSpace(aJSON[i]))
				i++;
			string lit = aJSON.Substring(start, i - start);
			double num;
			// A literal is kept only as true, false, null or an invariant-culture number starting
			// with '-' or a digit, so "+1" and "NaN" are rejected; the text is stored unchanged,
			// so "1e3" stays "1e3".
			if (lit == "true" || lit == "false" || lit == "null" || (lit.Length > 0 && (lit[0] == '-' || char.IsDigit(lit[0]))
				&& double.TryParse(lit, NumberStyles.Float, CultureInfo.InvariantCulture, out num)))
				return new JSONData(lit);
			throw Fail((c == '\0') ? "unexpected end" : "unexpected '" + ((lit.Length > 0) ? lit : c.ToString()) + "'", start);
		}

		// Reads a quoted string from its opening quote and leaves i after the closing quote.
		private static string ParseString(string aJSON, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			int start = i++;
			while (true)
			{
				if (i >= aJSON.Length)
					throw Fail("unclosed string", start);
				char c = aJSON[i++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				char e = (i < aJSON.Length) ? aJSON[i++] : '\0';
				int at = "\"\\/bfnrtu".IndexOf(e);
				if (at < 0)
					throw Fail("bad escape", i - 1);
				if (e != 'u')
				{
					sb.Append("\"\\/\b\f\n\r\t"[at]);
					continue;
				}
				int code = 0;
				for (int k = 0; k < 4; k++)
				{
					int h = (i < aJSON.Length) ? "0123456789abcdef".IndexOf(char.ToLowerInvariant(aJSON[i++])) : -1;
					if (h < 0)
						throw Fail("bad \\u escape", i - 1);
					code = code * 16 + h;
				}
				sb.Append((char)code);
			}
		}
	}
}
