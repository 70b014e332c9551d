using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace GrapeCity.Documents.Excel
{
  internal static class StringExtensions
  {
    public const string NewLine = "\r\n";
    public const string Empty = "";
    public const char CarriageReturn = '\r';
    public const char LineFeed = '\n';
    public const char Tab = '\t';
    /// <summary>
    /// The FormatWith overloads pack their arguments into an array and pass them to string.Format
    /// with the given provider; a null format throws ArgumentNullException.
    /// </summary>
    public static string FormatWithOne(this string format, IFormatProvider provider, object arg0)
    {
      return FormatWith(format, provider, new object[1]{ arg0 });
    }
    public static string FormatWithTwo(this string format, IFormatProvider provider, object arg0, object arg1)
    {
      return FormatWith(format, provider, new object[2]{ arg0, arg1 });
    }
    public static string FormatWithThree(this string format, IFormatProvider provider, object arg0, object arg1, object arg2)
    {
      return StringExtensions.FormatWith(format, provider, new object[3]{ arg0, arg1, arg2 });
    }
    public static string FormatWithFour(this string format, IFormatProvider provider, object arg0, object arg1, object arg2, object arg3)
    {
      return StringExtensions.FormatWith(format, provider, new object[4]{ arg0, arg1, arg2, arg3 });
    }
    private static string FormatWith(this string format, IFormatProvider provider, params object[] args)
    {
      Guard.ThrowIfNull((object) format, "format");
      return string.Format(provider, format, args);
    }
    /// <summary>
    /// Throws on null. An empty string returns false; any other string returns true only when every
    /// char is whitespace.
    /// </summary>
    public static bool IsNullOrWhiteSpace(string s)
    {
      if (s == null)
        throw new ArgumentNullException("s");
      if (s.Length == 0)
        return false;
      for (int index = 0; index < s.Length; ++index)
      {
        if (!char.IsWhiteSpace(s[index]))
          return false;
      }
      return true;
    }
    public static StringWriter CreateStringWriter(int capacity)
    {
      // Formatting through this writer uses the invariant culture; capacity only presizes the
      // builder.
      return new StringWriter(new StringBuilder(capacity), (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Writes six chars, so buffer needs at least 6 elements. The first two are a backslash and
    /// 'u', then the hex digit of each 4-bit nibble from high to low. 'A' (0x41) gives nibbles 0, 0, 4, 1.
    /// </summary>
    public static void WriteUnicodeEscape(char c, char[] buffer)
    {
      buffer[0] = '\\';
      buffer[1] = 'u';
      buffer[2] = GrapeCity.Documents.OpenType.HexHelper.ToHexChar((int) c >> 12 & 15);
      buffer[3] = GrapeCity.Documents.OpenType.HexHelper.ToHexChar((int) c >> 8 & 15);
      buffer[4] = GrapeCity.Documents.OpenType.HexHelper.ToHexChar((int) c >> 4 & 15);
      buffer[5] = GrapeCity.Documents.OpenType.HexHelper.ToHexChar((int) c & 15);
    }
    /// <summary>
    /// Tries a case-insensitive match first and, if two or more items match, retries with an exact
    /// ordinal match. E.g. with items Id and ID, looking up ID returns ID, while looking up id
    /// finds none and returns default. SingleOrDefault throws if the exact match still finds more
    /// than one item. The source is enumerated more than once.
    /// </summary>
    public static T FindSingleByValue<T>(this IEnumerable<T> source, Func<T, string> valueSelector, string value)
    {
      if (source == null)
        throw new ArgumentNullException("source");
      if (valueSelector == null)
        throw new ArgumentNullException("valueSelector");
      IEnumerable<T> matches = source.Where<T>((Func<T, bool>) (p => string.Equals(valueSelector(p), value, StringComparison.OrdinalIgnoreCase)));
      return matches.Count<T>() <= 1 ? matches.SingleOrDefault<T>() : source.Where<T>((Func<T, bool>) (p => string.Equals(valueSelector(p), value, StringComparison.Ordinal))).SingleOrDefault<T>();
    }
    /// <summary>
    /// Lowercases the leading run of capitals, but leaves the last capital when a lowercase letter
    /// follows it, since that letter starts the next word. URLValue gives urlValue, Name gives
    /// name, and ID gives id. A string that does not start with a capital comes back unchanged.
    /// </summary>
    public static string ToCamelCase(string s)
    {
      if (string.IsNullOrEmpty(s) || !char.IsUpper(s[0]))
        return s;
      char[] charArray = s.ToCharArray();
      for (int index = 0; index < charArray.Length; ++index)
      {
        // A lowercase second char ends the run after the first letter.
        if (index == 1 && !char.IsUpper(charArray[index]))
          break;
        bool flag = index + 1 < charArray.Length;
        if (index > 0 & flag && !char.IsUpper(charArray[index + 1]))
          break;
        char lowerInvariant = char.ToLowerInvariant(charArray[index]);
        charArray[index] = lowerInvariant;
      }
      return new string(charArray);
    }
    /// <summary>
    /// Lowercases capitals and inserts an underscore before each new word: HelloWorld gives
    /// hello_world, URLValue gives url_value, and my name gives my_name. Spaces are not copied;
    /// they only mark a new word, and leading spaces are dropped.
    /// </summary>
    public static string ToSnakeCase(string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;
      StringBuilder stringBuilder = new StringBuilder();
      StringExtensions.CaseState state = StringExtensions.CaseState.Start;
      for (int index = 0; index < s.Length; ++index)
      {
        if ((int) s[index] == 32)
        {
          if (state != StringExtensions.CaseState.Start)
            state = StringExtensions.CaseState.NewWord;
        }
        else if (char.IsUpper(s[index]))
        {
          switch (state)
          {
            case StringExtensions.CaseState.Upper:
              // Inside a run of capitals, an underscore goes before the last capital only when a
              // lowercase letter, not an underscore, follows it.
              if (index > 0 && (index + 1 < s.Length) && !char.IsUpper(s[index + 1]) && (int) s[index + 1] != 95)
              {
                stringBuilder.Append('_');
                break;
              }
              break;
            case StringExtensions.CaseState.Lower:
            case StringExtensions.CaseState.NewWord:
              stringBuilder.Append('_');
              break;
          }
          char ch = char.ToLowerInvariant(s[index]);
          stringBuilder.Append(ch);
          state = StringExtensions.CaseState.Upper;
        }
        else if ((int) s[index] == 95)
        {
          // An existing underscore is kept and resets the state, so no second underscore is added
          // before the next capital.
          stringBuilder.Append('_');
          state = StringExtensions.CaseState.Start;
        }
        else
        {
          if (state == StringExtensions.CaseState.NewWord)
            stringBuilder.Append('_');
          stringBuilder.Append(s[index]);
          state = StringExtensions.CaseState.Lower;
        }
      }
      return stringBuilder.ToString();
    }
    /// <summary>
    /// UTF-16 high surrogates span 0xD800 to 0xDBFF and low surrogates 0xDC00 to 0xDFFF.
    /// </summary>
    public static bool IsHighSurrogate(char c)
    {
      if ((int) c >= 55296)
        return (int) c <= 56319;
      return false;
    }
    public static bool IsLowSurrogate(char c)
    {
      if ((int) c >= 56320)
        return (int) c <= 57343;
      return false;
    }
    public static bool StartsWithChar(this string s, char value)
    {
      if (s.Length > 0)
        return (int) s[0] == (int) value;
      return false;
    }
    public static bool EndsWithChar(this string s, char value)
    {
      if (s.Length > 0)
        return (int) s[s.Length - 1] == (int) value;
      return false;
    }
    /// <summary>
    /// Trims whitespace from both ends of the span of length chars at start and returns what
    /// remains. E.g. two spaces, ab, then a space, with start 0 and length 5, gives ab. An
    /// all-whitespace span or a length of 0 gives an empty string.
    /// </summary>
    public static string TrimRange(this string s, int start, int length)
    {
      if (s == null)
        throw new ArgumentNullException();
      if (start < 0)
        throw new ArgumentOutOfRangeException("start");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      // end is inclusive, so the span must fit within s or ArgumentOutOfRangeException is thrown.
      int end = start + length - 1;
      if (end >= s.Length)
        throw new ArgumentOutOfRangeException("length");
      // The front scan stops at end, leaving one char for the back scan; that scan may then step
      // below start and produce an empty result.
      while (start < end)
      {
        if (char.IsWhiteSpace(s[start]))
          ++start;
        else
          break;
      }
      while (end >= start)
      {
        if (char.IsWhiteSpace(s[end]))
          --end;
        else
          break;
      }
      return s.Substring(start, end - start + 1);
    }
    /// <summary>
    /// States for ToSnakeCase: Start at the beginning or after an underscore, Lower after a
    /// non-capital, Upper after a capital, and NewWord after a space that follows other text.
    /// </summary>
    internal enum CaseState
    {
      Start = 0,
      Lower = 1,
      Upper = 2,
      NewWord = 3,
    }
  }
}
