/*
 * Measures and cuts text by display width, counting a full-width character as two columns and any
 * other character as one. The width and kana tests come from the aliased CharHelper.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using C1.Win.Input;
using System.Collections.Generic;

#nullable disable

internal static class TextWidthHelper
{
  /// <summary>
  /// The range covers both high and low surrogate halves.
  /// </summary>
  internal static bool IsSurrogate(char c) => c >= '\uD800' && c <= '\uDFFF';

  internal static bool IsFullWidthChar(char c) => CharHelper.IsFullWidth(c);

  internal static bool IsHalfWidthChar(char c) => !CharHelper.IsFullWidth(c);

  internal static bool IsKatakanaChar(char c) => CharHelper.IsKatakana(c);

  internal static bool IsHiraganaChar(char c) => CharHelper.IsHiragana(c);

  public static int GetWidthInRange(string text, int start, int length)
  {
    if (text == null || text == string.Empty)
      return 0;
    // Turns start and length into an inclusive end index. A negative length runs backwards: start
    // 5 with length -3 covers indexes 3 to 5, while start 2 with length 3 covers 2 to 4. Length
    // zero gives 0.
    int end = start + length;
    if (length < 0)
    {
      ++end;
      int oldStart = start;
      start = end;
      end = oldStart;
    }
    else
      --end;
    // A range that lies wholly outside the text gives 0; a partial overlap is clipped to the text.
    if (start >= text.Length || end < 0)
      return 0;
    if (start < 0)
      start = 0;
    if (end >= text.Length)
      end = text.Length - 1;
    // The base width is the character count, plus one for each full-width character, so "a"
    // followed by one full-width character gives 3.
    int width = end - start + 1;
    for (int index = start; index <= end; ++index)
    {
      if (CharHelper.IsFullWidth(text[index]))
        ++width;
    }
    return width;
  }

  public static string TruncateToWidth(string text, int width)
  {
    if (text == null || text == string.Empty)
      return string.Empty;
    if (width <= 0)
      return string.Empty;
    List<char> charList = new List<char>();
    foreach (char c in text)
    {
      if (width > 0)
      {
        // A full-width character that would pass the limit is dropped and ends the loop. For
        // example, width 2 over "a", a full-width character, then "b" gives just "a".
        width = CharHelper.IsFullWidth(c) ? width - 2 : width - 1;
        if (width >= 0)
          charList.Add(c);
      }
      else
        break;
    }
    return new string(charList.ToArray());
  }

  /// <summary>
  /// Null text has width 0.
  /// </summary>
  public static int GetStringWidth(string text) => text == null ? 0 : TextWidthHelper.GetWidthInRange(text, 0, text.Length);
}
