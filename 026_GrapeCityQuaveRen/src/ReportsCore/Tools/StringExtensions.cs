using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
  internal static class StringExtensions
  {
    /// <summary>
    /// Ideographic variation selectors start range.
    /// </summary>
    private const int IvsStartRange = 0xE0100;

    /// <summary>
    /// Ideographic variation selectors end range.
    /// </summary>
    private const int IvsEndRange = 0xE01EF;

    public static int LinesNumber(this string source)
    {
      // Counts only CRLF pairs, so lone "\n" breaks are not counted; one line with no break gives
      // 0.
      var regCount = new Regex("\r\n");
      var match = regCount.Matches(source);
      return match.Count;
    }

    /// <summary>
    /// Returns null or empty unchanged, and strings made only of ASCII letters, digits and spaces
    /// unchanged; otherwise every text element, space included, becomes a CSS hex escape.
    /// </summary>
    public static string CssEncode(this string value)
    {
      ////Don't combine the following IF statement with earlier IF statement. The intention is to check null first and then check all chars
      if (!string.IsNullOrEmpty(value))
      {
        ////No need to encode if all chars are Digits, small or capital letters
        if (!value.All(IsEncodeNotRequired))
        {
          var sb = new StringBuilder();
          var textElementEnumerator = StringInfo.GetTextElementEnumerator(value);

          while (textElementEnumerator.MoveNext())
          {
            string c = textElementEnumerator.GetTextElement();

            //char code can be written as \XXXXXX - hex, from 1 to 6 symbols.
            if (c.Length == 1)
            {
              char ch = c[0];

              sb.Append("\\");
              // At least three hex digits, e.g. 'a' becomes "\061" and '-' becomes "\02D"; no
              // space is appended after the escape.
              sb.Append(((int)ch).ToString("X3", CultureInfo.InvariantCulture));
              continue;
            }

            sb.Append("\\");
            // Multi-char elements use the code point of the first character only, e.g. a surrogate
            // pair gives one escape for the full code point, but combining marks after a base
            // character are lost.
            sb.Append(char.ConvertToUtf32(c, 0).ToString("X3", CultureInfo.InvariantCulture));
          }
          return sb.ToString();
        }
      }
      return value;
    }


    /// <summary>
    ///Returns true if the char from '0' to '9' or from 'a' to 'z' or  from 'A' to 'Z'.
    /// </summary>
    /// <param name="ch">char to check</param>
    /// <returns>True if the characters is Digit, small or Capital letter</returns>
    private static bool IsEncodeNotRequired(char ch)
    {
      return ((ch >= 48 && ch <= 57)
            || (ch >= 65 && ch <= 90)
             || (ch >= 97 && ch <= 122)
             || (ch == ' '));
    }

    /// <summary>
    /// When a valid surrogate pair starts at i, both chars are returned and i is moved to the low
    /// surrogate, so the caller's own increment skips the pair.
    /// </summary>
    public static string GetUnicodeChar(this string source, ref int i)
    {
      char c = source[i];
      return char.IsHighSurrogate(c)
        && i + 1 < source.Length
        && char.IsLowSurrogate(source[i + 1])
          ? GetUnicodeSurrogate(source, ref i)
          : c.ToString();
    }

    private static string GetUnicodeSurrogate(string source, ref int i)
    {
      var c = source.Substring(i, 2);
      i++;
      return c;
    }

    /// <summary>
    /// The index must point to a valid char or surrogate pair; ConvertToUtf32 throws on a lone low
    /// surrogate.
    /// </summary>
    public static bool IsIvs(this string text, int index)
    {
      int c = char.ConvertToUtf32(text, index);
      return c >= IvsStartRange && c <= IvsEndRange;
    }
  }
}
