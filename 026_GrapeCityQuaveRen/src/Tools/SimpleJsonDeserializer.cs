/*
 * Parses JSON text from a TextReader character by character into plain values: Dictionary<string,
 * object> for objects, object[] for arrays, and string, int, double or bool for scalars, with null
 * for anything else. Deserialize dispatches on the first non-whitespace character; ReadObject and
 * ReadArray call it for each value, then SkipUntil consumes the separator that follows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Tools
{
	class SimpleJsonDeserializer
	{
		/// <summary>
		/// It does not try be a fast or full-featured json deserializer. It is useful to read our report definition file format only.
		/// </summary>
		public static object Deserialize(TextReader reader)
		{
			int c = SkipWhiteSpace(reader);
			switch (c)
			{
				case '[':
					return ReadArray(reader);
				case '{':
					return ReadObject(reader);
				case '"':
					return ReadString(reader);
				case '-':
				case '.':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					// Only digits and '.' are taken after the first character, so exponents are
					// not read; the stopping character is only peeked and is left for the caller's
					// separator skip.
					var buf = new StringBuilder();
					buf.Append((char)c);

					while (true)
					{
						int c2 = reader.Peek();
						if (c2 == -1)
							break;

						var ch = (char)c2;
						if (char.IsDigit(ch) || ch == '.')
						{
							buf.Append(ch);
							reader.Read();
						}
						else
							break;
					}

					var str = buf.ToString();
					// Without a '.', "-42" becomes int -42 and a value outside int range makes
					// int.Parse throw; "1.5" becomes a double parsed with invariant culture.
					if (str.IndexOf('.') < 0) // no '.' in the whole string
						return int.Parse(str);
					else
						return double.Parse(str, CultureInfo.InvariantCulture);
				case 't':
				case 'f':
					var bufBool = new StringBuilder();
					bufBool.Append((char)c);

					while (true)
					{
						int cNext = reader.Peek();
						// assume no white space
						if (cNext == -1 || !char.IsLetter((char)cNext))
							break;
						bufBool.Append((char)reader.Read());
					}
					var strBool = bufBool.ToString();
					return bool.Parse(strBool);
				// Null arrives here with only its 'n' consumed; inside an object or array the
				// remaining letters are passed over by the following SkipUntil.
				default:
					return null;
			}
		}

		

		static object ReadObject(TextReader reader)
		{
			var dict = new Dictionary<string, object>();

			while (true)
			{
				int c = SkipWhiteSpace(reader);
				if (c == '}') // note that false/true are excluded 
                    break;

                // c can be '"', any first char of numbers,  and 'n' (null) only.

				var key = c == '"' ? ReadQuotedKey(reader) : (char)c + ReadKey(reader); // skips to ':'
				var value = Deserialize(reader);
				dict.Add(key, value);
				// Strings, objects and arrays have already consumed their closing character, so
				// this reaches the comma or brace after the value; a repeated key has already made
				// Add throw.
				var c2 = SkipUntil(reader, ',', '}'); // skip to next item or end of object
				if (c2 == -1 || c2 == '}')
					break;
			}

			return dict;
		}

		static string ReadQuotedKey(TextReader reader)
		{
			var key = ReadString(reader);
			SkipUntil(reader, ':');
			return key; // extracted key, no ws on both sides
		}

		static string ReadKey(TextReader reader)
		{
			var buf = new StringBuilder();
			int c;
			while (true)
			{
				c = reader.Read();
				var charC = (char)c;
				if (c == -1 || char.IsWhiteSpace(charC) || charC==':')
					break;
				buf.Append(charC);
			}

			// For a bare key such as abc : 1, reading stops at the space, so the text up to ':' is
			// skipped here.
			if (c != -1 && c != ':')
				SkipUntil(reader, ':'); // skip to ':' if not yet at it.

			return buf.ToString();
		}

		static string ReadString(TextReader reader)
		{
			var buf = new StringBuilder();
			{

				while (true)
				{
					var c = reader.Read();
					if (c == -1)
						break;
					var charC = (char)c;
					if (charC == '"')
						break;

					// After a backslash, n, r and t become newline, carriage return and tab, any
					// other character such as a quote or backslash is kept as is, and end of input
					// returns null.
					if (c == '\\')
					{
						var nextChar = reader.Read();
						switch (nextChar)
						{
							case -1:
								return null;
							case 'n':
								buf.Append('\n');
								break;
							case 'r':
								buf.Append('\r');
								break;
							case 't':
								buf.Append('\t');
								break;
							default:
								buf.Append((char)nextChar);
								break;
						}
					}
					else
						buf.Append(charC);
				}
			}
			return buf.ToString();
		}

		static int SkipWhiteSpace(TextReader reader)
		{
			while (true)
			{
				var c = reader.Read();
				if (c == -1 || !char.IsWhiteSpace((char)c))
					return c;
			}
		}

		static object ReadArray(TextReader reader)
		{
			while (true)
			{
				var c = reader.Peek();
				if (c == ']')
					return new object[0];

				if (c == -1 || !char.IsWhiteSpace((char)c))
					break;
				reader.Read();
			}

			var list = new List<object>();
			int c2;
			do
			{
				list.Add(Deserialize(reader));
				c2 = SkipUntil(reader, ',', ']');
			} while (c2 != -1 && c2 != ']');

			return list.ToArray();
		}

		static int SkipUntil(TextReader reader, char c1)
		{
			while (true)
			{
				int c = reader.Read();
				if (c == -1 || c == c1)
					return c;
			}
		}

		static int SkipUntil(TextReader reader, char c1, char c2)
		{
			while (true)
			{
				int c = reader.Read();
				if (c == -1 || c == c1 || c == c2)
					return c;
			}
		}
	}
}
