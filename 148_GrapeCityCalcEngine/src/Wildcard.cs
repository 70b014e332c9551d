/*
 * Wildcard matching: ParseTokens turns a pattern into WildcardToken items ('*' any run, '?' one
 * character, '~' making the next character literal, anything else a literal), ending the list with
 * a NULL token. IsMatch walks a string against those tokens, and IndexOf calls it at each start
 * position to find the first place the pattern matches. The other helpers detect, add or strip
 * escape characters in plain strings.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Text;
using System.Collections.Generic;
#pragma warning disable CS1591 // 공개된 형식 또는 멤버에 대한 XML 주석이 없습니다.
namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Wildcard pattern match
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class Wildcard
  {
    static readonly char[] _wildcardChars = new[] { '?', '*' };

    /// <summary>
    /// After a '*' the rest of the pattern is retried from start, moving start one character on
    /// each mismatch; before any '*', a mismatch fails at once. Example: tokens a, *, c, NULL
    /// against "abc": '*' sets start 1, 'c' fails on 'b', start 2 matches 'c', and ti ends on the
    /// NULL token, so true.
    /// </summary>
    public static bool IsMatch(WildcardToken[] tokens, string str, bool findingIndex = false, int start = 0, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
    {
      int slen = str.Length;
      int tokenLast = tokens.Length - 1;
      int tokenStart = 0;

      int si, ti = 0;

      bool retry = false;

      while (true)
      {
        bool restart = false;
        si = start;
        ti = tokenStart;

        while (!restart && si < slen)
        {
          switch (tokens[ti].Type)
          {
            case WildcardToken.WILDCARD_TYPE_SINGLE:
              {
                ti++;
                si++;
                break;
              }
            case WildcardToken.WILDCARD_TYPE_NORMAL:
              {
                if (string.Compare(str, si, tokens[ti].Pattern, 0, 1, stringComparison) != 0)
                {
                  if (!retry)
                    return false;

                  start++;
                  restart = true;
                  break;
                }

                ti++;
                si++;
                break;
              }
            case WildcardToken.WILDCARD_TYPE_NULL:
              {
                // Reaching the NULL token with input left means the pattern matched a prefix,
                // which counts as a hit when finding an index.
                if (findingIndex)
                  return true;

                if (!retry)
                  return false;

                start++;
                restart = true;
                break;
              }
            case WildcardToken.WILDCARD_TYPE_MULTI:
              {
                retry = true;
                start = si;
                tokenStart = ti + 1;

                // A trailing '*' matches whatever remains.
                if (ti >= tokenLast)
                  return true;

                restart = true;
                break;
              }
          }
        }

        if (!restart)
          break;
      }
      // The input is used up: it is a match if only the NULL token, or a '*' before it, is left.
      return ti >= tokenLast || (ti == tokenLast - 1 && tokens[ti].Type == WildcardToken.WILDCARD_TYPE_MULTI);
    }

    /// <summary>
    /// Wildcard pattern match
    /// </summary>
    public static int IndexOf(WildcardToken[] tokens, string str, int startIndex)
    {
      // Returns the first start position where the pattern matches a prefix of the rest, or -1.
      for (; startIndex < str.Length; startIndex++)
      {
        if (IsMatch(tokens, str, true, startIndex))
        {
          return startIndex;
        }
      }

      return -1;
    }

    /// <summary>
    /// Wildcard가 있는지 확인합니다.
    /// </summary>
    [SecuritySafeCritical]
    public unsafe static bool IsWildcardPattern(string tmpVal)
    {
      // Escapes are not considered, so "~*" also counts as a pattern.
      int length = tmpVal.Length;

      fixed (char* p = tmpVal)
        for (int i = 0; i < length; i++)
        {
          char c = tmpVal[i];
          if (c == '*' || c == '?')
            return true;
        }

      return false;
    }

    public static WildcardToken[] ParseTokens(string pattern, bool startsWithTokens = false)
    {
      // A null or empty pattern gives null rather than a token list.
      if (string.IsNullOrEmpty(pattern))
      {
        return null;
      }

      var list = new List<WildcardToken>();

      // NOTE: escape character(~) added to the end and it's ignored
      for (int i = 0, length = pattern.Length - 1; i <= length; i++)
        switch (pattern[i])
        {
          case '*':
            {
              list.Add(new WildcardToken(WildcardToken.WILDCARD_TYPE_MULTI));

              for (; i < length && pattern[i + 1] == '*'; i++) ; // Skip multiple occorrence
            }

            break;

          case '?':
            {
              list.Add(new WildcardToken(WildcardToken.WILDCARD_TYPE_SINGLE));
              break;
            }

          // '~' makes the next character literal, so "a~*" yields the literal tokens a and '*'.
          case '~':
            if (i < length)
            {
              i++;
              list.Add(new WildcardToken(pattern[i]));
            }

            break;

          default:
            list.Add(new WildcardToken(pattern[i]));
            break;
        }

      // startsWithTokens adds a trailing '*' unless one is already there, turning the pattern into
      // a prefix match.
      if (startsWithTokens && (list.Count == 0 || list[list.Count - 1].Type != WildcardToken.WILDCARD_TYPE_MULTI))
      {
        list.Add(new WildcardToken(WildcardToken.WILDCARD_TYPE_MULTI));
      }
      // Every list ends with one NULL token, which IsMatch treats as the end of the pattern.
      list.Add(new WildcardToken(WildcardToken.WILDCARD_TYPE_NULL));

      return list.ToArray();
    }

    /// <summary>
    /// 문자열에 wildcard가 있는 경우 escape string을 붙입니다.
    /// </summary>
    internal static string EscapeWilcard(string s)
    {
      if (s == null)
        return "";

      // '~' is doubled first so the escapes added next are not doubled again: "a*b~" becomes
      // "a~*b~~". Strings with no '?' or '*' come back unchanged even if they hold '~'.
      return (s.IndexOfAny(_wildcardChars) < 0) ? s : s.Replace("~", "~~").Replace("?", "~?").Replace("*", "~*");
    }

    internal static string CreateStringFromOnlyNormalTokens(WildcardToken[] tokens)
    {
      if (tokens == null)
        return "";
      // Keeps only literal characters; wildcard and end tokens are dropped.
      var ret = new StringBuilder(tokens.Length);
      foreach(var t in tokens)
      {
        if (t.Type == WildcardToken.WILDCARD_TYPE_NORMAL)
          ret.Append(t.Pattern);
      }
      return ret.ToString();
    }

    internal static bool HasRedundantEscapeCharacterAtTheEnd(string s)
    {
      if(string.IsNullOrEmpty(s))
        return false;

      char escapeCharacter = '~';
      // Each '~' takes the next character with it, so "a~~" gives false and "a~~~" gives true.
      for (int i = 0; i < s.Length; i++)
      {
        if (s[i] == escapeCharacter)
        {
          if (i < s.Length - 1)
            i++;
          else
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// escape문자를 제거한 문자열을 생성합니다.
    /// </summary>
    internal static string RemoveEscapeCharacter(string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;

      // Strings without '?' or '*' keep their '~' characters.
      if (s.IndexOfAny(_wildcardChars) < 0)
        return s;

      StringBuilder sb = new StringBuilder();
      int start = 0;
      int length = s.Length;
      int last = length - 1;

      while (true)
      {
        // Each '~' is dropped and the character after it kept: "~*a~~" becomes "*a~", and a lone
        // trailing '~' is dropped.
        int index = CoreRT.IndexOf(s, '~', start, length - start);
        if (index == -1)
        {
          sb.Append(s, start, length - start);
          break;
        }

        if (index > start)
        {
          sb.Append(s, start, index - start);
        }

        index++;
        if (index > last)
          break;

        sb.Append(s[index]);

        if (index == last)
          break;

        start = index + 1;
      }

      return sb.ToString();
    }

  }
}
