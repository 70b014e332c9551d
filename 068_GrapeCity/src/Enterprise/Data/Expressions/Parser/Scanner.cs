using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
	internal enum TokenType
	{
		EndOfStream,
		Identifier,
		IntegerLiteral,
		FloatingPointLiteral,
		DecimalLiteral,
		StringLiteral,
		CharacterLiteral,
		DateLiteral,
		Punctuator,
		Error
	}

	/// <summary>
	/// One token of an expression. Keywords come as identifiers; Escaped tells a [bracketed] name.
	/// </summary>
	internal sealed class Token
	{
		public TokenType Type;
		public string Text;
		public object Value;
		public bool Escaped;
		public TypeCharacter TypeCharacter;
		public Span Span;

		public bool Is(string text) => (Type == TokenType.Punctuator || (Type == TokenType.Identifier && !Escaped))
			&& string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Splits the text of a report expression (Visual Basic syntax, one line) into tokens.
	/// </summary>
	internal sealed class Scanner : IDisposable
	{
		private readonly string _text;
		private readonly List<Token> _tokens = new List<Token>();
		private int _position;

		public Scanner(string text)
		{
			_text = text ?? string.Empty;
			var pos = 0;
			Token token;
			do
			{
				token = ReadToken(ref pos);
				_tokens.Add(token);
			}
			while (token.Type != TokenType.EndOfStream);
		}

		public Token Peek(int ahead = 0) => _tokens[Math.Min(_position + ahead, _tokens.Count - 1)];

		public Token Read()
		{
			var token = Peek();
			if (_position < _tokens.Count - 1)
				_position++;
			return token;
		}

		/// <summary>The position just after the last token read.</summary>
		public Location PreviousEnd => _position == 0 ? new Location(0, 1, 1) : _tokens[_position - 1].Span.Finish;

		public void Dispose()
		{
		}

		private static Location At(int index) => new Location(index, 1, index + 1);

		private Token Make(TokenType type, int start, int end, string text, object value = null)
		{
			return new Token { Type = type, Text = text, Value = value, Span = new Span(At(start), At(end)) };
		}

		private Token ReadToken(ref int pos)
		{
			while (pos < _text.Length && (char.IsWhiteSpace(_text[pos]) || (_text[pos] == '_' && (pos + 1 >= _text.Length || char.IsWhiteSpace(_text[pos + 1])))))
				pos++;
			if (pos >= _text.Length)
				return Make(TokenType.EndOfStream, pos, pos, string.Empty);

			int start = pos;
			char c = _text[pos];

			if (char.IsLetter(c) || c == '_')
			{
				while (pos < _text.Length && (char.IsLetterOrDigit(_text[pos]) || _text[pos] == '_'))
					pos++;
				var token = Make(TokenType.Identifier, start, pos, _text.Substring(start, pos - start));
				if (pos < _text.Length && "$%&!#@".IndexOf(_text[pos]) >= 0 && (pos + 1 >= _text.Length || !char.IsLetter(_text[pos + 1])))
				{
					// "Fields!Name" is a dictionary lookup, so '!' followed by a letter stays a punctuator.
					token.TypeCharacter = TypeCharacterOf(_text[pos]);
					pos++;
					token.Span = new Span(At(start), At(pos));
				}
				return token;
			}

			if (c == '[')
			{
				int close = _text.IndexOf(']', pos + 1);
				if (close < 0)
				{
					pos = _text.Length;
					return Make(TokenType.Error, start, pos, _text.Substring(start), "Missing ']'.");
				}
				pos = close + 1;
				var token = Make(TokenType.Identifier, start, pos, _text.Substring(start + 1, close - start - 1));
				token.Escaped = true;
				return token;
			}

			if (char.IsDigit(c) || (c == '.' && pos + 1 < _text.Length && char.IsDigit(_text[pos + 1])))
				return ReadNumber(ref pos);

			if (c == '&' && pos + 1 < _text.Length && (char.ToUpperInvariant(_text[pos + 1]) == 'H' || char.ToUpperInvariant(_text[pos + 1]) == 'O')
				&& pos + 2 < _text.Length && char.IsLetterOrDigit(_text[pos + 2]))
				return ReadBasedInteger(ref pos);

			if (c == '"' || c == '\u201C' || c == '\u201D')
				return ReadString(ref pos);

			if (c == '#')
			{
				int close = _text.IndexOf('#', pos + 1);
				if (close > pos)
				{
					var body = _text.Substring(pos + 1, close - pos - 1).Trim();
					DateTime date;
					if (DateTime.TryParse(body, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
					{
						pos = close + 1;
						return Make(TokenType.DateLiteral, start, pos, _text.Substring(start, pos - start), date);
					}
				}
			}

			foreach (var p in Punctuators)
			{
				if (string.CompareOrdinal(_text, pos, p, 0, p.Length) == 0)
				{
					pos += p.Length;
					return Make(TokenType.Punctuator, start, pos, p);
				}
			}

			pos++;
			return Make(TokenType.Error, start, pos, c.ToString(), "Invalid character.");
		}

		// Longer ones first, so "<=" is not read as "<".
		private static readonly string[] Punctuators =
		{
			"<<", ">>", "<=", ">=", "<>", "=<", "=>", "(", ")", "{", "}", ",", ".", "!", "+", "-", "*", "/", "\\", "^", "&", "=", "<", ">", ":"
		};

		private static TypeCharacter TypeCharacterOf(char c)
		{
			switch (c)
			{
				case '$': return TypeCharacter.StringSymbol;
				case '%': return TypeCharacter.IntegerSymbol;
				case '&': return TypeCharacter.LongSymbol;
				case '!': return TypeCharacter.SingleSymbol;
				case '#': return TypeCharacter.DoubleSymbol;
				case '@': return TypeCharacter.DecimalSymbol;
				default: return TypeCharacter.None;
			}
		}

		private Token ReadNumber(ref int pos)
		{
			int start = pos;
			bool isFloat = false;
			while (pos < _text.Length && char.IsDigit(_text[pos]))
				pos++;
			if (pos + 1 < _text.Length && _text[pos] == '.' && char.IsDigit(_text[pos + 1]))
			{
				isFloat = true;
				pos++;
				while (pos < _text.Length && char.IsDigit(_text[pos]))
					pos++;
			}
			if (pos < _text.Length && char.ToUpperInvariant(_text[pos]) == 'E')
			{
				int e = pos + 1;
				if (e < _text.Length && (_text[e] == '+' || _text[e] == '-'))
					e++;
				if (e < _text.Length && char.IsDigit(_text[e]))
				{
					isFloat = true;
					pos = e;
					while (pos < _text.Length && char.IsDigit(_text[pos]))
						pos++;
				}
			}
			string digits = _text.Substring(start, pos - start);
			char suffix = pos < _text.Length ? char.ToUpperInvariant(_text[pos]) : '\0';
			bool suffixEnds = pos + 1 >= _text.Length || !char.IsLetterOrDigit(_text[pos + 1]);
			try
			{
				if ((suffix == 'D' || suffix == '@') && suffixEnds)
				{
					pos++;
					return Make(TokenType.DecimalLiteral, start, pos, _text.Substring(start, pos - start), decimal.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture));
				}
				if ((suffix == 'F' || suffix == 'R' || suffix == '!' || suffix == '#') && suffixEnds)
				{
					pos++;
					object value = suffix == 'F' || suffix == '!'
						? (object)float.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture)
						: double.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture);
					return Make(TokenType.FloatingPointLiteral, start, pos, _text.Substring(start, pos - start), value);
				}
				if (isFloat)
					return Make(TokenType.FloatingPointLiteral, start, pos, digits, double.Parse(digits, NumberStyles.Float, CultureInfo.InvariantCulture));
				if ((suffix == 'S' || suffix == 'I' || suffix == 'L' || suffix == '%' || suffix == '&') && suffixEnds)
					pos++;
				// A value too big for a Long throws OverflowException, which the caller reports.
				long value64 = long.Parse(digits, NumberStyles.None, CultureInfo.InvariantCulture);
				object integer = value64 >= int.MinValue && value64 <= int.MaxValue && suffix != 'L' && suffix != '&' ? (object)(int)value64 : value64;
				return Make(TokenType.IntegerLiteral, start, pos, _text.Substring(start, pos - start), integer);
			}
			catch (FormatException)
			{
				return Make(TokenType.Error, start, pos, _text.Substring(start, pos - start), "Invalid number.");
			}
		}

		private Token ReadBasedInteger(ref int pos)
		{
			int start = pos;
			bool hex = char.ToUpperInvariant(_text[pos + 1]) == 'H';
			pos += 2;
			int digitsStart = pos;
			while (pos < _text.Length && (hex ? Uri.IsHexDigit(_text[pos]) : _text[pos] >= '0' && _text[pos] <= '7'))
				pos++;
			string digits = _text.Substring(digitsStart, pos - digitsStart);
			if (digits.Length == 0)
				return Make(TokenType.Error, start, pos, _text.Substring(start, pos - start), "Invalid number.");
			long value = Convert.ToInt64(digits, hex ? 16 : 8);
			object integer = value <= uint.MaxValue ? (object)unchecked((int)(uint)value) : value;
			return Make(TokenType.IntegerLiteral, start, pos, _text.Substring(start, pos - start), integer);
		}

		private Token ReadString(ref int pos)
		{
			int start = pos;
			var sb = new StringBuilder();
			pos++;
			while (true)
			{
				if (pos >= _text.Length)
					return Make(TokenType.Error, start, pos, _text.Substring(start), "String constant is not closed.");
				char c = _text[pos];
				if (c == '"' || c == '\u201C' || c == '\u201D')
				{
					if (pos + 1 < _text.Length && (_text[pos + 1] == '"' || _text[pos + 1] == '\u201C' || _text[pos + 1] == '\u201D'))
					{
						sb.Append('"');
						pos += 2;
						continue;
					}
					pos++;
					break;
				}
				sb.Append(c);
				pos++;
			}
			if (pos < _text.Length && char.ToUpperInvariant(_text[pos]) == 'C' && sb.Length == 1
				&& (pos + 1 >= _text.Length || !char.IsLetterOrDigit(_text[pos + 1])))
			{
				pos++;
				return Make(TokenType.CharacterLiteral, start, pos, _text.Substring(start, pos - start), sb[0]);
			}
			return Make(TokenType.StringLiteral, start, pos, _text.Substring(start, pos - start), sb.ToString());
		}
	}
}
