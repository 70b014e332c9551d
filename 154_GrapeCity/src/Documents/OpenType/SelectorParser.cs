/*
 * Evaluates a CSS selector string against an SVG element tree and returns the matching elements.
 * The constructor scans the string once into a flat list of SelectorToken values plus a side list
 * of texts (names, ids, strings, encoded nth arguments) that tokens point into by index, and
 * throws SvgException on malformed input. SelectFrom flattens the root and its descendants into
 * _elements. For each comma-separated group, SelectFirst alternates SelectTree, which narrows a
 * candidate list by each simple selector, with SelectNext, which maps the list through a
 * combinator. Group results are concatenated, and Distinct drops repeats using MarkExcepted and
 * the sign of _specificity as a temporary mark; :not() uses the same marks to subtract its
 * matches. SelectFrom stores the root and the flattened list in fields that the later steps read,
 * so those steps only work inside a SelectFrom call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// An instance holds one parsed selector. SelectFrom may be called again with another root,
  /// because it replaces _svgRoot and _elements on each call.
  /// </summary>
  internal class SelectorParser
  {
    #region CSS Selectors

    /// <summary>
    /// Single-character markers appended to the end of an NthExpression text tell
    /// ParsePseudoElement how to read it. The body before the marker is the pseudo-class name
    /// followed by ParamSeparator-separated integers. For example, nth-child(2n+1) is stored as
    /// "nth-child;2;1&amp;" and nth-child(odd) as "nth-child!".
    /// </summary>
    private const char OddMarker = '!';
    private const char EvenMarker = '@';
    private const char ParamSeparator = ';';
    private const char OffsetOnlyMarker = '?';
    private const char StepOnlyMarker = '%';
    private const char StepAndOffsetMarker = '&';
    /// <summary>
    /// Appended when unsafeParam is set, that is, when the argument could not be read as odd, even
    /// or an+b. ParsePseudoElement then matches nothing instead of throwing.
    /// </summary>
    private const char UnsafeMarker = '<';

    /// <summary>
    /// Shared empty result returned by filters that match nothing. Nothing may be added to it,
    /// which is why SelectFrom swaps it for a new list before appending later groups.
    /// </summary>
    private static readonly List<SvgElement> EmptyElementList = new List<SvgElement>();

    /// <summary>
    /// Token stream built by the constructor and never changed afterwards. Tokens that carry text
    /// point into _texts by index.
    /// </summary>
    private readonly List<SelectorToken> _parts;
    private readonly List<string> _texts;
    private readonly string _selector;
    /// <summary>
    /// The root plus every descendant reachable through Flat, rebuilt by each SelectFrom.
    /// SelectTree and ParseNegation start from it, so it must not be modified in place.
    /// </summary>
    private List<SvgElement> _elements;
    /// <summary>
    /// Root of the current SelectFrom call; :root returns it.
    /// </summary>
    private SvgSvgElement _svgRoot;

    /// <summary>
    /// Scans the selector left to right in one pass, so every syntax error surfaces here as an
    /// SvgException. Nth expressions are pre-encoded into a name, numbers and a marker, so
    /// ParsePseudoElement only has to split and parse them.
    /// </summary>
    internal SelectorParser(string selector)
    {
      var parts = new List<SelectorToken>();
      _parts = parts;
      var texts = new List<string>();
      _texts = texts;

      // A null selector becomes empty and yields no tokens, so SelectFrom matches nothing.
      // Trimming ensures every whitespace run met below is followed by another character, which
      // the Descendant logic relies on.
      if (selector == null)
        selector = string.Empty;
      else
        selector = TrimWhiteSpace(selector);
      _selector = selector;

      int n = selector.Length;
      // n_1 is the index of the last character and bounds every look-ahead at i + 1.
      int n_1 = n - 1;

      // sb collects the text of the current name, id, string or nth expression, and is cleared
      // after each one is stored.
      var sb = new StringBuilder(n);
      for (int i = 0; i < n; i++)
      {
        int ch = selector[i];
        // A name starts with an ASCII letter, '_' or '-'. A leading '-' must be followed by a
        // letter or '_', so "-a" is accepted, while "--a" or a trailing '-' throws.
        if (IsName(ch) || ch == '-')
        {
          sb.Append((char)ch);
          if (ch == '-')
          {
            //'-' is neccessary follow by Name char
            ch = i >= n_1 ? -1 : selector[i + 1];
            if (!IsName(ch))
              throw SvgException.InvalidCssCharacter(selector);
            sb.Append((char)ch);
            i++;
          }
          // Reads further name characters by peeking at i + 1. i is left on the last consumed
          // character, so the outer loop's i++ lands on the next one. ch ends holding the first
          // non-name character, or the last name character if the string ended.
          for (; i < n_1; i++)
          {
            ch = selector[i + 1];
            if (IsNameChar(ch))
              sb.Append((char)ch);
            else
              break;
          }

          // A name directly followed by '(' becomes an NthExpression, as in nth-child(...) after a
          // colon. A name at the very end, or followed by anything else, is a plain Name.
          if (i == n_1 || ch != '(')
          {
            parts.Add(new SelectorToken(SelectorTokenKind.Name, texts.Count));
          }
          else
          {
            parts.Add(new SelectorToken(SelectorTokenKind.NthExpression, texts.Count));
            // Steps over the last name character and the '(' to land on the first argument
            // character.
            i += 2;
            while (i < n && IsWhiteSpace(selector[i]))
            {
              i++;
            }

            bool unsafeParam = false;

            // odd and even are matched case-insensitively and need three or four characters left.
            // Anything after them up to ')' must be whitespace, which the loop after this block
            // checks.
            if ((i + 2 < n) && EqualsIgnoreCase(selector.Substring(i, 3), "odd"))
            {
              sb.Append(OddMarker);
              i += 3;
            }
            else if (i + 3 < n && EqualsIgnoreCase(selector.Substring(i, 4), "even"))
            {
              sb.Append(EvenMarker);
              i += 4;
            }
            else
            {

              // These flags track the an+b form. isFirstNumberFound is set after a leading sign or
              // the first digit, isNumberFound once a is known, isFirstNumberEnded after 'n' or
              // whitespace ends a, isNFound after 'n', isPlusFound after the sign of b, and
              // isSecondNumberFound after a digit of b.
              bool isFirstNumberFound = false;
              bool isNumberFound = false;
              bool isFirstNumberEnded = false;
              bool isNFound = false;
              bool isPlusFound = false;
              bool isSecondNumberFound = false;

              #region nth-child() parameters
              //nth-child() parameters:
              //odd|even
              //[<sign>][<positive-integer>] | [<sign>]? <positive-integer>? n [ <sign> <positive-integer> ]? 
              for (; ; i++)
              {
                // Reaching the end before ')' is a syntax error and throws; it does not just set
                // unsafeParam.
                if (i == n) throw SvgException.UnexpectedCssEnd(selector);

                ch = selector[i];
                if (ch == ')') break;

                // A '+' writes a separator before the number it signs. It is allowed as the sign
                // of a or, after 'n', as the sign of b; a further sign sets unsafeParam.
                if (ch == '+')
                {
                  sb.Append(ParamSeparator);
                  if (!isFirstNumberFound)
                  {
                    isFirstNumberFound = true;
                    continue;
                  }
                  if ((!isPlusFound) && isNFound)
                  {
                    isPlusFound = true;
                    continue;
                  }
                  unsafeParam = true;
                  break;
                }

                // '-' is handled like '+' but also writes the minus, so int.Parse later reads a
                // negative value. For example, -n+3 gives a = -1.
                if (ch == '-')
                {
                  sb.Append(ParamSeparator);
                  sb.Append('-');
                  if (!isFirstNumberFound)
                  {
                    isFirstNumberFound = true;
                    continue;
                  }
                  if ((!isPlusFound) && isNFound)
                  {
                    isPlusFound = true;
                    continue;
                  }
                  unsafeParam = true;
                  break;
                }

                // A second 'n', or an 'n' after the sign of b, sets unsafeParam. A bare or signed
                // 'n' has no written coefficient, so '1' is written, giving ";1" for n and ";-1"
                // for -n.
                if (ch == 'n' || ch == 'N')
                {
                  if (isNFound | isPlusFound)
                  {
                    unsafeParam = true;
                    break;
                  }
                  if (!isNumberFound)
                  {
                    if (!isFirstNumberFound)
                    {
                      sb.Append(ParamSeparator);
                      isFirstNumberFound = true;
                    }

                    //{number} = 1
                    sb.Append('1');
                    isNumberFound = true;
                  }

                  isFirstNumberEnded = true;
                  isNFound = true;

                  continue;
                }

                // Whitespace after digits of b ends the scan and leaves the rest to the trailing
                // loop. Before any sign or digit it is skipped, after the digits of a or after 'n'
                // it ends a, and right after a lone sign it sets unsafeParam, so "- n" is
                // rejected.
                if (IsWhiteSpace(ch))
                {
                  if (isSecondNumberFound)
                    break;
                  if (!isFirstNumberFound)
                    continue;
                  if (isNumberFound)
                  {
                    isFirstNumberEnded = true;
                    continue;
                  }
                  unsafeParam = true;
                  break;
                }

                // Any other character, such as a letter or '.', sets unsafeParam.
                if (!IsDigit(ch))
                {
                  unsafeParam = true;
                  break;
                }

                // Digits before 'n' or a separating space belong to a. Digits after that count as
                // b only when a sign came first, so "2n3" sets unsafeParam.
                if (!isFirstNumberEnded)
                {
                  if (!isFirstNumberFound)
                  {
                    sb.Append(ParamSeparator);
                    isFirstNumberFound = true;
                  }
                  isNumberFound = true;
                }
                else
                {
                  if (!isPlusFound)
                  {
                    unsafeParam = true;
                    break;
                  }
                  isSecondNumberFound = true;
                }
                sb.Append((char)ch);
              }

              if (!unsafeParam)
              {
                // After ')' the shape of the argument decides the marker. No number at all, as in
                // "()" or "(+)", or a sign of b without digits, sets unsafeParam. A number without
                // 'n' is b alone (OffsetOnlyMarker), 'n' without b is a alone (StepOnlyMarker),
                // and both give StepAndOffsetMarker. For example, 3 gives ";3?", n gives ";1%" and
                // 2n+1 gives ";2;1&".
                if (!isNumberFound || (isPlusFound && !isSecondNumberFound))
                {
                  //not unsafe, but cant recognize parameters
                  unsafeParam = true;
                }
                else if (!isNFound)
                {
                  //first parameter 0
                  sb.Append(OffsetOnlyMarker);
                }
                else if (!isPlusFound)
                {
                  //second parameter 0
                  sb.Append(StepOnlyMarker);
                }
                else
                {
                  sb.Append(StepAndOffsetMarker);
                }
              }

              #endregion
            }

            // Whatever is left before ')' must be whitespace; any other character sets
            // unsafeParam. A missing ')' throws.
            while (i < n && selector[i] != ')')
            {
              if (!unsafeParam)
              {
                if (!IsWhiteSpace(selector[i]))
                {
                  unsafeParam = true;
                }
              }
              i++;
            }
            if (i == n) throw SvgException.UnexpectedCssEnd(selector);

            // UnsafeMarker is appended after whatever was already written, so ParsePseudoElement
            // checks only the last character.
            if (unsafeParam)
            {
              sb.Append(UnsafeMarker);
            }
          }
          // The token was created with texts.Count before this Add, so its Index names exactly
          // this entry.
          texts.Add(sb.ToString());
          sb.Length = 0;
          continue;
        }

        // A whitespace run is folded into the token that follows it. A comma, combinator, ')' or
        // ']' absorbs the run and is consumed here. Any other character yields a Descendant token,
        // and i is stepped back so the outer loop reads that character again. For example, "a > b"
        // yields Name, ChildCombinator, Descendant, Name; SelectNext later skips the Descendant
        // after the combinator.
        if (IsWhiteSpace(ch))
        {
          while (i < n_1)
          {
            i++;
            ch = selector[i];
            if (ch == ',')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.Comma));
              break;
            }
            if (ch == '+')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.AdjacentCombinator));
              break;
            }
            if (ch == '>')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.ChildCombinator));
              break;
            }
            if (ch == '~')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.SiblingCombinator));
              break;
            }
            if (ch == ')')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.CloseParen));
              break;
            }

            if (ch == ']')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.CloseBracket));
              break;
            }

            if (!IsWhiteSpace(ch))
            {
              parts.Add(new SelectorToken(SelectorTokenKind.Descendant));
              i--;
              break;
            }
          }
          continue;
        }

        switch (ch)
        {
          // Followed by '=', these three are the attribute operators *=, ~= and |=. Alone, '~' is
          // the sibling combinator, '*' becomes EmptyNamespace and '|' becomes Star, the kinds
          // that ReadNamespacePrefix and ParseElementBody expect.
          case '*':
          case '~':
          case '|':
            if (i < n_1 && selector[i + 1] == '=')
            {
              if (ch == '*')
              {
                parts.Add(new SelectorToken(SelectorTokenKind.SubstringMatch));
              }
              else if (ch == '|')
              {
                parts.Add(new SelectorToken(SelectorTokenKind.DashMatch));
              }
              else
              {
                parts.Add(new SelectorToken(SelectorTokenKind.IncludesWord));
              }
              i++;
            }
            else if (ch == '~')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.SiblingCombinator));
            }
            else if (ch == '*')
            {
              parts.Add(new SelectorToken(SelectorTokenKind.EmptyNamespace));
            }
            else
            {
              parts.Add(new SelectorToken(SelectorTokenKind.Star));
            }
            break;
          // '^' and '$' are valid only as ^= and $=; alone they throw.
          case '^':
          case '$':
            if (i < n_1 && selector[i + 1] == '=')
            {
              parts.Add(new SelectorToken(ch == '^' ? SelectorTokenKind.PrefixMatch : SelectorTokenKind.SuffixMatch));
              i++;
            }
            else
              throw SvgException.InvalidCssCharacter(selector);
            break;
          case '.':
            parts.Add(new SelectorToken(SelectorTokenKind.Dot));
            break;
          case ',':
            parts.Add(new SelectorToken(SelectorTokenKind.Comma));
            break;
          case '=':
            parts.Add(new SelectorToken(SelectorTokenKind.Equals));
            break;
          case '[':
            parts.Add(new SelectorToken(SelectorTokenKind.OpenBracket));
            break;
          case ']':
            parts.Add(new SelectorToken(SelectorTokenKind.CloseBracket));
            break;
          case ')':
            parts.Add(new SelectorToken(SelectorTokenKind.CloseParen));
            break;
          case '+':
            parts.Add(new SelectorToken(SelectorTokenKind.AdjacentCombinator));
            break;
          case '>':
            parts.Add(new SelectorToken(SelectorTokenKind.ChildCombinator));
            break;
          // An id is '#' followed by one or more name characters. Unlike a plain name, it may
          // begin with a digit or '-'. An empty id throws.
          case '#':
            //SvgId
            for (; i < n_1; i++)
            {
              ch = selector[i + 1];
              if (!IsNameChar(ch))
                break;
              sb.Append((char)ch);
            }

            if (sb.Length == 0)
              throw SvgException.InvalidCssCharacter(selector);

            parts.Add(new SelectorToken(SelectorTokenKind.IdToken, texts.Count));
            texts.Add(sb.ToString());
            sb.Length = 0;
            break;
          // ":not(" is recognised by looking four characters ahead, case-insensitively. i is moved
          // onto the '(' and the outer i++ steps past it. Any other colon becomes a Colon token,
          // and the name after it is scanned as usual.
          case ':':
            bool isNegation = false;
            if ((i + 4) < n && selector[i + 4] == '(')
            {
              int ch1 = selector[i + 1];
              int ch2 = selector[i + 2];
              int ch3 = selector[i + 3];

              if (((ch1 == 'n' || ch1 == 'N') && (ch2 == 'o' || ch2 == 'O') && (ch3 == 't' || ch3 == 'T')))
                isNegation = true;
            }
            if (!isNegation)
              parts.Add(new SelectorToken(SelectorTokenKind.Colon));
            else
            {
              parts.Add(new SelectorToken(SelectorTokenKind.NegationOpen));
              i += 4; //not(
            }

            break;
          // A quoted string runs to the matching quote. A backslash may only escape a backslash or
          // that quote, and the escaped character is stored without the backslash. Reaching the
          // end, including right after a final backslash, throws as unterminated.
          case '"':
          case '\'':
            //string
            i++;
            for (; i < n; i++)
            {
              int ch2 = selector[i];
              if (ch2 == ch)
                break;
              if (ch2 == '\\' && i < n_1)
              {
                i++;
                ch2 = selector[i];
                if (ch2 != '\\' && ch2 != ch)
                {
                  throw SvgException.InvalidCssEscape(selector);
                }
              }
              sb.Append((char)ch2);
            }

            if (i == n)
              throw SvgException.UnterminatedCssString(selector);

            parts.Add(new SelectorToken(SelectorTokenKind.StringLiteral, texts.Count));
            texts.Add(sb.ToString());
            sb.Length = 0;

            break;
          // Any other character is rejected, including digits outside names, non-ASCII letters and
          // '(' not directly after a name.
          default:
            throw SvgException.InvalidCssCharacter(selector);
        }
      }
    }

    internal List<SvgElement> SelectFrom(SvgSvgElement svgRoot)
    {
      _svgRoot = svgRoot;
      // The root is added without the type check that Flat applies to its descendants, so it is
      // always the first candidate.
      var elements = new List<SvgElement>(16) { svgRoot };
      var ec = svgRoot.GetElementCollection();
      // A root without a child collection leaves _elements holding only the root.
      if (ec != null)
      {
        var ea = ec.GetItems();
        var cnt = ec.Count;
        for (int i = 0; i < cnt; i++)
        {
          Flat(elements, ea[i]);
        }
      }
      _elements = elements;

      var parts = _parts;
      var n = parts.Count;
      // An empty or all-whitespace selector has no tokens and matches nothing.
      if (n == 0)
        return EmptyElementList;

      int i_0 = 0;

      var list = SelectFirst(ref i_0);
      // The first group's result may be the shared EmptyElementList, which must not receive later
      // groups' elements, so a fresh list replaces it.
      if (list == EmptyElementList)
        list = new List<SvgElement>();
      // Each later group must start with a Comma, and the Descendant token that whitespace after a
      // comma produces is skipped. A trailing comma simply ends the loop, but a group stopping on
      // any other token, such as a stray ')', throws.
      while (i_0 < n)
      {
        if (parts[i_0].Kind != SelectorTokenKind.Comma) throw SvgException.UnexpectedCssToken(_selector);
        i_0++;
        if (i_0 == n)
          break;

        if (parts[i_0].Kind == SelectorTokenKind.Descendant)
          i_0++;
        list.AddRange(SelectFirst(ref i_0));
      }

      // Groups can overlap, and descendant and sibling steps can add the same element twice, so
      // repeats are removed here. Because Distinct moves elements from the tail, the order kept is
      // not always document order.
      Distinct(list);

      return list;
    }

    /// <summary>
    /// Evaluates one comma-separated group. A compound selector narrows _elements, then each
    /// combinator maps the list onward and the next compound narrows it again, until SelectNext
    /// returns null at a Comma or the end. For example, "g &gt; rect.a" runs SelectTree for g, then
    /// ParseGreater, then SelectTree for rect and .a.
    /// </summary>
    List<SvgElement> SelectFirst(ref int i_0)
    {
      List<SvgElement> next;
      var list = SelectTree(_elements, ref i_0);
      while ((next = SelectNext(list, ref i_0)) != null)
      {
        list = SelectTree(next, ref i_0);
      }
      return list;
    }

    /// <summary>
    /// Returns null without moving i_0 at the end or at a Comma, which ends the group. A Descendant
    /// token maps to all descendants. The other three combinators must be followed by more tokens,
    /// and the Descendant that whitespace after them produces is skipped. Any other token here,
    /// such as ']' or ')', throws.
    /// </summary>
    List<SvgElement> SelectNext(
        List<SvgElement> list,
        ref int i_0)
    {
      List<SelectorToken> parts = this._parts;
      int n_0 = parts.Count;
      if (i_0 == n_0)
        return null;

      var t = parts[i_0].Kind;
      if (t == SelectorTokenKind.Comma)
        return null;
      if (t == SelectorTokenKind.Descendant)
      {
        i_0++;
        return ParseSpace(list);
      }

      List<SvgElement> result;
      if (t == SelectorTokenKind.ChildCombinator)
      {
        result = ParseGreater(list);
      }
      else if (t == SelectorTokenKind.AdjacentCombinator)
      {
        result = ParsePlus(list);
      }
      else if (t == SelectorTokenKind.SiblingCombinator)
      {
        result = ParseTilde(list);
      }
      else
        throw SvgException.UnexpectedCssToken(_selector);

      i_0++;

      // A combinator at the end, such as "g >", has nothing to apply to and throws.
      if (i_0 == n_0)
        throw SvgException.UnexpectedCssEnd(_selector);
      if (parts[i_0].Kind == SelectorTokenKind.Descendant)
        i_0++;

      return result;
    }

    /// <summary>
    /// Applies consecutive simple selectors to list, each one returning a narrower list or the same
    /// one. It stops without consuming at the first token it does not handle, such as a combinator,
    /// Descendant, Comma or stray bracket.
    /// </summary>
    List<SvgElement> SelectTree(
        List<SvgElement> list,
        ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      while (i_0 < n)
      {
        SelectorToken part = parts[i_0];
        switch (part.Kind)
        {
          case SelectorTokenKind.Name:
          case SelectorTokenKind.EmptyNamespace:
          case SelectorTokenKind.Star:
            list = ParseElementBody(list, ref i_0);
            break;
          case SelectorTokenKind.IdToken:
            list = ParseId(list, _texts[part.Index]);
            i_0++;
            break;
          case SelectorTokenKind.Dot:
            list = ParseCalss(list, ref i_0);
            break;
          case SelectorTokenKind.OpenBracket:
            list = ParseAttr(list, ref i_0);
            break;
          case SelectorTokenKind.Colon:
            list = ParsePseudoElement(list, ref i_0);
            break;
          case SelectorTokenKind.NegationOpen:
            // Negation removes elements in place, while ParseNegation and later comma groups read
            // _elements whole, so the shared list is copied before anything is removed.
            if (list == _elements)
            {
              var copy = new List<SvgElement>(list.Count);
              copy.AddRange(list);
              list = copy;
            }
            RemoveExceptedElements(list, ParseNegation(ref i_0));
            break;
          default:
            return list;
        }
      }
      return list;
    }

    /// <summary>
    /// Handles an optional namespace prefix, then a type selector. A Name filters by ElementName,
    /// and '*' (EmptyNamespace) keeps the list unchanged. Only no prefix, the any-prefix form, an
    /// empty prefix or the prefix svg can match; any other prefix yields nothing. For example,
    /// "svg|rect" keeps rect elements, while "xlink|rect" matches none.
    /// </summary>
    List<SvgElement> ParseElementBody(
        List<SvgElement> list,
        ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      var prefix = ReadNamespacePrefix(ref i_0);
      // A prefix with nothing after it, such as "svg|" at the end, throws.
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      var part = parts[i_0];
      if (part.Kind == SelectorTokenKind.Name)
      {
        if (string.IsNullOrEmpty(prefix) || prefix == "svg")
          list = _EnsureElementName(list, _texts[part.Index]);
        else
          list = EmptyElementList;
      }
      else if (part.Kind == SelectorTokenKind.EmptyNamespace)
      {
        if (!string.IsNullOrEmpty(prefix) && prefix != "svg")
          list = EmptyElementList;
      }
      else
      {
        throw SvgException.UnexpectedCssToken(_selector);
      }
      i_0++;
      return list;
    }

    /// <summary>
    /// Evaluates the compound inside :not(...) against all of _elements rather than the caller's
    /// list, and returns the matches for the caller to remove; i_0 ends past the ')'. Leading
    /// spaces are skipped and trailing ones are already folded into CloseParen. Combinators, commas
    /// or whitespace between simple selectors inside it throw.
    /// </summary>
    List<SvgElement> ParseNegation(ref int i_0)
    {
      var parts = this._parts;
      var list = this._elements;
      var n = parts.Count;
      i_0++;
      if (i_0 < n && parts[i_0].Kind == SelectorTokenKind.Descendant)
        i_0++;

      bool isEmpty = true;
      while (true)
      {
        if (i_0 == n)
          throw SvgException.UnexpectedCssEnd(_selector);

        var part = parts[i_0];
        var kind = part.Kind;
        if (kind == SelectorTokenKind.CloseParen)
        {
          // An empty :not() throws, while an inner selector that matches nothing simply removes
          // nothing.
          if (isEmpty)
            throw SvgException.EmptyNegation(_selector);
          i_0++;
          return list;
        }
        isEmpty = false;

        switch (kind)
        {
          case SelectorTokenKind.Name:
          case SelectorTokenKind.EmptyNamespace:
          case SelectorTokenKind.Star:
            list = ParseElementBody(list, ref i_0);
            break;
          case SelectorTokenKind.IdToken:
            list = ParseId(list, _texts[part.Index]);
            i_0++;
            break;
          case SelectorTokenKind.Dot:
            list = ParseCalss(list, ref i_0);
            break;
          case SelectorTokenKind.OpenBracket:
            list = ParseAttr(list, ref i_0);
            break;
          case SelectorTokenKind.Colon:
            list = ParsePseudoElement(list, ref i_0);
            break;
          default:
            throw SvgException.UnexpectedCssToken(_selector);
        }
      }
    }

    /// <summary>
    /// Recognises the prefix forms by token kind. '|' alone (Star) gives the empty prefix, "*|"
    /// (EmptyNamespace then Star) gives null, meaning any prefix, and "name|" gives that name; i_0
    /// is advanced past the consumed tokens. Without a prefix it returns null and leaves i_0
    /// unchanged, so a bare name or '*' also accepts any prefix.
    /// </summary>
    string ReadNamespacePrefix(ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      if (i_0 < n)
      {
        SelectorToken part = parts[i_0];
        var type = part.Kind;
        if (type == SelectorTokenKind.Star)
        {
          i_0++;
          return string.Empty;
        }
        if (i_0 + 1 < n && parts[i_0 + 1].Kind == SelectorTokenKind.Star)
        {
          if (type == SelectorTokenKind.EmptyNamespace)
          {
            i_0 += 2;
            return null;
          }
          if (type == SelectorTokenKind.Name)
          {
            i_0 += 2;
            return _texts[part.Index];
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Consumes the '.' and the following name. The class must be a Name token, so a '.' at the end
    /// or before another token throws.
    /// </summary>
    List<SvgElement> ParseCalss(List<SvgElement> list, ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      i_0++;
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      var part = parts[i_0];
      if (part.Kind != SelectorTokenKind.Name)
        throw SvgException.UnexpectedCssToken(_selector);

      i_0++;
      return SelectByClass(list, _texts[part.Index]);
    }

    /// <summary>
    /// Parses [prefix|name], or [prefix|name op value] where value is a quoted string or a bare
    /// name. It skips the Descendant tokens that spaces inside the brackets produce; spaces before
    /// ']' are already folded into CloseBracket. For example, [ fill = "red" ] reads fill, Equals
    /// and red, then dispatches to _EqAttr.
    /// </summary>
    List<SvgElement> ParseAttr(List<SvgElement> list, ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      i_0++;
      if (i_0 < n && parts[i_0].Kind == SelectorTokenKind.Descendant)
        i_0++;

      var attrPrefix = ReadNamespacePrefix(ref i_0);
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      var part = parts[i_0];
      if (part.Kind != SelectorTokenKind.Name)
        throw SvgException.UnexpectedCssToken(_selector);

      var attrName = _texts[part.Index];
      i_0++;
      if (i_0 < n && parts[i_0].Kind == SelectorTokenKind.CloseBracket)
      {
        i_0++;
        return ParseAttr1(list, attrPrefix, attrName);
      }

      if (i_0 < n && parts[i_0].Kind == SelectorTokenKind.Descendant)
        i_0++;
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      // The operator token is not checked yet; the switch at the end rejects an unknown kind only
      // after the value and ']' have been read.
      var type = parts[i_0].Kind;
      i_0++;
      if (i_0 < n && parts[i_0].Kind == SelectorTokenKind.Descendant)
        i_0++;
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      part = parts[i_0];
      if (part.Kind != SelectorTokenKind.StringLiteral && part.Kind != SelectorTokenKind.Name)
        throw SvgException.UnexpectedCssToken(_selector);

      var attrValue = _texts[part.Index];
      i_0++;
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);
      if (parts[i_0].Kind != SelectorTokenKind.CloseBracket)
        throw SvgException.UnexpectedCssToken(_selector);

      i_0++;

      switch (type)
      {
        case SelectorTokenKind.IncludesWord:
          return _ListAttr(list, attrPrefix, attrName, attrValue);
        case SelectorTokenKind.DashMatch:
          return _LangAttr(list, attrPrefix, attrName, attrValue);
        case SelectorTokenKind.PrefixMatch:
          return _StartWithAttr(list, attrPrefix, attrName, attrValue);
        case SelectorTokenKind.SuffixMatch:
          return _EndWithAttr(list, attrPrefix, attrName, attrValue);
        case SelectorTokenKind.SubstringMatch:
          return _ContainAttr(list, attrPrefix, attrName, attrValue);
        case SelectorTokenKind.Equals:
          return _EqAttr(list, attrPrefix, attrName, attrValue);
        default:
          throw SvgException.UnexpectedCssToken(_selector);
      }
    }

    /// <summary>
    /// Consumes the Colon and the Name or NthExpression that follows it. Names are compared
    /// case-insensitively. Unknown names, and arguments marked unsafe or not supported, match
    /// nothing instead of throwing. :root returns a new list holding only the root given to
    /// SelectFrom.
    /// </summary>
    List<SvgElement> ParsePseudoElement(
        List<SvgElement> list,
        ref int i_0)
    {
      var parts = this._parts;
      var n = parts.Count;
      i_0++;
      if (i_0 == n)
        throw SvgException.UnexpectedCssEnd(_selector);

      List<SvgElement> result;
      var part = parts[i_0];
      if (part.Kind == SelectorTokenKind.Name)
      {
        var text = _texts[part.Index];
        if (EqualsIgnoreCase(text, "empty"))
          result = _Empty(list);
        else if (EqualsIgnoreCase(text, "first-child"))
          result = _FirstChild(list);
        else if (EqualsIgnoreCase(text, "last-child"))
          result = _LastChild(list);
        else if (EqualsIgnoreCase(text, "first-of-type"))
          result = _FirstOfType(list);
        else if (EqualsIgnoreCase(text, "last-of-type"))
          result = _LastOfType(list);
        else if (EqualsIgnoreCase(text, "only-child"))
          result = _OnlyChild(list);
        else if (EqualsIgnoreCase(text, "only-of-type"))
          result = _OnlyOfType(list);
        else if (EqualsIgnoreCase(text, "root"))
          result = new List<SvgElement>() { _svgRoot };
        else
        {
          result = EmptyElementList;
        }
        i_0++;
      }
      else if (part.Kind == SelectorTokenKind.NthExpression)
      {

        // Decodes the text built by the constructor: the last character is the marker, and the
        // rest is the name plus, for an+b forms, numbers split on ParamSeparator. For example,
        // "nth-child;-1;3&" gives a = -1 and b = 3, and "nth-of-type;3?" gives a = 0 and b = 3.
        // odd gives a = 2, b = 1, and even gives a = 2, b = 0. A number too large for int makes
        // int.Parse throw OverflowException.
        var text = _texts[part.Index];
        var n2 = text.Length - 1;
        var code = text[n2];
        if (code == UnsafeMarker)
        {
          //unsafe
          result = EmptyElementList;
        }
        else
        {
          text = text.Substring(0, n2);

          int a = 0;
          int b = 0;

          if (code == OddMarker)
          {
            a = 2;
            b = 1;
          }
          else if (code == EvenMarker) //even
          {
            a = 2;
          }
          else
          {
            var p = text.Split(ParamSeparator);
            text = p[0];
            if (code == OffsetOnlyMarker)
            {
              b = int.Parse(p[1]);
            }
            else if (code == StepOnlyMarker)
            {
              a = int.Parse(p[1]);
            }
            else if (code == StepAndOffsetMarker)
            {
              a = int.Parse(p[1]);
              b = int.Parse(p[2]);
            }
          }

          if (EqualsIgnoreCase(text, "nth-child"))
            result = _NthChild(list, a, b);
          else if (EqualsIgnoreCase(text, "nth-last-child"))
            result = _NthLastChild(list, a, b);
          else if (EqualsIgnoreCase(text, "nth-of-type"))
            result = _NthOfType(list, a, b);
          else if (EqualsIgnoreCase(text, "nth-last-of-type"))
            result = _NthLastOfType(list, a, b);
          else
          {
            //not support
            result = EmptyElementList;
          }
        }
        i_0++;
      }
      else
      {
        throw SvgException.UnexpectedCssToken(_selector);
      }
      return result;
    }

    /// <summary>
    /// For each element, finds the next sibling after it in its parent's collection, skipping
    /// Content-type siblings. If that sibling's ElementType is 0, it is not added and the search
    /// still stops.
    /// </summary>
    static List<SvgElement> ParsePlus(List<SvgElement> list)
    {
      var result = new List<SvgElement>();

      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        SvgElement element;
        element = list[i];
        var ecList = element.Parent.GetElementCollection();
        var n2 = ecList.Count;
        int j = ecList.IndexOf(element) + 1;
        while (j < n2)
        {
          element = ecList[j];
          SvgElementType type = element.ElementType;
          if (type == SvgElementType.Content)
          {
            j++;
            continue;
          }
          if (type != 0)
            result.Add(element);
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Matches when the value equals attrValue, or begins with it followed by '-'. With "en", the
    /// values "en" and "en-US" match but "english" does not. Each element is added at most once, at
    /// its first matching attribute.
    /// </summary>
    static List<SvgElement> _LangAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      var valueLength = attrValue.Length;
      var anyPrefix = attrPrefix == null;
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e = list[i];
        var alist = e.Attrs;
        var n2 = alist == null ? 0 : alist.Count;
        for (int j = 0; j < n2; j++)
        {
          var a = alist[j];
          if (a.LocalName != attrName)
            continue;

          if (!anyPrefix && a.Prefix != attrPrefix)
            continue;

          var value = a.Value;
          if (value == attrValue || (value.StartsWith(attrValue) && value.Length > valueLength && value[valueLength] == '-'))
          {
            result.Add(e);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Exact, case-sensitive value comparison. A null attrPrefix accepts the attribute under any
    /// prefix.
    /// </summary>
    static List<SvgElement> _EqAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      var anyPrefix = attrPrefix == null;
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e = list[i];
        var alist = e.Attrs;
        var n2 = alist == null ? 0 : alist.Count;
        for (int j = 0; j < n2; j++)
        {
          var a = alist[j];
          if (a.LocalName != attrName) continue;
          if (!anyPrefix && a.Prefix != attrPrefix) continue;

          if (a.Value == attrValue)
          {
            result.Add(e);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Presence test for [name]. Keeps elements that have an attribute with that local name and,
    /// unless attrPrefix is null, that prefix; the value is ignored.
    /// </summary>
    static List<SvgElement> ParseAttr1(List<SvgElement> list, string attrPrefix, string attrName)
    {
      var result = new List<SvgElement>();
      var anyPrefix = attrPrefix == null;
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e = list[i];
        var alist = e.Attrs;
        var n2 = alist == null ? 0 : alist.Count;
        for (int j = 0; j < n2; j++)
        {
          var attr = alist[j];
          if (attr.LocalName == attrName && (anyPrefix || attr.Prefix == attrPrefix))
          {
            result.Add(e);
            break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// The ~= operator: the value is split by NumberFormatter.SplitWords, and one word must equal
    /// attrValue exactly.
    /// </summary>
    static List<SvgElement> _ListAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      var anyPrefix = attrPrefix == null;
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e = list[i];
        var alist = e.Attrs;
        var n2 = alist == null ? 0 : alist.Count;
        for (int j = 0; j < n2; j++)
        {
          var a = alist[j];
          if (a.LocalName != attrName)
            continue;

          if (!anyPrefix && a.Prefix != attrPrefix)
            continue;

          bool found = false;
          foreach (var word in NumberFormatter.SplitWords(a.Value))
          {
            if (word == attrValue)
            {
              found = true;
              break;
            }
          }
          if (found)
          {
            result.Add(e);
            break;
          }
        }
      }
      return result;

    }

    /// <summary>
    /// An empty attrValue matches nothing, so [x^=""] selects no element; _ContainAttr and
    /// _EndWithAttr keep the same rule.
    /// </summary>
    static List<SvgElement> _StartWithAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      if (attrValue.Length > 0)
      {
        var anyPrefix = attrPrefix == null;
        var n = list.Count;
        for (int i = 0; i < n; i++)
        {
          var e = list[i];
          var alist = e.Attrs;
          var n2 = alist == null ? 0 : alist.Count;
          for (int j = 0; j < n2; j++)
          {
            var a = alist[j];
            if (a.LocalName != attrName) continue;
            if (!anyPrefix && a.Prefix != attrPrefix) continue;

            if (a.Value.StartsWith(attrValue))
            {
              result.Add(e);
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The *= operator: the value must contain attrValue as a substring.
    /// </summary>
    static List<SvgElement> _ContainAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      if (attrValue.Length > 0)
      {
        var anyPrefix = attrPrefix == null;
        var n = list.Count;
        for (int i = 0; i < n; i++)
        {
          var e = list[i];
          var alist = e.Attrs;
          var n2 = alist == null ? 0 : alist.Count;
          for (int j = 0; j < n2; j++)
          {
            var a = alist[j];
            if (a.LocalName != attrName) continue;
            if (!anyPrefix && a.Prefix != attrPrefix) continue;

            if (a.Value.Contains(attrValue))
            {
              result.Add(e);
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The $= operator: the value must end with attrValue.
    /// </summary>
    static List<SvgElement> _EndWithAttr(
        List<SvgElement> list,
        string attrPrefix,
        string attrName,
        string attrValue)
    {
      var result = new List<SvgElement>();
      if (attrValue.Length > 0)
      {
        var anyPrefix = attrPrefix == null;
        var n = list.Count;
        for (int i = 0; i < n; i++)
        {
          var e = list[i];
          var alist = e.Attrs;
          var n2 = alist == null ? 0 : alist.Count;
          for (int j = 0; j < n2; j++)
          {
            var a = alist[j];
            if (a.LocalName != attrName) continue;
            if (!anyPrefix && a.Prefix != attrPrefix) continue;

            if (a.Value.EndsWith(attrValue))
            {
              result.Add(e);
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Child combinator. Collects the direct children of every element in list, leaving out
    /// ElementType 0 and Content. Elements without a child collection contribute nothing.
    /// </summary>
    static List<SvgElement> ParseGreater(List<SvgElement> list)
    {
      var result = new List<SvgElement>();

      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var element = list[i];
        var ec = element.GetElementCollection();
        if (ec == null)
          continue;

        var ea = ec.GetItems();
        var cnt = ec.Count;
        for (int j = 0; j < cnt; j++)
        {
          var child = ea[j];
          var type = child.ElementType;
          if (type != 0 && type != SvgElementType.Content)
            result.Add(child);
        }
      }
      return result;
    }

    /// <summary>
    /// Splits Class with NumberFormatter.SplitWords and keeps elements where one word equals
    /// className exactly. A null Class never matches.
    /// </summary>
    static List<SvgElement> SelectByClass(List<SvgElement> list, string className)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var element = list[i];
        var _class = element.Class;
        if (_class != null)
        {
          foreach (var word in NumberFormatter.SplitWords(_class))
          {
            if (word == className)
            {
              result.Add(element);
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Descendant combinator: gathers every descendant of each element through Flat. If list holds
    /// both an element and one of its descendants, the deeper elements are added twice, and
    /// Distinct in SelectFrom removes such repeats.
    /// </summary>
    static List<SvgElement> ParseSpace(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var elementsCollection = list[i].GetElementCollection();
        if (elementsCollection != null)
        {
          var ea = elementsCollection.GetItems();
          var n2 = elementsCollection.Count;
          for (int j = 0; j < n2; j++)
          {
            Flat(result, ea[j]);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Depth-first and pre-order: adds e, then its subtree. An element of ElementType 0 or Content
    /// is skipped together with everything below it.
    /// </summary>
    static void Flat(List<SvgElement> list, SvgElement e)
    {
      var type = e.ElementType;
      if (type == 0 || type == SvgElementType.Content)
        return;

      list.Add(e);
      var ec = e.GetElementCollection();
      if (ec == null)
        return;

      var array = ec.GetItems();
      var cnt = ec.Count;
      for (int i = 0; i < cnt; i++)
        Flat(list, array[i]);
    }

    /// <summary>
    /// Keeps elements that have no child collection, or whose children are all of ElementType
    /// Content. Any other child, including ElementType 0, makes the element non-empty.
    /// </summary>
    static List<SvgElement> _Empty(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var ecList = e1.GetElementCollection();
        if (ecList == null)
        {
          result.Add(e1);
        }
        else
        {
          var n2 = ecList.Count;
          bool found = false;
          for (int j = 0; j < n2; j++)
          {
            if (ecList[j].ElementType != SvgElementType.Content)
            {
              found = true;
              break;
            }
          }

          if (!found)
            result.Add(e1);

        }
      }
      return result;
    }

    /// <summary>
    /// Scans the parent's children from the start, skipping Content-type ones, and keeps e1 only if
    /// it is the first of the rest. ElementType 0 siblings count here, unlike in Flat.
    /// </summary>
    static List<SvgElement> _FirstChild(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        for (int j = 0; j < n2; j++)
        {
          var e2 = ecList[j];
          var type = e2.ElementType;
          if (type != SvgElementType.Content)
          {
            if (e2 != e1)
              break;

            result.Add(e1);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The first sibling with the same ElementName and a nonzero ElementType must be e1 itself.
    /// ElementName is compared exactly.
    /// </summary>
    static List<SvgElement> _FirstOfType(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var name = e1.ElementName;
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        for (int j = 0; j < n2; j++)
        {
          var e2 = ecList[j];
          if (e2.ElementName == name && e2.ElementType != 0)
          {
            if (e2 == e1)
              result.Add(e1);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Keeps elements whose ID equals id exactly; several can match if IDs repeat.
    /// </summary>
    static List<SvgElement> ParseId(List<SvgElement> list, string id)
    {
      var result = new List<SvgElement>();

      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var element = list[i];
        if (element.ID == id)
          result.Add(element);
      }
      return result;
    }

    /// <summary>
    /// Mirror of _FirstChild: scans from the last child backwards, skipping only Content-type ones.
    /// </summary>
    static List<SvgElement> _LastChild(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        for (int j = n2 - 1; j >= 0; j--)
        {
          var e2 = ecList[j];
          if (e2.ElementType != SvgElementType.Content)
          {

            if (e2 != e1)
              break;

            result.Add(e1);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Mirror of _FirstOfType: scans from the last sibling backwards for the same ElementName and a
    /// nonzero ElementType.
    /// </summary>
    static List<SvgElement> _LastOfType(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var name = e1.ElementName;
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        for (int j = n2 - 1; j >= 0; j--)
        {
          var e2 = ecList[j];
          if (e2.ElementName == name && e2.ElementType != 0)
          {
            if (e2 == e1)
              result.Add(e1);
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Computes e1's 1-based position among its parent's non-Content children, then tests whether
    /// position = a*k + b for some k &gt;= 0; with a = 0, only position b matches. For 2n+1,
    /// position 5 gives 5-1=4 and 4/2=2 with 2*2=4, so it matches, while position 4 gives 3/2=1
    /// with 1*2≠3, so it does not. For -n+3, position 2 gives -1/-1=1 and matches.
    /// </summary>
    static List<SvgElement> _NthChild(
        List<SvgElement> list,
        int a,
        int b)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        int index = 1;
        for (int j = 0; j < n2; j++)
        {
          var v = ecList[j];
          if (v == e1)
            break;
          if (v.ElementType != SvgElementType.Content)
            index++;
        }
        // Integer division truncates toward zero, so count * a == index rejects inexact quotients
        // and count >= 0 rejects negative k. For 2n+5 at position 4, index -1 gives count 0, and 0
        // ≠ -1. For -n+3 at position 4, count is -1 and fails.
        index -= b;
        if (a != 0)
        {
          var count = index / a;
          if (count >= 0 && count * a == index)
          {
            index = 0;
          }
        }
        if (index == 0)
          result.Add(e1);
      }
      return result;
    }

    /// <summary>
    /// Same test as _NthChild, with the position counted from the last child backwards, so
    /// nth-last-child(1) keeps the last non-Content child.
    /// </summary>
    static List<SvgElement> _NthLastChild(
        List<SvgElement> list,
        int a,
        int b)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        int index = 1;
        for (int j = n2 - 1; j >= 0; j--)
        {
          var e2 = ecList[j];
          if (e2 == e1)
            break;
          if (e2.ElementType != SvgElementType.Content)
            index++;
        }
        index -= b;
        if (a != 0)
        {
          var count = index / a;
          if (count >= 0 && count * a == index)
          {
            index = 0;
          }
        }
        if (index == 0)
          result.Add(e1);
      }
      return result;
    }

    /// <summary>
    /// The position counts only earlier siblings with the same ElementName and a nonzero
    /// ElementType, then applies the a*k + b test of _NthChild.
    /// </summary>
    static List<SvgElement> _NthOfType(
        List<SvgElement> list,
        int a,
        int b)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var name = e1.ElementName;
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        int index = 1;
        for (int j = 0; j < n2; j++)
        {
          var e2 = ecList[j];
          if (e2 == e1)
            break;
          if (e2.ElementName == name && e2.ElementType != 0)
            index++;
        }
        index -= b;
        if (a != 0)
        {
          var count = index / a;
          if (count >= 0 && count * a == index)
          {
            index = 0;
          }
        }
        if (index == 0)
          result.Add(e1);
      }
      return result;
    }

    /// <summary>
    /// Like _NthOfType, but counts same-name siblings from the end of the parent's collection.
    /// </summary>
    static List<SvgElement> _NthLastOfType(
        List<SvgElement> list,
        int a,
        int b)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var name = e1.ElementName;
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        int index = 1;
        for (int j = n2 - 1; j >= 0; j--)
        {
          var e2 = ecList[j];
          if (e2 == e1)
            break;
          if (e2.ElementName == name && e2.ElementType != 0)
            index++;
        }
        index -= b;
        if (a != 0)
        {
          var count = index / a;
          if (count >= 0 && count * a == index)
          {
            index = 0;
          }
        }
        if (index == 0)
          result.Add(e1);
      }
      return result;
    }

    /// <summary>
    /// Keeps an element when it has no sibling other than Content-type ones; ElementType 0 siblings
    /// do count here.
    /// </summary>
    static List<SvgElement> _OnlyChild(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var element = list[i];
        var ecList = element.Parent.GetElementCollection();
        var n2 = ecList.Count;
        var found = false;
        for (int j = 0; j < n2; j++)
        {
          var e2 = ecList[j];
          if (e2 != element && e2.ElementType != SvgElementType.Content)
          {
            found = true;
            break;
          }
        }
        if (!found)
          result.Add(element);
      }
      return result;
    }

    /// <summary>
    /// Keeps an element when no other sibling has the same ElementName and a nonzero ElementType.
    /// </summary>
    static List<SvgElement> _OnlyOfType(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var e1 = list[i];
        var name = e1.ElementName;
        var ecList = e1.Parent.GetElementCollection();
        var n2 = ecList.Count;
        bool found = false;
        for (int j = 0; j < n2; j++)
        {
          var e2 = ecList[j];
          if (e2.ElementName == name && e2 != e1 && e2.ElementType != 0)
          {
            found = true;
            break;
          }
        }
        if (!found)
          result.Add(e1);
      }
      return result;
    }

    /// <summary>
    /// General sibling combinator: takes every later sibling in the parent's collection whose
    /// ElementType is nonzero and not Content. Siblings after two list members are added once for
    /// each, so repeats are left to Distinct.
    /// </summary>
    static List<SvgElement> ParseTilde(List<SvgElement> list)
    {
      var result = new List<SvgElement>();
      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        SvgElement element;
        element = list[i];
        var ecList = element.Parent.GetElementCollection();
        var n2 = ecList.Count;
        for (int j = ecList.IndexOf(element) + 1; j < n2; j++)
        {
          element = ecList[j];
          var type = element.ElementType;
          if (type != 0 && type != SvgElementType.Content)
            result.Add(element);
        }
      }

      return result;
    }

    /// <summary>
    /// Type selector filter with an exact, case-sensitive compare against ElementName.
    /// </summary>
    static List<SvgElement> _EnsureElementName(List<SvgElement> list, string elementName)
    {
      var result = new List<SvgElement>();

      var n = list.Count;
      for (int i = 0; i < n; i++)
      {
        var element = list[i];
        if (element.ElementName == elementName)
          result.Add(element);
      }
      return result;
    }

    #region Selector Scanner
    /// <summary>
    /// ASCII letters and '_' only. '{' follows 'z' and '[' follows 'Z', so the ranges stop at 'z'
    /// and 'Z'. Other characters, including non-ASCII letters, cannot start a name.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsName(int code)
    {
      return (code >= 'a' && code < '{') || (code >= 'A' && code < '[') || (code == '_');
    }

    /// <summary>
    /// Name-start characters plus digits (':' follows '9') and '-'.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsNameChar(int code)
    {
      return (code >= 'a' && code < '{') || (code >= '0' && code < ':') || (code >= 'A' && code < '[') ||
          code == '_' || code == '-';
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsDigit(int code)
    {
      return (code >= '0' && code < ':');
    }

    /// <summary>
    /// 定义 CSS 中的空格 (https://www.w3.org/TR/css-syntax-3/#whitespace)。
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsWhiteSpace(int code)
    {
      // Only these five codes count as whitespace; any other space character is an ordinary
      // character and, outside quotes, is rejected by the scanner.
      return code == 32 || code == 10 || code == 9 || code == 13 || code == 12;
    }
    #endregion

    /// <summary>
    /// Ordinal comparison ignoring case. It is called on y, so y must be non-null while a null x
    /// just gives false; every call here passes a literal as y.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool EqualsIgnoreCase(string x, string y)
    {
      return y.Equals(x, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Finds the first and last non-whitespace characters and returns the span between them, or x
    /// itself when nothing is trimmed. For example, "  ab " gives i = 2 and j = 4 after j++, and
    /// Substring(2, 2) is "ab". An all-whitespace string ends with i equal to j and returns
    /// string.Empty.
    /// </summary>
    static string TrimWhiteSpace(string x)
    {
      //check 32 0x20
      //line feed 10 0xA
      //character tabulation	9 0x9
      //carriage return 13 0xD
      //form feed 12 0xC

      var n = x.Length;
      int i = 0;
      for (; i < n; i++)
      {
        if (!IsWhiteSpace(x[i])) break;
      }

      int j = n - 1;
      for (; i < j; j--)
      {
        if (!IsWhiteSpace(x[j])) break;
      }
      j++;

      if (i == 0 && j == n)
        return x;

      if (i < j)
      {
        return x.Substring(i, j - i);
      }
      return string.Empty;
    }

    /// <summary>
    /// Removes from elements every element listed in elementsToBeExcepted. Each excluded element
    /// gets MarkExcepted, the list is compacted, and MarkExcepted is called on each again as the
    /// reset step. An empty exclusion list returns at once and leaves elements untouched.
    /// </summary>
    private static void RemoveExceptedElements(
        List<SvgElement> elements,
        List<SvgElement> elementsToBeExcepted)
    {
      var cntToBeExcepted = elementsToBeExcepted.Count;
      if (cntToBeExcepted == 0)
      {
        return;
      }
      // mark excepted
      for (var i = 0; i < cntToBeExcepted; i++)
      {
        elementsToBeExcepted[i].MarkExcepted();
      }

      var cnt = elements.Count;
      var iTail = cnt - 1;
      var iHead = 0;
      // iHead..iTail is the unchecked range. An element with a negative _specificity counts as
      // marked and is overwritten by the tail element, so survivors keep no fixed order. For
      // example, [A, X, B, Y] with X and Y marked becomes [A, B], and [X, A, B] with X marked
      // becomes [B, A].
      while (iTail >= iHead)
      {
        if (elements[iHead]._specificity >= 0) //not excepted
          iHead++;
        else
        {
          elements[iHead] = elements[iTail];
          iTail--;
        }
      }

      // Everything from iHead on is either marked or a copy already moved below iHead, so it is
      // cut off in one RemoveRange call.
      if (iHead < cnt)
      {
        //remove excepted
        elements.RemoveRange(iHead, cnt - iHead);
      }

      // reset excepted
      for (var i = 0; i < cntToBeExcepted; i++)
      {
        elementsToBeExcepted[i].MarkExcepted();
      }
    }

    /// <summary>
    /// Removes repeated references in place. The first time an element is met it is marked and
    /// kept; later copies are then seen as marked and replaced by the tail element. No element may
    /// be marked on entry. For example, [A, B, A] gives [A, B], and [A, A, A] gives [A].
    /// </summary>
    private static void Distinct(List<SvgElement> elements)
    {
      var cnt = elements.Count;
      var iTail = cnt - 1;
      var iHead = 0;
      while (iTail >= iHead)
      {
        var element = elements[iHead];
        if (element._specificity >= 0)
        {
          element.MarkExcepted();
          iHead++;
        }
        else
        {
          elements[iHead] = elements[iTail];
          iTail--;
        }
      }

      if (iHead < cnt)
      {
        //remove excepted
        elements.RemoveRange(iHead, cnt - iHead);
      }
      #region reset excepted
      // Only the first iHead entries were kept and marked, so only they get the reset call.
      for (var i = 0; i < iHead; i++)
      {
        elements[i].MarkExcepted();
      }
      #endregion
    }

    /// <summary>
    /// Holds a kind plus an optional index into _texts. Storing index + 1 lets a token made without
    /// text, and the default value, report Index -1.
    /// </summary>
    internal struct SelectorToken
    {
      private readonly SelectorTokenKind _kind;
      /// <summary>
      /// 1-based
      /// </summary>
      private readonly int _index1;
      internal SelectorToken(SelectorTokenKind kind)
      {
        _kind = kind;
        _index1 = 0;
      }
      internal SelectorToken(SelectorTokenKind kind, int index)
      {
        _kind = kind;
        _index1 = index + 1;
      }
      internal SelectorTokenKind Kind { get { return _kind; } }
      /// <summary>
      /// 0-based index into the text list
      /// </summary>
      internal int Index { get { return _index1 - 1; } }
    }

    /// <summary>
    /// Token kinds produced by the constructor. Descendant comes from a whitespace run before a
    /// selector character. IncludesWord, DashMatch, PrefixMatch, SuffixMatch and SubstringMatch
    /// come from ~=, |=, ^=, $= and *=. EmptyNamespace comes from a lone '*', and Star from a lone
    /// '|'. Descendant is the first member, so it is the default Kind.
    /// </summary>
    internal enum SelectorTokenKind
    {
      Descendant,
      IncludesWord,
      DashMatch,
      PrefixMatch,
      SuffixMatch,
      SubstringMatch,
      Name,
      StringLiteral,
      NthExpression,
      IdToken,
      AdjacentCombinator,
      ChildCombinator,
      Comma,
      SiblingCombinator,
      Colon,
      EmptyNamespace,
      Star,
      Dot,
      Equals,
      OpenBracket,
      CloseBracket,
      CloseParen,
      NegationOpen,
    }

    #endregion
  }
}
