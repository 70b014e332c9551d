/*
 * Splits an expression string into tokens, one per ParseNext call, reading characters through a
 * Scanner. ParseNext takes one character: single-character punctuation becomes a token whose kind
 * is looked up in StringTable, and any other character goes to ReadOperand. ReadOperand pushes
 * that character back so the Scanner can read a whole number, identifier, braced text or quoted
 * string. Callers call ParseNext, then check IsFinished before using Result, which is null once
 * input runs out. Bad input throws a GraphXmlException that wraps a ParseError naming the scanner
 * offset.
 */
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  /// <summary>
  /// Splits an expression into tokens, one token per call of <see cref="ParseNext"/>.
  /// </summary>
  internal class ExpressionParser2
  {
    private Scanner _scanner;
    private Token _result;
    /// <summary>
    /// Set only when the scanner has no more characters; nothing here resets it to false.
    /// </summary>
    private bool _isFinished;

    public ExpressionParser2(string expression)
    {
      _scanner = new Scanner(expression);
    }

    /// <summary>
    /// Gets the token read by the last call of <see cref="ParseNext"/>.
    /// </summary>
    public Token Result
    {
      get { return (_result); }
    }

    /// <summary>
    /// Gets whether the end of the expression was reached.
    /// </summary>
    public bool IsFinished
    {
      get { return (_isFinished); }
    }

    /// <summary>
    /// Reads the next token of the expression.
    /// </summary>
    public void ParseNext()
    {
      char ch;
      // At end of input, Result is cleared to null rather than keeping the previous token.
      if (!_scanner.NextChar(out ch))
      {
        _result = null;
        _isFinished = true;
        return;
      }

      Token token = new Token();
      token.Text = ch.ToString();
      // This is the scanner offset after the character has been read; operand branches may advance
      // the scanner further without updating it.
      token.Position = _scanner.Offset;

      switch (ch)
      {
        case '(':
          token.Kind = StringTable.GetString(52686);
          break;
        case ')':
          token.Kind = StringTable.GetString(52695);
          break;
        case '*':
          token.Kind = StringTable.GetString(52709);
          break;
        case '+':
          token.Kind = StringTable.GetString(52696);
          break;
        case ',':
          token.Kind = StringTable.GetString(52726);
          break;
        case '-':
          token.Kind = StringTable.GetString(52707);
          break;
        case '.':
          token.Kind = StringTable.GetString(52492);
          break;
        case '/':
          token.Kind = StringTable.GetString(52716);
          break;
        case '[':
          token.Kind = StringTable.GetString(52728);
          break;
        case ']':
          token.Kind = StringTable.GetString(52486);
          break;
        default:
          ReadOperand(ch, token);
          break;
      }

      _result = token;
    }

    private void ReadOperand(char ch, Token token)
    {
      if (char.IsDigit(ch))
      {
        // Pushing the first character back lets the Scanner read the whole literal; without it the
        // leading digit would be lost.
        _scanner.Unread();
        double number;
        if (!_scanner.ReadScientific(out number))
          throw CreateError(52496);

        token.Kind = StringTable.GetString(52528);
        // Text is rebuilt from the parsed value with the invariant culture, so it can differ from
        // the source characters, e.g. "1.50" becomes "1.5".
        token.Text = number.ToString(CultureInfo.InvariantCulture);
        return;
      }

      if (Scanner.IsIdentifierStart(ch))
      {
        _scanner.Unread();
        string identifier;
        if (!_scanner.ReadIdentifier(out identifier))
          throw CreateError(52542);

        // An identifier matching this keyword, in any letter case, is followed by a name read from
        // the scanner; that name becomes the token text with a different kind.
        if (!string.IsNullOrEmpty(identifier) &&
          identifier.Equals(StringTable.GetString(52571), StringComparison.InvariantCultureIgnoreCase))
        {
          string name;
          if (!_scanner.ReadName(out name))
            throw CreateError(52573);

          token.Kind = StringTable.GetString(52598);
          token.Text = Scanner.TrimLabel(name);
          return;
        }

        token.Kind = StringTable.GetString(52602);
        token.Text = identifier;
        return;
      }

      if (ch == '{')
      {
        _scanner.Unread();
        string text;
        if (!_scanner.ReadBracedText(out text))
          throw CreateError(52542);

        // Braced text is given the same kind as a plain identifier.
        token.Kind = StringTable.GetString(52602);
        token.Text = text;
        return;
      }

      if (ch == '"')
      {
        _scanner.Unread();
        string text;
        if (!_scanner.ReadQuotedString(out text))
          throw CreateError(52607);

        token.Kind = StringTable.GetString(52895);
        token.Text = text;
        return;
      }

      // A '#' string is read like a quoted string but gets the same kind as the keyword-name
      // branch.
      if (ch == '#')
      {
        _scanner.Unread();
        string text;
        if (!_scanner.ReadQuotedString(out text))
          throw CreateError(52573);

        token.Kind = StringTable.GetString(52598);
        token.Text = text;
        return;
      }

      // Any other character is rejected, with the character and the current offset in the message.
      ParseError error = new ParseError();
      error.Message = string.Format(CultureInfo.CurrentCulture, StringTable.GetString(52901), ch, _scanner.Offset);
      throw new GraphXmlException(error);
    }

    /// <summary>
    /// The offset is appended directly to the looked-up message text, with no separator.
    /// </summary>
    private GraphXmlException CreateError(int messageId)
    {
      ParseError error = new ParseError();
      error.Message = StringTable.GetString(messageId) + _scanner.Offset.ToString();
      return (new GraphXmlException(error));
    }
  }
}
