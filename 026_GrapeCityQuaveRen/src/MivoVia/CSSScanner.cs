using System;
using System.Globalization;
using System.Text;

namespace MivoVia
{
	/// <summary>
	/// One token read by <see cref="CSSScanner"/>: its type, its text (identifier, unit, string
	/// contents or whitespace), the symbol or quote character, and the number it holds.
	/// </summary>
	internal sealed class CSSToken
	{
		public eCSSToken m_ttType;
		public string m_sIdent = string.Empty;
		public char m_cSymbol;
		public float m_fNumber;
		public int m_nInteger;
		public bool m_bIntegerValid;

		public bool IsSymbol(char aSymbol)
		{
			return m_ttType == eCSSToken.Symbol && m_cSymbol == aSymbol;
		}

		public bool IsDimension()
		{
			return m_ttType == eCSSToken.Dimension;
		}
	}

	/// <summary>
	/// Splits a CSS declaration block into tokens for <see cref="CSSParser"/>. Comments are
	/// skipped; a percentage holds its value as a fraction (50% gives 0.5); a function token is the
	/// name before "(", which stays in the input.
	/// </summary>
	internal sealed class CSSScanner
	{
		private string m_text = string.Empty;
		private int m_pos;

		/// <summary>
		/// While set, a name that starts with a digit (a font family such as "3 of 9") is read as
		/// an identifier instead of a number.
		/// </summary>
		public bool bReadingStrValue;

		public void Init(string text)
		{
			m_text = text ?? string.Empty;
			m_pos = 0;
		}

		private int Peek(int offset = 0)
		{
			int i = m_pos + offset;
			return i < m_text.Length ? m_text[i] : -1;
		}

		private static bool IsNameStart(int c)
		{
			return c >= 0 && (char.IsLetter((char)c) || c == '_' || c > 127);
		}

		private static bool IsName(int c)
		{
			return IsNameStart(c) || (c >= '0' && c <= '9') || c == '-';
		}

		private static bool IsDigit(int c)
		{
			return c >= '0' && c <= '9';
		}

		private static bool IsSpace(int c)
		{
			return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f';
		}

		private static CSSToken Reset(ref CSSToken token)
		{
			if (token == null)
				token = new CSSToken();
			token.m_sIdent = string.Empty;
			token.m_cSymbol = '\0';
			token.m_fNumber = 0f;
			token.m_nInteger = 0;
			token.m_bIntegerValid = false;
			return token;
		}

		private void SkipComments()
		{
			while (Peek() == '/' && Peek(1) == '*')
			{
				int end = m_text.IndexOf("*/", m_pos + 2, StringComparison.Ordinal);
				m_pos = end < 0 ? m_text.Length : end + 2;
			}
		}

		public bool Next(ref int nErrorCode, ref CSSToken aToken)
		{
			SkipComments();
			if (m_pos >= m_text.Length)
				return false;
			CSSToken token = Reset(ref aToken);
			int c = Peek();
			if (IsSpace(c))
			{
				ReadWhiteSpace(token);
				return true;
			}
			if (c == '"' || c == '\'')
			{
				ReadString(token);
				return true;
			}
			if (c == '<' && string.CompareOrdinal(m_text, m_pos, "<!--", 0, 4) == 0)
			{
				m_pos += 4;
				token.m_ttType = eCSSToken.HTMLComment;
				token.m_sIdent = "<!--";
				return true;
			}
			if (c == '-' && string.CompareOrdinal(m_text, m_pos, "-->", 0, 3) == 0)
			{
				m_pos += 3;
				token.m_ttType = eCSSToken.HTMLComment;
				token.m_sIdent = "-->";
				return true;
			}
			if ((c == '~' || c == '|') && Peek(1) == '=')
			{
				m_pos += 2;
				token.m_ttType = c == '~' ? eCSSToken.Includes : eCSSToken.Dashmatch;
				return true;
			}
			if (IsDigit(c) && bReadingStrValue)
			{
				token.m_sIdent = ReadName();
				token.m_ttType = eCSSToken.Ident;
				return true;
			}
			if (IsDigit(c) || (c == '.' && IsDigit(Peek(1)))
				|| ((c == '-' || c == '+') && (IsDigit(Peek(1)) || (Peek(1) == '.' && IsDigit(Peek(2))))))
			{
				ReadNumber(token);
				return true;
			}
			if (IsNameStart(c) || c == '\\' || (c == '-' && (IsNameStart(Peek(1)) || Peek(1) == '-')))
			{
				token.m_sIdent = ReadName();
				token.m_ttType = Peek() == '(' ? eCSSToken.Function : eCSSToken.Ident;
				return true;
			}
			if ((c == '@' || c == '#') && (IsName(Peek(1)) || Peek(1) == '\\'))
			{
				m_pos++;
				token.m_sIdent = ReadName();
				token.m_ttType = c == '@' ? eCSSToken.AtKeyword : eCSSToken.ID;
				return true;
			}
			m_pos++;
			token.m_ttType = eCSSToken.Symbol;
			token.m_cSymbol = (char)c;
			return true;
		}

