/*
 * Turns text containing two-character '&' keys into display text. SplitAccessKeys cuts the text
 * into plain pieces and recognized keys, and FormatAccessKeys maps each key through
 * ObjectTokenMap.CharOfToken, except "&&", which becomes a single '&'. For "a&&b" the pieces are
 * "a", "&&" and "b", giving "a&b".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Core
{
  internal static class AccessKeyFormatter
  {
    public static string FormatAccessKeys(string text, bool returnWhole)
    {
      if (string.IsNullOrEmpty(text))
        return "";
      StringBuilder sb = new StringBuilder();
      List<string> keys = ObjectTokenMap.GetTokens().ToList();
      string escapedAmpersand = "&&";
      string ampersand = "&";
      keys.Add(escapedAmpersand);
      foreach (string part in AccessKeyFormatter.SplitAccessKeys(text, keys, returnWhole))
      {
        if (keys.Contains(part))
        {
          if (part != escapedAmpersand)
            sb.Append(ObjectTokenMap.CharOfToken(part));
          else
            sb.Append(ampersand);
        }
        else
        {
          sb.Append(part);
        }
      }
      return sb.ToString();
    }

    public static IEnumerable<string> SplitAccessKeys(string text, IEnumerable<string> keys, bool returnWhole)
    {
      if (string.IsNullOrEmpty(text))
        yield break;
      // With returnWhole the text is one piece, so it is replaced only if the whole text is itself
      // a key.
      if (returnWhole)
      {
        yield return text;
        yield break;
      }
      int length = text.Length;
      char marker = '&';
      int keyLength = 2;
      int index = 0;
      int start = index;
      while (index < length)
      {
        index = text.IndexOf(marker, index);
        // A '&' in the last position cannot start a two-character key, so the rest of the text,
        // that '&' included, is yielded as one piece; "ab&" stays "ab&", and "&&&" yields "&&" and
        // then "&".
        if (index == length - 1 || index == -1)
        {
          yield return text.Substring(start);
          yield break;
        }
        string key = text.Substring(index, keyLength);
        if (keys.Contains(key))
        {
          if (start != index)
            yield return text.Substring(start, index - start);
          yield return key;
          index += keyLength;
          start = index;
        }
        else
        {
          // A '&' that starts no known key stays in the current piece, because start is not moved.
          index++;
        }
      }
    }
  }
}
