/*
 * Reverses the `\_xHHHH_` escape in strings. A backslash followed by _x, four hex digits and _
 * becomes the character with that code, and every other character is copied unchanged. Unescape
 * runs a small state machine over the input: Dispatch picks a state for the current character
 * without consuming it, and the other states consume it.
 */
using System;
using System.Globalization;
using System.Text;
namespace GrapeCity.Documents.Excel
{
  internal class XmlNameEscaper
  {
    private static readonly string EscapePrefix = "\\_x";

    public static string Unescape(string value)
    {
      // Strings without the prefix, including null and empty ones, are returned unchanged, and no
      // builder is created.
      if (string.IsNullOrEmpty(value) || !value.Contains(XmlNameEscaper.EscapePrefix))
        return value;
      StringBuilder stringBuilder = new StringBuilder();
      XmlNameEscaper.EscapeState state = XmlNameEscaper.EscapeState.Dispatch;
      int index = 0;
      while (index < value.Length)
      {
        char c = value[index];
        switch (state)
        {
          case XmlNameEscaper.EscapeState.Dispatch:
            // A trailing backslash with nothing after it is copied as is.
            state = c != '\\' ? XmlNameEscaper.EscapeState.NormalChars : (index + 1 >= value.Length ? XmlNameEscaper.EscapeState.NormalChars : XmlNameEscaper.EscapeState.EscapeSingleCharOrEscapeCharCode);
            // continue re-enters the switch on the same character with the newly chosen state,
            // instead of falling through to the reset to Dispatch.
            continue;
          case XmlNameEscaper.EscapeState.NormalChars:
            stringBuilder.Append(c);
            ++index;
            break;
          case XmlNameEscaper.EscapeState.EscapeSingleCharOrEscapeCharCode:
            // A backslash that does not start a full code, as in "\_x12_", is copied as a plain
            // character.
            state = !XmlNameEscaper.IsEscapedCharCode(value, index) ? XmlNameEscaper.EscapeState.NormalChars : XmlNameEscaper.EscapeState.EscapeCharCode;
            continue;
          case XmlNameEscaper.EscapeState.EscapeCharCode:
            // The hex digits sit at index+3 to index+6. For example, "\_x0041_" appends 'A' and
            // skips all eight characters.
            int num = ushort.MaxValue & int.Parse(value.Substring(index + 3, 4), NumberStyles.HexNumber);
            stringBuilder.Append((char) num);
            index += 8;
            break;
          default:
            ++index;
            break;
        }
        state = XmlNameEscaper.EscapeState.Dispatch;
      }
      value = stringBuilder.ToString();
      return value;
    }

    private static bool IsEscapedCharCode(string value, int index)
    {
      // All eight characters must fit, so index+7 has to lie inside the string.
      return index + 7 < value.Length && value[index + 1] == '_' && (value[index + 2] == 'x' && XmlNameEscaper.IsHexDigit(value[index + 3])) && (XmlNameEscaper.IsHexDigit(value[index + 4]) && XmlNameEscaper.IsHexDigit(value[index + 5]) && (XmlNameEscaper.IsHexDigit(value[index + 6]) && value[index + 7] == '_'));
    }

    private static bool IsHexDigit(char value)
    {
      // Accepts 0-9, a-f and A-F.
      if (value < '0' || value > '9' && (value < 'a' || value > 'f'))
        return value >= 'A' && value <= 'F';
      return true;
    }

    private enum EscapeState
    {
      Dispatch = 0,
      NormalChars = 1,
      EscapeSingleCharOrEscapeCharCode = 2,
      EscapeCharCode = 3,
    }
  }
}
