/*
 * Extension helpers on char, plus one on int, that classify characters by fixed code ranges rather
 * than by culture- or Unicode-aware predicates. Only ASCII letters and digits count as letters and
 * digits. Any char from 0x80 upward, except U+FFFF, counts as non-ASCII, and such chars are
 * accepted in identifiers and at the start of names. Further helpers cover whitespace, newlines,
 * hex digits and URL characters, and test a char against two to four given values.
 */
using System;
 
namespace GrapeCity.Documents.OpenType {
 internal static class CharExtensions {
  public static int HexDigitValue(this char ch) {
   // The caller must pass a hex digit, and no check is made here. Letters subtract 'a'-10 or
   // 'A'-10, so both 'c' and 'C' give 12.
   if (IsDigit(ch))
    return ch - '0';
   return ch - (IsAsciiLower(ch) ? 'a' - 10 : 'A' - 10);
  }
  public static String ToHexString(this char ch) {
   int code = ch;
   // Lowercase hex with no padding, e.g. 'A' (65) gives "41" and '\n' gives "a".
   return code.ToString("x");
  }
  public static bool InRange(this char ch, int min, int max) {
   return ch >= min && ch <= max;
  }
  public static bool IsUrlSafeChar(this char ch) {
   // Printable ASCII 0x21 to 0x7E minus quote, backtick, hash and angle brackets.
   // IsUnquotedUrlChar starts at 0x20 but then excludes the space, so it admits this same set
   // minus '?'.
   return ch.InRange(0x21, 0x7E) && ch != '"' && ch != '`' &&
    ch != '#' && ch != '<' && ch != '>';
  }
  public static bool IsUnquotedUrlChar(this char ch) {
   return ch.InRange(0x20, 0x7E) && ch != '"' && ch != '`' && ch != '#' && 
    ch != '<' && ch != '>' && ch != ' ' && ch != '?';
  }
  public static bool IsAsciiUpper(this char ch) {
   return ch >= 'A' && ch <= 'Z';
  }
  public static bool IsAsciiLower(this char ch) {
   return ch >= 'a' && ch <= 'z';
  }
  public static bool IsAsciiLetterOrDigit(this char ch) {
   return IsDigit(ch) || IsAsciiUpper(ch) || IsAsciiLower(ch);
  }
  public static bool IsHexDigit(this char ch) {
   return IsDigit(ch) ||
    ch.InRange('A', 'F') ||
    ch.InRange('a', 'f');
  }
  public static bool IsNonAsciiChar(this char ch) {
   // U+FFFF is excluded, so it is neither non-ASCII here nor an identifier or name-start
   // character.
   return ch != '\uFFFF' && ch >= 0x80;
  }
  public static bool IsControlChar(this char ch) {
   // Tab through CR (0x9 to 0xD) and space are not control characters here. Chars 0x80 to 0x9F
   // pass both this test and IsNonAsciiChar.
   return ch.InRange('\0', '\b') ||
    ch.InRange(0xe, 0x1F) ||
    ch.InRange(0x7f, 0x9F);
  }
  public static bool IsAsciiLetter(this char ch) {
   return IsAsciiUpper(ch) || IsAsciiLower(ch);
  }
  public static bool IsIdentifierChar(this char ch) {
   // Digits and '-' are allowed here but not in IsNameStartChar, so every char of "a-1" is an
   // identifier char, while '1' or '-' cannot start a name.
   return IsNonAsciiChar(ch) || IsAsciiLetter(ch) ||
    ch == '_' || ch == '-' || IsDigit(ch);
  }
  public static bool IsNameStartChar(this char ch) {
   return IsNonAsciiChar(ch) || IsAsciiUpper(ch) || IsAsciiLower(ch) || ch == '_';
  }
  public static bool IsNewlineChar(this char ch) {
   return ch == '\n' || ch == '\r';
  }
  public static bool IsCssWhitespace(this char ch) {
   return ch == ' ' || ch == '\t' ||
    ch == '\n' || ch == '\r' || ch == '\f';
  }
  public static bool IsDigit(this char ch) {
   return ch >= '0' && ch <= '9';
  }
  // invalid UTF32 code point
  public static bool IsInvalidCodePoint(this int code) {
   // Rejects 0, anything above 0x10FFFF, and the surrogate range 0xD800 to 0xDFFF.
   return code == 0 || code > 0x10FFFF ||
    code >= 0xD800 && code <= 0xDFFF;
  }
  public static bool IsAnyOf2(this char ch, char first, char second) {
   return first == ch || second == ch;
  }
  public static bool IsAnyOf3(this char ch, char first, char second, char third) {
   return ch == first || ch == second || ch == third;
  }
  public static bool IsAnyOf4(this char ch, char first, char second, char third, char fourth) {
   return ch == first || ch == second || ch == third || ch == fourth;
  }
 }
}