		/// <summary>
		/// Reads the body of url(...): a quoted string, or everything up to whitespace or ")".
		/// </summary>
		public bool NextURL(ref int nErrorCode, ref CSSToken aToken)
		{
			SkipComments();
			if (m_pos >= m_text.Length)
				return false;
			CSSToken token = Reset(ref aToken);
			int c = Peek();
			if (IsSpace(c))
			{
				ReadWhiteSpace(token);
				return true;
			}
			if (c == '"' || c == '\'')
			{
				ReadString(token);
				return true;
			}
			if (c == ')')
			{
				m_pos++;
				token.m_ttType = eCSSToken.Symbol;
				token.m_cSymbol = ')';
				return true;
			}
			StringBuilder url = new StringBuilder();
			while (m_pos < m_text.Length && !IsSpace(Peek()) && Peek() != ')')
			{
				if (Peek() == '\\' && m_pos + 1 < m_text.Length)
					url.Append(ReadEscape());
				else
					url.Append(m_text[m_pos++]);
			}
			token.m_ttType = eCSSToken.URL;
			token.m_sIdent = url.ToString();
			return true;
		}

		private void ReadWhiteSpace(CSSToken token)
		{
			int start = m_pos;
			while (IsSpace(Peek()))
				m_pos++;
			token.m_ttType = eCSSToken.WhiteSpace;
			token.m_sIdent = m_text.Substring(start, m_pos - start);
		}

		private void ReadString(CSSToken token)
		{
			char quote = m_text[m_pos++];
			StringBuilder text = new StringBuilder();
			while (m_pos < m_text.Length && m_text[m_pos] != quote)
			{
				if (m_text[m_pos] == '\\' && m_pos + 1 < m_text.Length)
					text.Append(ReadEscape());
				else
					text.Append(m_text[m_pos++]);
			}
			if (m_pos < m_text.Length)
				m_pos++;
			token.m_ttType = eCSSToken.String;
			token.m_cSymbol = quote;
			token.m_sIdent = text.ToString();
		}

		private string ReadName()
		{
			StringBuilder name = new StringBuilder();
			while (m_pos < m_text.Length)
			{
				int c = Peek();
				if (c == '\\' && m_pos + 1 < m_text.Length)
					name.Append(ReadEscape());
				else if (IsName(c))
					name.Append(m_text[m_pos++]);
				else
					break;
			}
			return name.ToString();
		}

		/// <summary>
		/// A backslash followed by up to six hex digits (and one optional space) gives that
		/// character; followed by any other character, it gives the character itself.
		/// </summary>
		private string ReadEscape()
		{
			m_pos++;
			int start = m_pos;
			while (m_pos < m_text.Length && m_pos - start < 6 && Uri.IsHexDigit(m_text[m_pos]))
				m_pos++;
			if (m_pos == start)
				return m_text[m_pos++].ToString();
			int code = int.Parse(m_text.Substring(start, m_pos - start), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			if (IsSpace(Peek()))
				m_pos++;
			return code > 0 && code <= 0x10FFFF ? char.ConvertFromUtf32(code) : "\uFFFD";
		}

		private void ReadNumber(CSSToken token)
		{
			int start = m_pos;
			if (Peek() == '-' || Peek() == '+')
				m_pos++;
			bool integer = true;
			while (IsDigit(Peek()))
				m_pos++;
			if (Peek() == '.' && IsDigit(Peek(1)))
			{
				integer = false;
				m_pos++;
				while (IsDigit(Peek()))
					m_pos++;
			}
			string number = m_text.Substring(start, m_pos - start);
			token.m_fNumber = float.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
			if (integer)
				token.m_bIntegerValid = int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out token.m_nInteger);
			if (Peek() == '%')
			{
				m_pos++;
				token.m_ttType = eCSSToken.Percentage;
				token.m_fNumber /= 100f;
				token.m_bIntegerValid = false;
			}
			else if (IsNameStart(Peek()) || Peek() == '\\')
			{
				token.m_ttType = eCSSToken.Dimension;
				token.m_sIdent = ReadName();
			}
			else
			{
				token.m_ttType = eCSSToken.Number;
			}
		}
	}
}
