using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Text stored as one cell per display column, so a double-width character takes two cells and a
  /// cut can fall between its halves.
  /// </summary>
  internal class WidthText
  {
    private readonly List<CharCell> _chars;

    /// <summary>
    /// Char info where a double-byte char is separated by two single byte chars.
    /// </summary>
    private readonly struct CharCell
    {
      /// <summary>
      /// Char
      /// </summary>
      private readonly char _character;

      /// <summary>
      /// Number of bytes this char has.
      /// </summary>
      private readonly byte _width;

      /// <summary>
      /// Byte index this char has.
      /// </summary>
      private readonly byte _part;

      /// <summary>
      /// Char
      /// </summary>
      public char Character => _character;

      /// <summary>
      /// Number of bytes this char has.
      /// </summary>
      public byte Width => _width;

      /// <summary>
      /// Byte index this char has.
      /// </summary>
      public byte Part => _part;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="character">Char</param>
      /// <param name="width">Number of bytes this char has</param>
      /// <param name="part">Byte index this char has</param>
      public CharCell(char character, byte width, byte part)
      {
        _character = character;
        _width = width;
        _part = part;
      }
    }

    private WidthText()
    {
    }

    private WidthText(List<CharCell> chars)
    {
      _chars = chars;
    }

    /// <summary>
    /// Constructs a WidthText
    /// </summary>
    /// <param name="culture">Culture</param>
    /// <param name="str">Input string</param>
    /// <returns>A new String instance</returns>
    public static WidthText Create(CultureTextInfo culture, string str)
    {
      if (string.IsNullOrEmpty(str))
      {
        return s_emptyString;
      }
      // Capacity is the worst case, where every character is double width.
      var list = new List<CharCell>(str.Length * 2);
      for (int i = 0; i < str.Length; i++)
      {
        char c = str[i];
        if (culture.GetCharWidth(c) == CultureTextInfo.CharWidth.Double)
        {
          // Both halves carry the character; Part 0 is the left cell and Part 1 the right.
          list.Add(new CharCell(c, 2, 0));
          list.Add(new CharCell(c, 2, 1));
        }
        else
        {
          list.Add(new CharCell(c, 1, 0));
        }
      }
      return new WidthText(list);
    }

    /// <summary>
    /// One builder per thread, reused so repeated substrings do not allocate a new builder each
    /// call.
    /// </summary>
    [ThreadStatic]
    static StringBuilder _sb;

    /// <summary>
    /// Each call clears the builder, so the caller must take ToString before calling again on the
    /// same thread.
    /// </summary>
    private static StringBuilder sb()
    {
      if (_sb == null)
      {
        _sb = new StringBuilder();
      }
      else
      {
        _sb.Clear();
      }
      return _sb;
    }

    /// <summary>
    /// Gets a maximal substring that starts at [start] and whose length doesn't exceed [length].
    /// </summary>
    /// <param name="start">The start index in this string</param>
    /// <param name="length">The length of the substring</param>
    /// <returns>The maximal substring that satisfies the conditions above</returns>
    public string Substring(int start, int length, bool keepLeft)
    {
      if (start < 0)
        throw new ArgumentOutOfRangeException(nameof(start));
      if (length < 0)
        throw new ArgumentOutOfRangeException(nameof(length));

      // length counts cells, not characters; an end past the text is clamped to the last cell.
      int end = Math.Min(start + length, _chars.Count);
      // With keepLeft and a zero-length cut, a start on the right half of a double character
      // yields one space so the gap stays visible.
      if (keepLeft && end <= start)
      {
        if (start >= _chars.Count)
        {
          return string.Empty;
        }
        var c = _chars[start];
        if (c.Width > 1 && c.Part > 0)
        {
          return " ";
        }
      }
      return InternalSubString(start, end);
    }

    private string InternalSubString(int start, int end)
    {
      var sb2 = sb();

      for (int i = start; i < end; i++)
      {
        var c = _chars[i];
        if (c.Width < 2)
        {
          sb2.Append(c.Character);
        }
        else
        {
          int lastByteIndex = c.Width - 1;
          if (i == start && c.Part > 0)
          {
            sb2.Append(' ');
          }
          else if (i == end - 1 && c.Part < lastByteIndex)
          {
            sb2.Append(' ');
          }
          else if (c.Part == lastByteIndex)
          {
            sb2.Append(c.Character);
          }
        }
      }

      return sb2.ToString();
    }

    /// <summary>
    /// Has no cell list, so calling Substring on it throws; only Create hands it out, for null or
    /// empty input.
    /// </summary>
    private static readonly WidthText s_emptyString = new WidthText();
  }
}
