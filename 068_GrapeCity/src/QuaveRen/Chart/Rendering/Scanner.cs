/*
 * Moves a character cursor over an input string, with read methods that each try to recognise one
 * lexical form at the cursor. On a mismatch a method steps back with Unread and returns false, so
 * a caller can try another form at the same place. NextChar skips a set of characters read from
 * the string table before reading, whereas reads inside a form use ReadChar without skipping, so
 * any such character ends the form.
 */
using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class Scanner
	{
		private const string AllWhitespace = "\t\n\r ";

		private const string FnSpecialSymbol = "_$";

		private const string ExponentSymbols = "+-";

		private const string HexStringSpecialSymbolWithSpace = "/@:_ ";

		private int position;

		private string input = string.Empty;

		public Scanner(string input)
		{
			this.input = input;
			this.position = 0;
		}

		/// <summary>
		/// Skipped characters are consumed for good: a later Unread steps back over the returned
		/// character only.
		/// </summary>
		public bool NextChar(out char value)
		{
			return this.ReadChar(out value, true);
		}

		public bool ReadChar(out char value, bool skipWhitespace)
		{
			value = '\0';
			bool flag = skipWhitespace;
			if (flag)
			{
				while (this.position < this.input.Length && StringTable.GetString(52623).IndexOf(this.input[this.position]) >= 0)
				{
					this.position++;
				}
			}
			bool flag2 = this.position >= this.input.Length;
			if (flag2)
			{
				return false;
			}
			value = this.input[this.position++];
			return true;
		}

		/// <summary>
		/// Reads an unsigned run of digits and returns it as a whole number; on false the value is
		/// NaN and the cursor is where it was after skipping.
		/// </summary>
		public bool ReadDigits(out double value)
		{
			value = double.NaN;
			StringBuilder stringBuilder = new StringBuilder();
			char c;
			bool flag = this.NextChar(out c);
			if (!flag)
			{
				return false;
			}
			bool isDigit = char.IsDigit(c);
			if (!isDigit)
			{
				this.Unread();
				return false;
			}
			stringBuilder.Append(c);
			while (this.ReadChar(out c, false))
			{
				bool isDigit2 = char.IsDigit(c);
				if (!isDigit2)
				{
					this.Unread();
					break;
				}
				stringBuilder.Append(c);
			}
			value = double.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
			return true;
		}

		public int Offset
		{
			get
			{
				return this.position;
			}
		}

		/// <summary>
		/// For 12.05 the integer part is 12, the zero loop counts one zero, the following digits
		/// give 5, and 5 times 10 to the power of minus its length 1 minus 1 zero adds 0.05, giving
		/// 12.05.
		/// </summary>
		public bool ReadScientific(out double value)
		{
			bool flag = this.ReadDigits(out value);
			if (!flag)
			{
				return false;
			}
			char c;
			bool hasNext = this.ReadChar(out c, false);
			if (hasNext)
			{
				bool flag2 = c == '.';
				if (!flag2)
				{
					this.Unread();
				}
				else
				{
					double num = 0.0;
					int num2 = 0;
					while (this.ReadChar(out c, false))
					{
						bool flag3 = c != '0';
						if (flag3)
						{
							this.Unread();
							break;
						}
						num2++;
					}
					// A dot followed by no digits is still consumed and leaves the integer part
					// unchanged.
					bool flag4 = this.ReadChar(out c, false);
					if (flag4)
					{
						this.Unread();
						flag4 = char.IsDigit(c) && this.ReadDigits(out num);
					}
					if (flag4)
					{
						value += num * Math.Pow(10.0, (double)(-num.ToString(CultureInfo.InvariantCulture).Length - num2));
					}
				}
			}
			bool flag5 = this.ReadChar(out c, false);
			if (flag5)
			{
				// After an e or E an optional sign from the table set is kept, only '-' negates
				// the exponent, and missing exponent digits throw.
				bool flag6 = char.ToLower(c, CultureInfo.InvariantCulture) == 'e';
				if (flag6)
				{
					char c2 = '+';
					double exponent = 0.0;
					bool flag7 = this.ReadChar(out c, false);
					if (flag7)
					{
						bool flag8 = StringTable.GetString(52626).IndexOf(c) >= 0;
						if (flag8)
						{
							c2 = c;
						}
						else
						{
							this.Unread();
						}
					}
					bool flag9 = !this.ReadDigits(out exponent);
					if (flag9)
					{
						throw new Exception(StringTable.GetString(52631));
					}
					bool flag10 = c2 == '-';
					if (flag10)
					{
						exponent = -exponent;
					}
					value *= Math.Pow(10.0, exponent);
				}
				else
				{
					this.Unread();
				}
			}
			return true;
		}

		public static bool IsIdentifierStart(char value)
		{
			return char.IsLetter(value) || StringTable.GetString(52674).IndexOf(value) >= 0;
		}

		/// <summary>
		/// The first character must pass IsIdentifierStart; later ones may be letters, digits or
		/// characters from another table set.
		/// </summary>
		public bool ReadIdentifier(out string value)
		{
			value = string.Empty;
			StringBuilder stringBuilder = new StringBuilder();
			char c;
			bool flag = this.NextChar(out c);
			if (!flag)
			{
				return false;
			}
			bool flag2 = !Scanner.IsIdentifierStart(c);
			if (flag2)
			{
				this.Unread();
				return false;
			}
			stringBuilder.Append(c);
			while (this.ReadChar(out c, false))
			{
				bool flag3 = !char.IsLetterOrDigit(c) && StringTable.GetString(52679).IndexOf(c) < 0;
				if (flag3)
				{
					this.Unread();
					break;
				}
				stringBuilder.Append(c);
			}
			value = stringBuilder.ToString();
			return true;
		}

		public bool ReadQuotedString(out string value)
		{
			value = null;
			char c;
			bool flag = this.NextChar(out c);
			if (!flag)
			{
				// At end of input nothing was read, so there is nothing to step back over.
				return false;
			}
			// The quotes are dropped; a backslash before a double quote yields the quote alone,
			// while before any other character both are kept, so the input a\"b\n gives a"b\n with
			// the backslash intact.
			bool flag2 = c != '"';
			if (flag2)
			{
				this.Unread();
				return false;
			}
			bool escaped = false;
			StringBuilder stringBuilder = new StringBuilder();
			while (true)
			{
				bool flag3 = !this.ReadChar(out c, false);
				if (flag3)
				{
					this.Unread();
					return false;
				}
				bool flag4 = escaped;
				if (flag4)
				{
					bool flag5 = c != '"';
					if (flag5)
					{
						stringBuilder.Append('\\').Append(c);
					}
					else
					{
						stringBuilder.Append(c);
					}
					escaped = false;
				}
				else
				{
					bool flag6 = c == '\\';
					if (flag6)
					{
						escaped = true;
					}
					else
					{
						bool flag7 = c == '"';
						if (flag7)
						{
							value = stringBuilder.ToString();
							return true;
						}
						stringBuilder.Append(c);
					}
				}
			}
		}

		/// <summary>
		/// Unlike ReadIdentifier, the first character follows the same IsNameChar test as the rest,
		/// so a name may start with a digit.
		/// </summary>
		public bool ReadName(out string value)
		{
			value = string.Empty;
			StringBuilder stringBuilder = new StringBuilder();
			char c;
			bool flag = this.NextChar(out c);
			if (!flag)
			{
				return false;
			}
			bool flag2 = !Scanner.IsNameChar(c);
			if (flag2)
			{
				this.Unread();
				return false;
			}
			stringBuilder.Append(c);
			while (this.ReadChar(out c, false))
			{
				bool flag3 = !Scanner.IsNameChar(c);
				if (flag3)
				{
					this.Unread();
					break;
				}
				stringBuilder.Append(c);
			}
			value = stringBuilder.ToString();
			return true;
		}

		private static bool IsNameChar(char value)
		{
			return char.IsLetterOrDigit(value) || StringTable.GetString(52676).IndexOf(value) >= 0;
		}

		/// <summary>
		/// Returns an empty string for null or empty input, then strips leading colons and
		/// surrounding whitespace: ": x " gives "x", but " :x" gives ":x" because the space stops
		/// the colon strip.
		/// </summary>
		internal static string TrimLabel(string value)
		{
			bool flag = string.IsNullOrEmpty(value);
			string result;
			if (flag)
			{
				result = string.Empty;
			}
			else
			{
				result = value.TrimStart(new char[]
				{
					':'
				}).Trim();
			}
			return result;
		}

		/// <summary>
		/// Returns the text up to the first closing brace without the braces, so braces inside do
		/// not nest.
		/// </summary>
		public bool ReadBracedText(out string value)
		{
			value = null;
			char c;
			bool flag = this.NextChar(out c);
			if (!flag)
			{
				return false;
			}
			bool flag2 = c != '{';
			if (flag2)
			{
				this.Unread();
				return false;
			}
			StringBuilder stringBuilder = new StringBuilder();
			while (true)
			{
				bool flag3 = !this.ReadChar(out c, false);
				if (flag3)
				{
					this.Unread();
					return false;
				}
				bool flag4 = c == '}';
				if (flag4)
				{
					value = stringBuilder.ToString();
					return true;
				}
				stringBuilder.Append(c);
			}
		}

		/// <summary>
		/// Steps back exactly one character, so a method may undo only the last character it read.
		/// </summary>
		public void Unread()
		{
			this.position--;
		}
	}
}
