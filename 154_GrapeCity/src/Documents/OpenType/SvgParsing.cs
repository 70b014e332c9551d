/*
 * Static helpers for reading and writing SVG attribute values. They classify and split on
 * whitespace and commas, parse numbers in the invariant culture, format numbers at minimal length,
 * extract "#id" and url() references, scale font-size keywords, match system languages, and pick a
 * font from a family list. The static constructor fills NonRenderingElements before any member is
 * used. ResolveFont searches the document's font collection first, then the system fonts unless
 * the document restricts lookup. It sorts the candidates with FontComparer by stretch, then style,
 * then weight. The one-letter and alternate-name members forward to the named helpers without
 * adding anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
 
namespace GrapeCity.Documents.OpenType {
 internal static class SvgParsing {
  static SvgParsing() {
   // The array is sized by the enum's name count and indexed by the enum value cast to int. Types
   // not listed below stay false.
   NonRenderingElements = new bool[Enum.GetNames(typeof(SvgElementType)).Length];
   NonRenderingElements[(int)SvgElementType.PresentationAttributeSet] = true;
   NonRenderingElements[(int)SvgElementType.Rect] = true;
   NonRenderingElements[(int)SvgElementType.Path] = true;
   NonRenderingElements[(int)SvgElementType.Circle] = true;
   NonRenderingElements[(int)SvgElementType.Svg] = true;
   NonRenderingElements[(int)SvgElementType.Use] = true;
   NonRenderingElements[(int)SvgElementType.Symbol] = true;
   NonRenderingElements[(int)SvgElementType.Marker] = true;
  }
 
  /// <summary>
  /// Accepts only space, comma, LF, CR and tab as codes. Form feed is not included, unlike
  /// whitespaceChars.
  /// </summary>
  // Other names of the helpers, as their callers use them.
  internal static bool a(int ch) => IsWhitespaceOrComma(ch);
  internal static bool b(int ch) => IsWhitespace(ch);
  internal static string j(float value) => FormatFloat(value);
  internal static string ToNiceString(float value) => FormatFloat(value);
  internal static string[] k(string value) => SplitOnWhitespace(value);
  internal static string[] SplitWhitespace(string value) => SplitOnWhitespace(value);
  internal static string[] SplitWords(string value) => SplitOnWhitespace(value);
  internal static string[] l(string value) => SplitOnComma(value);
  internal static bool o(string text, out float result) => TryParseFloat(text, out result);

  internal static bool IsWhitespaceOrComma(int ch) {
   switch (ch) {
   default:
    break;
   case 32:
   case 44:
   case 10:
   case 13:
   case 9:
    return true;
   }
   return false;
  }
 
  /// <summary>
  /// Same set as IsWhitespaceOrComma minus the comma. Form feed is not whitespace here, though
  /// SplitOnWhitespace splits on it.
  /// </summary>
  internal static bool IsWhitespace(int ch) {
   switch (ch) {
   case 32:
   case 10:
   case 13:
   case 9:
    return true;
   default:
    return false;
   }
  }
 
  /// <summary>
  /// Adds double quote (34) and apostrophe (39) to the whitespace set. TryGetUrlReference uses it
  /// to strip padding and quotes inside url(...).
  /// </summary>
  internal static bool IsWhitespaceOrQuote(int ch) {
   switch (ch) {
   default:
    break;
   case 32:
   case 34:
   case 39:
   case 10:
   case 13:
   case 9:
    return true;
   }
   return false;
  }
 
  /// <summary>
  /// High surrogates run from 0xD800 to 0xDBFF and low ones from 0xDC00 to 0xDFFF. The upper bounds
  /// are exclusive.
  /// </summary>
  internal static bool IsHighSurrogate(int ch) {
   return ch >= 0xD800 && ch < 0xDC00;
  }
 
  internal static bool IsLowSurrogate(int ch) {
   return ch >= 0xDC00 && ch < 0xE000;
  }
 
  internal static int CombineSurrogates(int high, int low) {
   // UTF-16 decoding folded into one constant: (high-0xD800)*0x400 + (low-0xDC00) + 0x10000. For
   // example, 0xD83D with 0xDE00 gives 0x1F600. The inputs must already be a high and a low
   // surrogate.
   return (high << 10) + low - ((0xD800 << 10) + 0xDC00 - 0x10000);
  }
 
  private static readonly Char[] whitespaceChars = new Char[] { ' ', '\t', '\n', '\r', '\f' };
 
  /// <summary>
  /// Splitting on both comma and space, with empty entries removed, turns "0, 0 100 100" and
  /// "0,0,100,100" into the same four parts. Tab and newline are not separators here.
  /// </summary>
  private static readonly Char[] commaChars = new Char[] { ',', ' ' };
 
  private static readonly Char[] semicolonChars = new Char[] { ';' };
 
  internal static readonly bool[] NonRenderingElements;

  internal const string InheritKeyword = "inherit";

  internal const string InitialKeyword = "initial";

  internal const string NoneKeyword = "none";

  /// <summary>
  /// Relative factor for WithinTolerance.
  /// </summary>
  private const float Tolerance = 2e-06f;
 
  // is d1 close to d2
  internal static bool NearlyEqualDouble(double value, double other) {
   // Infinite or NaN input throws instead of comparing.
   if (double.IsInfinity(value) || double.IsNaN(value))
    throw SvgException.NumberToStringDouble(value);

   double abs = Math.Abs(value);
   // Magnitudes below 1e-9 match only an exact zero.
   if (abs < 1e-9)
    return other == 0;
 
   // Keeps about six significant digits: 3.14159265 rounds at 6 places to 3.141593, 12345.678 at 2
   // places to 12345.68, and 1e7 or larger at 0 places. Only value is rounded, and other is
   // compared as given.
   double rounded = Math.Round(value, 
    Math.Max(0, 6 - (int)Math.Round(Math.Log10(abs))));
   return rounded == other;
  }
 
  // format as a SVG number to make it minimal length
  internal static string FormatDouble(double value) {
   if (double.IsInfinity(value) || double.IsNaN(value))
    throw SvgException.NumberToStringDouble(value);

   double abs = Math.Abs(value);
   // Tiny magnitudes print as "0", which also avoids Log10 of zero below.
   if (abs < 1e-9)
    return "0";
 
   // Same rounding as NearlyEqualDouble.
   value = Math.Round(value, 
    Math.Max(0, 6 - (int)Math.Round(Math.Log10(abs))));
   var text = value.ToString(CultureInfo.InvariantCulture);
   if (value >= 0) {
    if (text.StartsWith("0."))
     text = text.Substring(1);
   }
   else if (text.StartsWith("-0.")) {
    text = text.Remove(1, 1);
   }
   // Scans back from the end. Reaching '.' first means no exponent follows the point. On an
   // exponent marker, a '+' sign and one leading exponent zero are removed, so text "1E+05"
   // becomes "1E5" and "1.5E-07" becomes "1.5E-7".
   for (int i = text.Length - 1; i > 0; i--) {
    var ch = text[i];
    if (ch == '.')
     break;
    if (ch == 'E' || ch == 'e') {
     if (text[i + 1] == '+') {
      text = text.Remove(i + 1, text[i + 2] == '0' ? 2 : 1);
     }
     else if (text[i + 1] == '-') {
      if (text[i + 2] == '0') {
       text = text.Remove(i + 2, 1);
      }
     }
     else { // "e0"
      if (text[i + 1] == '0') {
       text = text.Remove(i + 1, 1);
      }
     }
     break;
    }
   }
   return text;
  }
 
  // is f1 close to f2
  internal static bool NearlyEqualFloat(float value, float other) {
   if (PixelOps.fn(value))
    throw SvgException.NumberToStringFloat(value);

   float abs = Math.Abs(value);
   if (abs < 1e-9f)
    return other == 0;
 
   double rounded = Math.Round(value, 
    Math.Max(0, 6 - (int)Math.Round(Math.Log10(abs))));
   // Rounds in double, then compares after narrowing back to float.
   return (float)rounded == other;
  }
 
  // format as a SVG number to make it minimal length
  internal static string FormatFloat(float value) {
   if (PixelOps.fn(value))
    throw SvgException.NumberToStringFloat(value);

   float abs = Math.Abs(value);
   if (abs < 1e-9f)
    return "0";
 
   // The float is widened and rounded in double, which hides float noise. For example, 0.1f widens
   // to 0.100000001490116, rounds at 7 places to 0.1, and is written as ".1".
   double rounded = Math.Round(value, 
    Math.Max(0, 6 - (int)Math.Round(Math.Log10(abs))));
   var text = rounded.ToString(CultureInfo.InvariantCulture);
   // The sign test uses the original float; the stripping below matches FormatDouble.
   if (value >= 0) {
    if (text.StartsWith("0."))
     text = text.Substring(1);
   }
   else if (text.StartsWith("-0.")) {
    text = text.Remove(1, 1);
   }
   for (int i = text.Length - 1; i > 0; i--) {
    var ch = text[i];
    if (ch == '.')
     break;
    if (ch == 'E' || ch == 'e') {
     if (text[i + 1] == '+') {
      text = text.Remove(i + 1, text[i + 2] == '0' ? 2 : 1);
     }
     else if (text[i + 1] == '-') {
      if (text[i + 2] == '0') {
       text = text.Remove(i + 2, 1);
      }
     }
     else { // "e0"
      if (text[i + 1] == '0') {
       text = text.Remove(i + 1, 1);
      }
     }
     break;
    }
   }
   return text;
  }
 
  internal static String[] SplitOnWhitespace(String value) {
   // With RemoveEmptyEntries, runs of separators and leading or trailing ones add no parts. A
   // string of only separators gives an empty array.
   return value.Split(whitespaceChars, StringSplitOptions.RemoveEmptyEntries);
  }
 
  internal static String[] SplitOnComma(String value) {
   return value.Split(commaChars, StringSplitOptions.RemoveEmptyEntries);
  }
 
  internal static String[] SplitOnSemicolon(String value) {
   return value.Split(semicolonChars, StringSplitOptions.RemoveEmptyEntries);
  }
 
  internal static bool WithinTolerance(float value, float first, float second) {
   // True when |value| is at most 2e-6 times the larger of |first| and |second|. For example,
   // first 1000 and second 10 allow up to 0.002. When both are zero, only a zero value passes.
   return Math.Max(Math.Abs(first), Math.Abs(second)) * Tolerance >= Math.Abs(value);
  }
 
  internal static bool TryParseFloat(String text, out float result) {
   // Whitespace, thousands separators and culture decimal marks are not allowed. "-2.5e3" parses,
   // but " 1.5" and "1,5" fail.
   const NumberStyles styles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
    NumberStyles.AllowExponent;
   return float.TryParse(text, styles, CultureInfo.InvariantCulture, out result);
  }
 
  internal static bool TryParseDouble(String text, out double result) {
   const NumberStyles styles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
    NumberStyles.AllowExponent;
   return double.TryParse(text, styles, CultureInfo.InvariantCulture, out result);
  }
 
  internal static bool TryParseInt(String text, out int result) {
   // Only a sign is allowed, so "1.0" and " 1" fail.
   const NumberStyles styles = NumberStyles.AllowLeadingSign;
   return int.TryParse(text, styles, CultureInfo.InvariantCulture, out result);
  }

  internal static bool TryGetIdReference(String value, out String id) {
   int length = value.Length;
   // Needs at least one char after '#': "#" alone fails and "#a" gives "a".
   if (length > 1 && value[0] == '#') {
    id = value.Substring(1, length - 1);
    return true;
   }
   id = null;
   return false;
  }

  internal static bool TryGetUrlReference(String value, out String url) {
   int length = value.Length;
   // Matches "url(" case-insensitively and a closing ')' as the last char. Quotes and whitespace
   // are trimmed from each end independently, so url( 'a.png" ) gives a.png. Both "url()" and
   // url("") give an empty string and return true.
   if (length >= "url()".Length && (value[0] == 'u' || value[0] == 'U')) {
    if (value[1] == 'r' || value[1] == 'R') {
     if (value[2] == 'l' || value[2] == 'L') {
      if (value[3] == '(' && value[length - 1] == ')') {
       int start = 4;
       int end = length - 1 - 1;
       while (start < end && IsWhitespaceOrQuote(value[start]))
        start++;
       while (end >= start && IsWhitespaceOrQuote(value[end]))
        end--;
       url = value.Substring(start, end - start + 1);
       return true;
      }
     }
    }
   }
   url = null;
   return false;
  }

  /// <summary>
  /// Keyword units scale size by fixed factors, e.g. Large turns 16 into 19.2. Any other unit
  /// returns size unchanged.
  /// </summary>
  internal static float ResolveFontSizeUnit(SvgLengthUnits units, float size) {
   switch (units) {
   default:
    break;
   case SvgLengthUnits.XXSmall:
    size *= 0.6f;
    break;
   case SvgLengthUnits.XSmall:
    size *= 0.75f;
    break;
   case SvgLengthUnits.Small:
    size *= 0.8888889f;
    break;
   case SvgLengthUnits.Large:
    size *= 1.2f;
    break;
   case SvgLengthUnits.XLarge:
    size *= 1.5f;
    break;
   case SvgLengthUnits.XXLarge:
    size *= 2;
    break;
   }
   return size;
  }

  /// <summary>
  /// The default value returns X and b returns Y. Any value other than the default, b or c returns
  /// Width. For c the result is sqrt((x²+y²)/2), e.g. 300 and 400 give sqrt(125000) ≈ 353.55.
  /// </summary>
  internal static float SelectViewportLength(ISvgElement element, SvgPaintType2 axis) {
   if (axis == default(SvgPaintType2))
    return element.X;
   if (axis == SvgPaintType2.b)
    return element.Y;
   if (axis == SvgPaintType2.c) {
    float x = element.X;
    float y = element.Y;
    return (float)Math.Sqrt((x * x + y * y) * 0.5f);
   }
   return element.Width;
  }

  // get a list of cultures to the CultureInfo.Name format
  internal static string[] GetLanguageTags(List<CultureInfo> cultures) {
   // A null or empty list falls back to the current culture. An empty name, as the invariant
   // culture has, becomes "en-US" here and in the loop.
   int count = cultures == null ? 0 : cultures.Count;
   if (count == 0) {
    var name = CultureInfo.CurrentCulture.Name;
    if (name.Length == 0)
     name = "en-US";
    return new string[] { name };
   }
   var tags = new string[count];
   for (int i = 0; i < count; i++) {
    var name = cultures[i].Name;
    if (name.Length == 0)
     name = "en-US";
    tags[i] = name;
   }
   return tags;
  }

  internal static bool MatchesSystemLanguage(ISvgElement context, SvgElement element) {
   var languages = element.SystemLanguage;
   // No language list means no condition, so the element matches. An empty list never matches.
   if (languages == null)
    return true;
   int languageCount = languages.Count;
   if (languageCount == 0)
    return false;
   // The tags to match against come from context.ClassNames. Null or empty language entries are
   // skipped.
   var tags = context.ClassNames;
   int tagCount = tags.Length;
   for (int i = 0; i < languageCount; i++) {
    var language = languages[i];
    int languageLength = language == null ? 0 : language.Length;
    if (languageLength > 0) {
     for (int j = 0; j < tagCount; j++) {
      var tag = tags[j];

      // req matching fallback, e.g. en will match en-US if en-US 
      // is supported
      if (tag.Length >= languageLength) {
       if (tag.StartsWith(language, StringComparison.OrdinalIgnoreCase))
        return true;
      }
      else { // optional sublanguage e.g. en will match en and en-US
       if (language.StartsWith(tag, StringComparison.OrdinalIgnoreCase))
        return true;
      }
     }
    }
   }
   return false;
  }
  
  internal static Font ResolveFont(SvgElement element) {
   var systemFonts = FontCollection.SystemFonts;
   var document = element.Document;
   // With no document or no family list, the document's default font is used if it has a
   // collection; otherwise the system default is used.
   if (document == null) {
    return systemFonts.DefaultFont;
   }
   var documentFonts = document.FontCollection;
   var families = element.p();
   if (families == null) {
    if (documentFonts != null) {
     return documentFonts.DefaultFont;
    }
    return systemFonts.DefaultFont;
   }
   var fonts = new List<Font>();
   bool found = false;
   if (documentFonts != null) {
    // A named family that finds nothing moves on to the next family. A generic family tries its
    // configured name list, or the default list, and then ends the scan whether or not it found a
    // font. Families after the first generic one are never tried in this pass.
    for (int i = 0; i < families.Count; i++) {
     var family = families[i];
     if (family.FamilyType == SvgFontFamilyType.FontName) {
      documentFonts.SelectByTypographicFamilyName(family.FontName, fonts);
      // SelectByTypographicFamilyName is given the shared list, and the search stops at the first
      // name that leaves candidates in it.
      if (fonts.Count > 0) {
       found = true;
       break;
      }
      continue;
     }
     else {
      List<string> names = null;
      switch (family.FamilyType) {
      default:
       break;
      case SvgFontFamilyType.Serif:
       {
        names = document.SerifFonts ?? GcSvgDocument.DefaultSerifFonts;
        break;
       }
      case SvgFontFamilyType.SansSerif:
       {
        names = document.SansSerifFonts ?? GcSvgDocument.DefaultSansSerifFonts;
        break;
       }
      case SvgFontFamilyType.Cursive:
       {
        names = document.CursiveFonts ?? GcSvgDocument.DefaultCursiveFonts;
        break;
       }
      case SvgFontFamilyType.Fantasy:
       {
        names = document.FantasyFonts ?? GcSvgDocument.DefaultFantasyFonts;
        break;
       }
      case SvgFontFamilyType.Monospace:
       {
        names = document.MonospaceFonts ?? GcSvgDocument.DefaultMonospaceFonts;
        break;
       }
      }
      for (int j = 0; j < names.Count; j++) {
       documentFonts.SelectByTypographicFamilyName(names[j], fonts);
       if (fonts.Count > 0) {
        found = true;
        break;
       }
      }
     }
     break;
    }
   }
   if (!found) {
    // System fonts are searched, in the same order as above, when the document has no collection
    // or RestrictedFontLookup is off.
    if (documentFonts == null || !document.RestrictedFontLookup) {
     // search font collections				
     for (int i = 0; i < families.Count; i++) {
      var family = families[i];
      if (family.FamilyType == SvgFontFamilyType.FontName) {
       systemFonts.SelectByTypographicFamilyName(family.FontName, fonts);
       if (fonts.Count > 0) {
        found = true;
        break;
       }
       continue;
      }
      else {
       List<string> names = null;
       switch (family.FamilyType) {
       default:
        break;
       case SvgFontFamilyType.Serif:
        {
         names = document.SerifFonts ?? GcSvgDocument.DefaultSerifFonts;
         break;
        }
       case SvgFontFamilyType.SansSerif:
        {
         names = document.SansSerifFonts ?? GcSvgDocument.DefaultSansSerifFonts;
         break;
        }
       case SvgFontFamilyType.Cursive:
        {
         names = document.CursiveFonts ?? GcSvgDocument.DefaultCursiveFonts;
         break;
        }
       case SvgFontFamilyType.Fantasy:
        {
         names = document.FantasyFonts ?? GcSvgDocument.DefaultFantasyFonts;
         break;
        }
       case SvgFontFamilyType.Monospace:
        {
         names = document.MonospaceFonts ?? GcSvgDocument.DefaultMonospaceFonts;
         break;
        }
       }
       for (int j = 0; j < names.Count; j++) {
        systemFonts.SelectByTypographicFamilyName(names[j], fonts);
        if (fonts.Count > 0) {
         found = true;
         break;
        }
       }
      }
      break;
     }
    }
   }
   if (!found) {
    if (documentFonts != null) {
     return documentFonts.DefaultFont;
    }
    return systemFonts.DefaultFont;
   }
   // Only the first candidate is used, after sorting when there is more than one.
   if (fonts.Count > 1) {
    // the best-fit matching
    fonts.Sort(new FontComparer(element.GetFontStretch(), element.GetFontWeight(), element.GetFontStyle()));
   }
   return fonts[0];
  }

  // a very approximate matching
  private sealed class FontComparer : IComparer<Font> {
   static FontComparer() {
    // Maps enum indices to the 1..9 scale compared with Font.WidthClass: index 0 maps to 5,
    // indices 1 to 4 map to 1 to 4, and 5 to 8 map to 6 to 9.
    _stretchValues = new int[Enum.GetNames(typeof(SvgFontStretch)).Length];
    _stretchValues[0] = 5;
    _stretchValues[1] = 1;
    _stretchValues[2] = 2;
    _stretchValues[3] = 3;
    _stretchValues[4] = 4;
    _stretchValues[5] = 6;
    _stretchValues[6] = 7;
    _stretchValues[7] = 8;
    _stretchValues[8] = 9;
   }

   internal FontComparer(SvgFontStretch stretch, SvgFontWeight weight, SvgFontStyle style) {
    _stretch = FontComparer._stretchValues[(int)stretch];
    // Enum value 1 becomes weight 700, any other value below 100 becomes 400, and larger values
    // are used as numeric weights.
    int weightValue = (int)weight;
    if (weightValue == 1)
     weightValue = 700;
    else
     if (weightValue < 100)
     weightValue = 400;
    _weight = weightValue;
    _italic = style == SvgFontStyle.Italic;
    _oblique = style == SvgFontStyle.Oblique;
   }
 
   /// <summary>
   /// A negative result sorts first ahead of second, and lower scores are better in every stage.
   /// Stretch is decided first; if it ties, style decides; if that ties, weight decides.
   /// </summary>
   public int Compare(Font first, Font second) {
  #region stretch

    var target = _stretch; // lower = narrower
    var firstValue = first.WidthClass;
    var secondValue = second.WidthClass;
    int firstScore, secondScore;
    // The two values differ, so at most one can be an exact match, which wins at once. Otherwise
    // distance counts, with a penalty of 10 for the wrong side. For target 5 with widths 4 and 7,
    // the scores are 1 and 12; for target 3 with widths 2 and 4, they are 1 and 11.
    if (firstValue != secondValue) {
     firstScore = Math.Abs(firstValue - target);
     if (firstScore == 0)
      return -1;
     secondScore = Math.Abs(secondValue - target);
     if (secondScore == 0)
      return 1;
     if (target < 6) {
      // less than 100% need the smaller values first
      if (target < firstValue)
       firstScore += 10;
      if (target < secondValue)
       secondScore += 10;
     }
     else {
      // greater than 100% need the larger values first
      if (firstValue < target)
       firstScore += 10;
      if (secondValue < target)
       secondScore += 10;
     }
     if (firstScore != secondScore)
      return firstScore - secondScore;
    }
  #endregion
 
  #region style

    // Scores are 0 for the wanted style, 1 for the other slanted style and 2 for upright; when
    // upright is wanted, upright scores 0, oblique 1 and italic 2. Oblique is tested first, so a
    // font flagged both ways counts as oblique.
    if (_italic) {
     firstScore = first.FontOblique ? 1 : first.FontItalic ? 0 : 2;
     secondScore = second.FontOblique ? 1 : second.FontItalic ? 0 : 2;
    }
    else if (_oblique) {
     firstScore = first.FontItalic ? 1 : first.FontOblique ? 0 : 2;
     secondScore = second.FontItalic ? 1 : second.FontOblique ? 0 : 2;
    }
    else {
     firstScore = first.FontOblique ? 1 : first.FontItalic ? 2 : 0;
     secondScore = second.FontOblique ? 1 : second.FontItalic ? 2 : 0;
    }
    if (firstScore != secondScore)
     return firstScore - secondScore;
  #endregion
 
  #region weight - must be last
    target = _weight; // 100 to 900
    firstValue = first.WeightClass;
    secondValue = second.WeightClass;
    // Weight returns whenever the weights differ, so it must be the final stage. For target 400,
    // weights 300 and 600 score 100 and 1200. For target 700, weights 600 and 900 score 1100 and
    // 200. At 400 or 500, both of those weights score 0. Targets from 401 to 499 use plain
    // distance.
    if (firstValue != secondValue) {
     // exact match
     firstScore = Math.Abs(firstValue - target);
     if (firstScore == 0)
      return -1;
     // exact match
     secondScore = Math.Abs(secondValue - target);
     if (secondScore == 0)
      return 1;
     if (target < 400) {
      // less than normal, prefer lower values first
      if (target < firstValue)
       firstScore += 1000;
      if (target < secondValue)
       secondScore += 1000;
     }
     else if (target > 500) {
      // more than normal, prefer higher values first
      if (firstValue < target)
       firstScore += 1000;
      if (secondValue < target)
       secondScore += 1000;
     }
     else if (target == 400 || target == 500) {
      if (firstValue == 500 || firstValue == 400) {
       firstScore = 0;
      }
      else if (target < firstValue) {
       firstScore += 1000;
      }
      if (secondValue == 500 || secondValue == 400) {
       secondScore = 0;
      }
      else if (target < secondValue) {
       secondScore += 1000;
      }
     }
     return firstScore - secondScore;
    }
  #endregion
 
   // Equal on stretch, style and weight.
   return 0;
   }
 
   private readonly int _stretch;
   private readonly int _weight; // 100 to 900
   private readonly bool _italic;
   private readonly bool _oblique;
 
   private static readonly int[] _stretchValues;
  }
 }
}
