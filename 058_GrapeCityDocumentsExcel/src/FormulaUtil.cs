/*
 * Static helpers for a worksheet engine: unit conversion for column widths, fonts, points, pixels,
 * EMUs and angles; apostrophe quoting; validation of defined names; password hashing and
 * verification; and several date and rounding worksheet functions. Every pixel conversion goes
 * through GetDpi, which caches one resolved resolution per thread. InsertQuotes and RemoveQuotes
 * both depend on FindQuotedSpans returning spans last-found first. IsValidName defers to
 * IsCellReference, so anything that parses as an A1 or R1C1 reference is never a valid name.
 * VerifyHash chooses between the short legacy checksum and the salted, iterated digest, depending
 * on which stored value is present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stateless conversion and parsing helpers. The only mutable state is the per-thread DPI
    /// cache.
    /// </summary>
    static class FormulaUtil
    {
        /// <summary>
        /// Holds the DPI per thread, because ThreadStatic gives each thread its own copy. It starts
        /// as null on every thread, so each thread calls ResolveDpi once on its first GetDpi call.
        /// </summary>
        [ThreadStatic] private static double? cachedDpi;

        public const double ThousandthsScale = 1000.0;

        private static readonly double PointsPerInch = 72.0;

        /// <summary>
        /// Character widths keyed by font name, matched case-insensitively. MeasureFontWidth
        /// multiplies an entry by the font size divided by 1000 to get a width in pixels, or in
        /// points for PDF.
        /// </summary>
        private static readonly Dictionary<string, double> fontWidths = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Arial Unicode MS", 741.0 },
            { "Adobe Devanagari", 719.0 },
            { "Agency FB", 577.0 },
            { "Algerian", 800.0 },
            { "Arial", 741.0 },
            { "Arial Black", 889.0 },
            { "Arial Narrow", 608.0 },
            { "Arial Rounded MT Bold", 792.0 },
            { "Baskerville Old Face", 655.0 },
            { "Bauhaus 93", 758.0 },
            { "Bell MT", 667.0 },
            { "Berlin Sans FB", 796.0 },
            { "Berlin Sans FB Demi", 796.0 },
            { "Bernard MT Condensed", 653.0 },
            { "Blackadder ITC", 526.0 },
            { "Bodoni MT", 653.0 },
            { "Bodoni MT Black", 874.0 },
            { "Bodoni MT Condensed", 450.0 },
            { "Bodoni MT Poster Compressed", 376.0 },
            { "Book Antiqua", 667.0 },
            { "Bookman Old Style", 827.0 },
            { "Bookshelf Symbol 7", 984.0 },
            { "Bradley Hand ITC", 859.0 },
            { "Britannic Bold", 816.0 },
            { "Broadway", 862.0 },
            { "Brush Script MT", 680.0 },
            { "Buxton Sketch", 719.0 },
            { "Calibri", 676.0 },
            { "Calibri Light", 676.0 },
            { "Californian FB", 708.0 },
            { "Calisto MT", 680.0 },
            { "Cambria", 738.0 },
            { "Cambria Math", 738.0 },
            { "Candara", 736.0 },
            { "Castellar", 959.0 },
            { "Centaur", 653.0 },
            { "Century", 741.0 },
            { "Century Gothic", 739.0 },
            { "Century Schoolbook", 741.0 },
            { "Chiller", 627.0 },
            { "Colonna MT", 667.0 },
            { "Comic Sans MS", 814.0 },
            { "Consolas", 733.0 },
            { "Constantia", 729.0 },
            { "Cooper Black", 800.0 },
            { "Copperplate Gothic Bold", 951.0 },
            { "Copperplate Gothic Light", 960.0 },
            { "Corbel", 699.0 },
            { "Courier New", 800.0 },
            { "Curlz MT", 716.0 },
            { "Ebrima", 719.0 },
            { "Edwardian Script ITC", 637.0 },
            { "Elephant", 1011.0 },
            { "Engravers MT", 861.0 },
            { "Eras Bold ITC", 719.0 },
            { "Eras Demi ITC", 719.0 },
            { "Eras Light ITC", 719.0 },
            { "Eras Medium ITC", 719.0 },
            { "Euphemia", 719.0 },
            { "Felix Titling", 776.0 },
            { "Footlight MT Light", 736.0 },
            { "Forte", 708.0 },
            { "Franklin Gothic Book", 782.0 },
            { "Franklin Gothic Demi", 782.0 },
            { "Franklin Gothic Demi Cond", 782.0 },
            { "Franklin Gothic Heavy", 782.0 },
            { "Franklin Gothic Medium", 782.0 },
            { "Franklin Gothic Medium Cond", 782.0 },
            { "Freestyle Script", 456.0 },
            { "French Script MT", 487.0 },
            { "Gabriola", 534.0 },
            { "Gadugi", 719.0 },
            { "Garamond", 625.0 },
            { "Georgia", 818.0 },
            { "Gigi", 684.0 },
            { "Gill Sans MT", 667.0 },
            { "Gill Sans MT Condensed", 487.0 },
            { "Gill Sans MT Ext Condensed Bold", 458.0 },
            { "Gill Sans Ultra Bold", 1138.0 },
            { "Gill Sans Ultra Bold Condensed", 1138.0 },
            { "Gloucester MT Extra Condensed", 514.0 },
            { "Goudy Old Style", 667.0 },
            { "Goudy Stout", 1100.0 },
            { "Haettenschweiler", 588.0 },
            { "Harlow Solid Italic", 622.0 },
            { "Harrington", 741.0 },
            { "High Tower Text", 641.0 },
            { "Impact", 722.0 },
            { "Imprint MT Shadow", 680.0 },
            { "Informal Roman", 706.0 },
            { "Javanese Text", 786.0 },
            { "Jokerman", 952.0 },
            { "Juice ITC", 499.0 },
            { "Kristen ITC", 800.0 },
            { "Kunstler Script", 469.0 },
            { "Leelawadee UI", 719.0 },
            { "Leelawadee UI Semilight", 732.0 },
            { "Lucida Bright", 811.0 },
            { "Lucida Calligraphy", 885.0 },
            { "Lucida Console", 803.0 },
            { "Lucida Fax", 843.0 },
            { "Lucida Handwriting", 900.0 },
            { "Lucida Sans", 843.0 },
            { "Lucida Sans Typewriter", 803.0 },
            { "Lucida Sans Unicode", 843.0 },
            { "Magneto", 1029.0 },
            { "Maiandra GD", 785.0 },
            { "Malgun Gothic", 734.0 },
            { "Malgun Gothic Semilight", 745.0 },
            { "Marlett", 1333.0 },
            { "Matura MT Script Capitals", 875.0 },
            { "Meiryo", 828.0 },
            { "Meiryo UI", 828.0 },
            { "Microsoft Himalaya", 447.0 },
            { "Microsoft JhengHei", 773.0 },
            { "Microsoft JhengHei Light", 767.0 },
            { "Microsoft JhengHei UI", 773.0 },
            { "Microsoft JhengHei UI Light", 767.0 },
            { "Microsoft New Tai Lue", 719.0 },
            { "Microsoft PhagsPa", 719.0 },
            { "Microsoft Sans Serif", 741.0 },
            { "Microsoft Tai Le", 719.0 },
            { "Microsoft YaHei", 782.0 },
            { "Microsoft YaHei Light", 764.0 },
            { "Microsoft YaHei UI", 782.0 },
            { "Microsoft YaHei UI Light", 764.0 },
            { "Microsoft Yi Baiti", 683.0 },
            { "MingLiU-ExtB", 667.0 },
            { "MingLiU_HKSCS-ExtB", 667.0 },
            { "Mistral", 599.0 },
            { "Modern No. 20", 605.0 },
            { "Mongolian Baiti", 667.0 },
            { "Monotype Corsiva", 586.0 },
            { "MS Gothic", 667.0 },
            { "MS Outlook", 667.0 },
            { "MS PGothic", 667.0 },
            { "MS Reference Sans Serif", 847.0 },
            { "MS Reference Specialty", 1598.0 },
            { "MS UI Gothic", 667.0 },
            { "MS Sans Serif", 719.0 },
            { "MT Extra", 1360.0 },
            { "MV Boli", 936.0 },
            { "Myanmar Text", 719.0 },
            { "Niagara Engraved", 400.0 },
            { "Niagara Solid", 400.0 },
            { "Nirmala UI", 719.0 },
            { "Nirmala UI Semilight", 732.0 },
            { "NSimSun", 667.0 },
            { "OCR A Extended", 805.0 },
            { "Old English Text MT", 680.0 },
            { "Onyx", 375.0 },
            { "Palace Script MT", 417.0 },
            { "Palatino Linotype", 667.0 },
            { "Papyrus", 765.0 },
            { "Parchment", 280.0 },
            { "Perpetua", 611.0 },
            { "Perpetua Titling MT", 889.0 },
            { "Playbill", 476.0 },
            { "PMingLiU-ExtB", 626.0 },
            { "Poor Richard", 732.0 },
            { "Pristina", 634.0 },
            { "Rage Italic", 691.0 },
            { "Ravie", 1266.0 },
            { "Rockwell", 722.0 },
            { "Rockwell Condensed", 487.0 },
            { "Rockwell Extra Bold", 917.0 },
            { "Script MT Bold", 704.0 },
            { "Segoe Marker", 719.0 },
            { "Segoe MDL2 Assets", 860.0 },
            { "Segoe Print", 974.0 },
            { "Segoe Script", 974.0 },
            { "Segoe UI", 719.0 },
            { "Segoe UI Black", 827.0 },
            { "Segoe UI Emoji", 719.0 },
            { "Segoe UI Historic", 719.0 },
            { "Segoe UI Light", 708.0 },
            { "Segoe UI Semibold", 768.0 },
            { "Segoe UI Semilight", 732.0 },
            { "Segoe UI Symbol", 719.0 },
            { "Showcard Gothic", 786.0 },
            { "SimSun", 667.0 },
            { "SimSun-ExtB", 667.0 },
            { "Sitka Banner", 676.0 },
            { "Sitka Display", 706.0 },
            { "Sitka Heading", 744.0 },
            { "Sitka Small", 921.0 },
            { "Sitka Subheading", 788.0 },
            { "Sitka Text", 848.0 },
            { "SketchFlow Print", 719.0 },
            { "Snap ITC", 1156.0 },
            { "Stencil", 767.0 },
            { "Sylfaen", 667.0 },
            { "Symbol", 667.0 },
            { "Tahoma", 729.0 },
            { "Tempus Sans ITC", 885.0 },
            { "Times New Roman", 667.0 },
            { "Trebuchet MS", 699.0 },
            { "Tw Cen MT", 736.0 },
            { "Tw Cen MT Condensed", 487.0 },
            { "Tw Cen MT Condensed Extra Bold", 653.0 },
            { "Verdana", 847.0 },
            { "Viner Hand ITC", 905.0 },
            { "Vivaldi", 569.0 },
            { "Vladimir Script", 618.0 },
            { "Webdings", 1333.0 },
            { "Wide Latin", 1650.0 },
            { "Wingdings", 1792.0 },
            { "Wingdings 2", 1510.0 },
            { "Wingdings 3", 739.0 },
            { "Yu Gothic", 741.0 },
            { "Yu Gothic Light", 715.0 },
            { "Yu Gothic Medium", 740.0 },
            { "Yu Gothic UI", 719.0 },
            { "Yu Gothic UI Light", 708.0 },
            { "Yu Gothic UI Semibold", 768.0 },
            { "Yu Gothic UI Semilight", 732.0 },
            { "ZWAdobeF", 719.0 },
            { "ＭＳ ゴシック", 667.0 },
            { "ＭＳ Ｐゴシック", 667.0 },
            { "ＭＳ 明朝", 667.0 },
            { "游ゴシック", 741.0 },
            { "黑体", 667.0 },
            { "宋体", 667.0 },
            { "微软雅黑", 782.0 },
            { "맑은 고딕", 734.0 },
            { "돋움", 777.0 }
        };

        /// <summary>
        /// Overrides that are consulted only when the font size is exactly 11. Any other size, or a
        /// font not listed here, falls through to fontWidths.
        /// </summary>
        private static readonly Dictionary<string, double> size11FontWidths = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "MS Gothic", 727.0 },
            { "MS PGothic", 727.0 },
            { "ＭＳ ゴシック", 727.0 },
            { "ＭＳ Ｐゴシック", 727.0 },
            { "SimSun", 727.0 },
            { "宋体", 727.0 }
        };

        public static double MeasureFontWidth(string fontName, double fontSize, ExportFormat format)
        {
            // A width of zero means "not found yet". TryGetValue writes 0 when it misses, so the
            // size-11 miss and the no-lookup case both reach the general table.
            double width = 0.0;
            if (fontSize == 11.0)
            {
                size11FontWidths.TryGetValue(fontName, out width);
            }
            // Unknown fonts use the Calibri entry. Dictionary lookups throw ArgumentNullException
            // if fontName is null.
            if (width == 0.0 && !fontWidths.TryGetValue(fontName, out width))
            {
                fontWidths.TryGetValue("Calibri", out width);
            }
            if (format == ExportFormat.Pdf)
            {
                // For PDF output the width is rescaled by 72/96. For example, Calibri's 676
                // becomes 507.
                width = width / 96.0 * 72.0;
            }
            // Math.Round rounds halves to even. Calibri at size 11 gives 11/1000*676 = 7.436,
            // which rounds to 7. For PDF it gives 11/1000*507 = 5.577, which rounds to 6.
            return Math.Round(fontSize / 1000.0 * width);
        }

        public static double GetDefaultHeight(string fontName, double fontSize)
        {
            // Returns the constant 20 whatever font or size is passed.
            return 20.0;
        }

        /// <summary>
        /// Converts a column width in character units to pixels. The width is first truncated to
        /// whole 1/256ths, then multiplied by the max digit width and rounded half up.
        /// </summary>
        public static double RoundToPixels(double width, double maxDigitWidth, bool withPadding)
        {
            if (withPadding)
            {
                // The padding is twice the quarter digit width, rounded up. Together with the
                // extra pixel, the total is then rounded up to a multiple of 8. For width 8.43 and
                // digit width 7: floor(2158.08)/256*7 = 59.008, which rounds to 59; the padding is
                // ceil(1.75)*2 = 4; 59+4+1 = 64, which stays 64 after rounding up to a multiple of
                // 8.
                double padding = Math.Ceiling(maxDigitWidth / 4.0) * 2.0;
                double pixels = Math.Floor(Math.Floor(width * 256.0) / 256.0 * maxDigitWidth + 0.5) + padding + 1.0;
                return Math.Ceiling(pixels / 8.0) * 8.0;
            }
            // Without padding the same inputs give 59 pixels.
            return Math.Floor(Math.Floor(width * 256.0) / 256.0 * maxDigitWidth + 0.5);
        }

        /// <summary>
        /// Inverse of RoundToPixels. It returns a width in character units quantized to 1/256ths.
        /// </summary>
        public static double ToColumnWidth(double pixels, double maxDigitWidth, bool round)
        {
            // Zero and negative pixel counts both return 0, because any value below Epsilon passes
            // this test.
            if (pixels - 0.0 < double.Epsilon)
            {
                return 0.0;
            }
            if (round)
            {
                // Rounding mode. For 64 pixels and digit width 7: 64/7*256 = 2340.57, plus 0.5
                // gives 2341 after flooring, and 2341/256 = 9.14453.
                return Math.Floor(pixels / maxDigitWidth * 256.0 + 0.5) / 256.0;
            }
            // Truncating mode. It drops fractional pixels first, then truncates the 256ths:
            // 64/7*256 floors to 2340, so the result is 9.140625.
            return Math.Floor(Math.Floor(pixels) / maxDigitWidth * 256.0) / 256.0;
        }

        public static double PixelsToPoints(double value)
        {
            // Multiplies by GetDpi()/72, so at the resolved 96 DPI an input of 72 yields 96.
            return value * GetDpi() / PointsPerInch;
        }

        public static double PointsToPixels(double value, int digits = -1)
        {
            // Divides by GetDpi()/72. A negative digits argument skips rounding entirely.
            double result = value * PointsPerInch / GetDpi();
            if (digits >= 0)
            {
                result = Math.Round(result, digits);
            }
            return result;
        }

        public static long PointsToEmu(double points)
        {
            // Multiplies by 12,700 units per point. Convert.ToInt64 rounds halves to even and
            // throws OverflowException for values out of the long range.
            return Convert.ToInt64(12700.0 * points);
        }

        public static double DegreesToOoxml(double degrees)
        {
            // Angles are stored as 60,000 units per degree, so 90 degrees becomes 5,400,000.
            return degrees * 60000.0;
        }

        public static double OoxmlToDegrees(double value)
        {
            return value / 60000.0;
        }

        public static double EmuToPoints(long emu)
        {
            // 914,400 units per inch divided by 72 points per inch gives the same 12,700 units per
            // point used by PointsToEmu.
            return emu * 72.0 / 914400.0;
        }

        public static double InchesToPoints(double inches)
        {
            return inches * 72.0;
        }

        public static double PointsToInches(double points)
        {
            return points / 72.0;
        }

        public static double ConvertToPixels(double value, string unit)
        {
            // Unit names are matched exactly and case-sensitively. Any other unit, including null,
            // yields 0.
            switch (unit)
            {
                case "pt":
                    return PixelsToPoints(value);
                case "in":
                    return InchesToPixels(value);
                default:
                    return 0.0;
            }
        }

        public static double InchesToPixels(double inches)
        {
            return inches * GetDpi();
        }

        /// <summary>
        /// Every pixel conversion in this class reads the resolution through here, so a change to
        /// ResolveDpi affects all of them.
        /// </summary>
        public static double GetDpi()
        {
            if (cachedDpi != null)
            {
                return cachedDpi.Value;
            }
            cachedDpi = ResolveDpi();
            return cachedDpi.Value;
        }

        private static double ResolveDpi()
        {
            // Returns a fixed 96 DPI.
            return 96.0;
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * System.Math.PI / 180.0;
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / System.Math.PI;
        }

        /// <summary>
        /// Parses a number that may carry a two-character unit suffix, for example "12pt" gives 12.
        /// Parsing uses the current culture.
        /// </summary>
        public static double ParseNumberWithSuffix(string text)
        {
            if (!double.TryParse(text, out var result))
            {
                if (text.Length > 2)
                {
                    // Drops exactly the last two characters. If what remains still does not parse,
                    // double.Parse throws FormatException.
                    result = double.Parse(text.Remove(text.Length - 2));
                }
                else
                {
                    // Unparsable text of two characters or fewer gives 0 instead of throwing.
                    result = 0.0;
                }
            }
            return result;
        }

        /// <summary>
        /// Doubles the apostrophe at each end of every span found by FindQuotedSpans. For example,
        /// "'a'" becomes "''a''".
        /// </summary>
        public static string InsertQuotes(string text)
        {
            // Enumerating a Stack yields items in pop order, so later spans are edited first. That
            // keeps the indexes of earlier spans valid while characters are inserted.
            foreach (IntPair item in FindQuotedSpans(text))
            {
                if (item.First != -1 && item.Second != -1)
                {
                    // The closing position is handled before the opening one, so inserting at
                    // First does not shift Second.
                    text = text.Insert(item.Second, "'");
                    text = text.Insert(item.First, "'");
                }
            }
            return text;
        }

        /// <summary>
        /// Undoes InsertQuotes-style doubling by deleting one apostrophe at each span end. For
        /// example, "'a'" becomes "a". The same later-first and closing-first order keeps the
        /// indexes valid.
        /// </summary>
        public static string RemoveQuotes(string text)
        {
            foreach (IntPair item in FindQuotedSpans(text))
            {
                if (item.First != -1 && item.Second != -1)
                {
                    text = text.Remove(item.Second, 1);
                    text = text.Remove(item.First, 1);
                }
            }
            return text;
        }

        /// <summary>
        /// Pairs apostrophes into spans. The first apostrophe opens a span. An apostrophe directly
        /// after the opener raises an escape count, later apostrophes lower that count, and the
        /// next apostrophe once the count is zero closes the span. An opener left unmatched at the
        /// end is never pushed.
        /// </summary>
        private static Stack<IntPair> FindQuotedSpans(string text)
        {
            char[] chars = text.ToCharArray();
            Stack<IntPair> stack = new Stack<IntPair>();
            int start = -1;
            int escapes = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] != '\'')
                {
                    continue;
                }
                if (start < 0)
                {
                    start = i;
                }
                else if (start + 1 == i)
                {
                    escapes++;
                }
                else if (escapes == 0)
                {
                    // For "'a'" this pushes (0,2) and resets the scanner, so a following
                    // apostrophe starts a new span.
                    IntPair item = new IntPair(start, i);
                    stack.Push(item);
                    start = -1;
                }
                else
                {
                    escapes--;
                }
            }
            return stack;
        }

        public static bool IsLetFunction(string name)
        {
            return string.Equals(name, "LET", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsLambdaFunction(string name)
        {
            return string.Equals(name, "LAMBDA", StringComparison.OrdinalIgnoreCase);
        }

        public static bool CompareNames(string text, string value, InvariantFormats formats)
        {
            return formats.h.IndexOf(text, value, CompareOptions.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Adds values from source to target.
        /// </summary>
        public static void PushAll<T>(Stack<T> target, Stack<T> source)
        {
            // ToArray lists the source top-first, so pushing in that order reverses the items. For
            // example, a source built by pushing 1, 2, 3 pushes 3, 2, 1 onto the target, leaving 1
            // on top. The source stack itself is not popped.
            foreach (T item in source.ToArray())
            {
                target.Push(item);
            }
        }

        public static string UnescapeXml(string text)
        {
            // Null, empty and ampersand-free text is returned unchanged, skipping the five Replace
            // passes.
            if (string.IsNullOrEmpty(text) || !text.Contains("&"))
            {
                return text;
            }
            // "&amp;" is replaced last, so an escaped entity such as "&amp;lt;" becomes "&lt;" and
            // not "<".
            return text.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<")
                .Replace("&amp;", "&");
        }

        /// <summary>
        /// Accepts strings, bools, ints and longs. For numbers only the value 1 counts as true. Any
        /// other type, including null and doubles, is false.
        /// </summary>
        public static bool ToBoolean(object value)
        {
            if (value is string text)
            {
                return ParseBoolean(text);
            }
            if (value is bool result)
            {
                return result;
            }
            if (value is int intValue)
            {
                return intValue == 1;
            }
            if (value is long longValue)
            {
                return longValue == 1;
            }
            return false;
        }

        /// <summary>
        /// bool.TryParse accepts "true" and "false" case-insensitively. Integer text is true only
        /// when it equals 1, so "2" is false. Null and other text are false.
        /// </summary>
        public static bool ParseBoolean(string text)
        {
            if (bool.TryParse(text, out var result))
            {
                return result;
            }
            if (int.TryParse(text, out var number))
            {
                return number == 1;
            }
            return false;
        }
    }

    /// <summary>
    /// Decides whether text can serve as a defined name, and whether text should be treated as a
    /// reference rather than a name.
    /// </summary>
    static class NameValidator
    {
        /// <summary>
        /// A character class that rejects names whose first character falls in it. IsValidName
        /// applies it to the first character only.
        /// </summary>
        private static string InvalidFirstCharPattern = "[\\u00A2\\u00A3\\u00A5\\u00A6\\u00A9\\u00AB\\u00AC\\u00AE\\u09E6-\\u09EF\\u09F2-\\u0A03\\u0AE2-\\u0AF1\\u0BE6-\\u0BFA\\u0E3F\\u17B4-\\u17D6\\u17D8-\\u17DB\\u17DD-\\u181F\\u1878-\\u187F\\u18A9\\u18AB-\\u18FF\\u191D-\\u194F\\u196E\\u196F\\u1975-\\u197F\\u19AA-\\u19C0\\u19C8-\\u19FF\\u2000-\\u200F\\u2011\\u2012\\u2017\\u201A\\u201B\\u201E\\u201F\\u2022-\\u2024\\u2028-\\u202F\\u2031\\u2034\\u2036-\\u203A\\u203C-\\u2070\\u2072\\u2073\\u2075-\\u207E\\u2080\\u2085-\\u208F\\u2095-\\u20CF\\u2100\\u2101\\u2104\\u2106\\u2108\\u2114\\u2117\\u2118\\u211E-\\u2120\\u2123\\u2125\\u2127\\u2129\\u212E\\u213A\\u213B\\u2140-\\u2144\\u214A-\\u214D\\u214F-\\u2152\\u2155-\\u215A\\u215F\\u2189-\\u218F\\u219A-\\u21D1\\u21D3\\u21D5-\\u21FF\\u2201\\u2204-\\u2206\\u2209\\u220A\\u220C-\\u220E\\u2210\\u2212-\\u2214\\u2216-\\u2219\\u221B\\u221C\\u2221\\u2222\\u2224\\u2226\\u222D\\u222F-\\u2233\\u2238-\\u223B\\u223E-\\u2247\\u2249-\\u224B\\u224D-\\u2251\\u2253-\\u225F\\u2262\\u2263\\u2268\\u2269\\u226C\\u226D\\u2270-\\u2281\\u2284\\u2285\\u2288-\\u2294\\u2296-\\u2298\\u229A-\\u22A4\\u22A6-\\u22BE\\u22C0-\\u2311\\u2313-\\u245F\\u24B6-\\u24CF\\u24EA-\\u24FF\\u254C-\\u254F\\u2575-\\u2580\\u2590\\u2591\\u2596-\\u259F\\u25A2\\u25AA-\\u25B1\\u25B4\\u25B5\\u25B8-\\u25BB\\u25BE\\u25BF\\u25C2-\\u25C5\\u25C9\\u25CA\\u25CC\\u25CD\\u25D2-\\u25E1\\u25E6-\\u25EE\\u25F0-\\u2604\\u2607\\u2608\\u260A-\\u260D\\u2610-\\u261B\\u261D\\u261F-\\u263F\\u2641\\u2643-\\u265F\\u2662\\u2666\\u266B\\u266E\\u2670-\\u2BFF\\u3004\\u3018-\\u301C\\u3020\\u302A-\\u3030\\u3036\\u3037\\u303F\\u321D-\\u321F\\u322A-\\u3230\\u3233-\\u3238\\u323A-\\u325F\\u327C-\\u327E\\u3280-\\u32A2\\u32A9-\\u3302\\u3304-\\u330C\\u330E-\\u3313\\u3315-\\u3317\\u3319-\\u3321\\u3324\\u3325\\u3328-\\u332A\\u332C-\\u3335\\u3337-\\u333A\\u333C-\\u3348\\u334B\\u334C\\u334E-\\u3350\\u3352-\\u3356\\u3358-\\u337A\\u337F\\u3385-\\u3387\\u33CB\\u33CC\\u33D4\\u33D7\\u33D9\\u33DA\\u33DE-\\u33FF\\uD80B-\\uD83F\\uFDFC-\\uFE2F\\uFE32\\uFE45-\\uFE48]";

        /// <summary>
        /// Characters allowed nowhere in a name. IsValidName checks these together with
        /// OperatorChars.
        /// </summary>
        private static HashSet<char> InvalidNameChars = new HashSet<char>
        {
            ' ', '\'', '[', ']', '?', '\\', '%', '"', '(', ')', '|', '{', '}', '#', '@', '!', '$', '^', '（', '）', '.', ';', ',', '`', '+', '~', '！', '、', '｝', '｛', '【', '】', '-', '；', '：', '‘', '“', '”', '’', '，', '。', '='
        };

        private static HashSet<char> OperatorChars = new HashSet<char>
        {
            ':', ',', '+', '-', '*', '/', '^', '%', '&', '=', '<', '>'
        };

        /// <summary>
        /// Characters that HasNoReservedChars treats as disqualifying inside a bracketed prefix.
        /// </summary>
        private static HashSet<char> ReservedChars = new HashSet<char>
        {
            '\'', '[', ']', '?', '%', ' '
        };

        /// <summary>
        /// Anchored only at the start, so any text that begins with a digit run, optionally after
        /// R, C or RC, matches. For example, "R2D2" and "12x" both match.
        /// </summary>
        private static string R1C1Pattern = "^(R|C|RC)?(0*[1-9]\\d*)";

        /// <summary>
        /// One to three letters followed by a row number of at most seven significant digits, with
        /// leading zeros allowed. The whole string must match.
        /// </summary>
        private static string A1Pattern = "^[A-z]{1,3}0*[1-9]\\d{0,6}$";

        /// <summary>
        /// Checks identifier characters. ASCII characters must be letters, digits, '_' or '.',
        /// while any character above '~' passes. For example, "_a.1" passes and "a b" fails.
        /// </summary>
        public static bool IsPlainIdentifier(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return false;
            }

            string text = s;
            for (int index = 0; index < text.Length; ++index)
            {
                char ch = text[index];
                if (ch <= '~')
                {
                    if (ch < '0' || ch > '9')
                    {
                        if (ch < 'A' || ch > 'Z')
                        {
                            if (ch < 'a' || ch > 'z')
                            {
                                if (ch != '_' && ch != '.')
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return s[0] > '\t';
        }

        /// <summary>
        /// Classifies text as a reference when it starts with a digit, or has a '[' after position
        /// 0, or has a leading bracket group holding reserved or operator characters. Otherwise it
        /// is a reference whenever it is not a valid name.
        /// </summary>
        public static bool LooksLikeReference(string s)
        {
            if (s == null || s.Length == 0)
            {
                return false;
            }
            if (char.IsDigit(s[0]))
            {
                return true;
            }
            int openIndex = s.LastIndexOf('[');
            if (openIndex > 0)
            {
                return true;
            }
            if (openIndex == 0)
            {
                int closeIndex = s.LastIndexOf(']');
                // The bracket contents run to the last ']' if it comes after position 0, or
                // otherwise to the end. For example, "[a+b]" is a reference because '+' is an
                // operator character.
                if (!HasNoReservedChars(closeIndex > 0 ? s.Substring(1, closeIndex - 1) : s.Substring(1)))
                {
                    return true;
                }
            }
            // A leading bracket group with ordinary contents still falls through to here.
            // "[Book1]Sheet" therefore counts as a reference, because '[' is an invalid name
            // character.
            return !IsValidName(s);
        }

        internal static bool IsValidName(string name)
        {
            // Empty text is reported as valid. Callers that need a non-empty name must check this
            // themselves.
            if (name.Length == 0)
            {
                return true;
            }
            if (char.IsDigit(name[0]))
            {
                return false;
            }
            // Rejects anything IsCellReference accepts, such as "A1", "R1C1" or "RC". This is why
            // a name cannot look like a cell address.
            if (IsCellReference(name))
            {
                return false;
            }
            if (Regex.IsMatch(name[0].ToString(), InvalidFirstCharPattern))
            {
                return false;
            }
            string str = name;
            for (int index = 0; index < str.Length; ++index)
            {
                char ch = str[index];
                // Besides the two sets, the character U+3000 is rejected.
                if (InvalidNameChars.Contains(ch) || OperatorChars.Contains(ch) || ch == '\u3000')
                {
                    return false;
                }
            }
            return true;
        }

        internal static bool IsCellReference(string name)
        {
            // Compares in upper case, so "a1" and "rc" are treated like "A1" and "RC". Because &&
            // binds tighter than ||, the column-range check applies only to the A1 pattern.
            string upper = name.ToUpper();
            if (upper == "RC" || upper == "C" || upper == "R" || Regex.IsMatch(upper, R1C1Pattern) || Regex.IsMatch(upper, A1Pattern) && IsValidColumnRef(upper))
            {
                return true;
            }
            return false;
        }

        internal static bool IsValidColumnRef(string reference)
        {
            // Splits at the first digit. A1Pattern guarantees a digit exists before this is called
            // from IsCellReference, otherwise Match.Index would be 0 and int.Parse could throw.
            int index = Regex.Match(reference, "[0-9]").Index;
            string str = reference.Substring(0, index);
            int row = int.Parse(reference.Substring(index));
            // One or two letters are always in range. Three letters must compare no later than
            // "XFD" under current-culture string.Compare, and the row must be at most 1048576. For
            // example, "XFE1" and "A1048577" both fail.
            return (index <= 2 || index == 3 && string.Compare(str, "XFD") <= 0) && row <= 1048576;
        }

        internal static bool HasNoReservedChars(string text)
        {
            // An empty segment has nothing reserved in it, so an empty leading bracket group like
            // "[]x" falls through to IsValidName.
            if (text.Length == 0)
            {
                return true;
            }
            string str = text;
            for (int index = 0; index < str.Length; ++index)
            {
                char ch = str[index];
                if (ReservedChars.Contains(ch) || OperatorChars.Contains(ch))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Produces and checks password hashes in two formats: a salted, repeated digest encoded as
    /// Base64, and a 16-bit checksum encoded as hexadecimal.
    /// </summary>
    static class HashHelper
    {
        static HashAlgorithm CreateHashAlgorithm(string algorithmName)
        {
            // Names are matched case-sensitively, with and without a hyphen. Listed but
            // unsupported algorithms throw. Unknown names return null, which ComputeSaltedHash
            // turns into the same NotSupportedException.
            switch (algorithmName)
            {
                case "MD4": return new Digest128Algorithm();
                case "MD5": return MD5.Create();
                case "SHA-1":
                case "SHA1": return SHA1.Create();
                case "SHA-256":
                case "SHA256": return SHA256.Create();
                case "SHA-384":
                case "SHA384": return SHA384.Create();
                case "SHA-512":
                case "SHA512": return SHA512.Create();
                case "MD2":
                case "RIPEMD-128":
                case "RIPEMD-160":
                case "RIPEMD128":
                case "RIPEMD160":
                case "WHIRLPOOL":
                    throw new NotSupportedException(ResourceStrings.ExceptionNotSupportDecrypt2);
                default: 
                    return null;
            }
        }

        /// <summary>
        /// A non-empty legacy hash takes priority and is compared with the checksum of the
        /// password. Otherwise the stored hash value is compared with a freshly computed salted
        /// hash. Both comparisons are exact ordinal string equality.
        /// </summary>
        public static bool VerifyHash(string password, string legacyHash, string algorithmName, string saltValue, int spinCount, string hashValue)
        {
            if (string.IsNullOrEmpty(legacyHash))
            {
                if (hashValue == ComputeSaltedHash(password, algorithmName, saltValue, spinCount))
                {
                    return true;
                }
            }
            else if (legacyHash == ComputeChecksum(password))
            {
                return true;
            }

            return false;
        }

        public static string CreateToken()
        {
            // A GUID is 16 bytes, so the token is always 24 Base64 characters ending in "==".
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        }

        public static string ComputeSaltedHash(string password, string algorithmName, string saltValue, int spinCount)
        {
            HashAlgorithm hashAlgorithm = CreateHashAlgorithm(algorithmName);
            if (hashAlgorithm != null)
            {
                // The salt must be valid Base64, otherwise Convert.FromBase64String throws
                // FormatException. The password is encoded as UTF-16 little-endian and placed
                // after the salt.
                byte[] salt = Convert.FromBase64String(saltValue);
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
                byte[] buffer = new byte[salt.Length + passwordBytes.Length];
                Buffer.BlockCopy(salt, 0, buffer, 0, salt.Length);
                Buffer.BlockCopy(passwordBytes, 0, buffer, salt.Length, passwordBytes.Length);
                byte[] hash = hashAlgorithm.ComputeHash(buffer);
                // Each round hashes the previous digest followed by the round index as 4 bytes in
                // machine byte order. A spinCount of zero or less leaves the single initial
                // digest.
                for (int i = 0; i < spinCount; i++)
                {
                    byte[] iteration = new byte[hash.Length + 4];
                    Buffer.BlockCopy(hash, 0, iteration, 0, hash.Length);
                    Buffer.BlockCopy(BitConverter.GetBytes(i), 0, iteration, hash.Length, 4);
                    hash = hashAlgorithm.ComputeHash(iteration);
                }
                return Convert.ToBase64String(hash);
            }
            throw new NotSupportedException(ResourceStrings.ExceptionNotSupportDecrypt2);
        }

        /// <summary>
        /// Returns an upper-case hexadecimal value without leading zeros. An empty password gives
        /// "0".
        /// </summary>
        public static string ComputeChecksum(string password)
        {
            int length = password.Length;
            if (length == 0)
            {
                return 0.ToString("X");
            }
            ushort hash = 0;
            // Walks the password from its last character to its first. After each XOR, the value
            // is rotated left within 15 bits: bit 14 wraps to bit 0 and bit 15 is masked off.
            for (int index = length - 1; index >= 0; index--)
            {
                hash ^= password[index];
                hash = (ushort)(((hash >> 14) & 1) | ((hash << 1) & 32767));
            }
            hash ^= 52811;
            // The length is truncated to 16 bits. Worked example for "a": 0 XOR 97 = 97, and
            // rotating gives 194. Then 194 XOR 52811 = 0xCE89, and XOR with length 1 gives "CE88".
            hash ^= (ushort)length;
            return hash.ToString("X");
        }
    }

    static class FontScaleTable
    {
        private static readonly Dictionary<string, double> scaleFactors = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Meiryo", 1.1 },
            { "Meiryo UI", 0.947 }
        };

        /// <summary>
        /// Looks up fonts case-insensitively. Any font not in the table, including one that differs
        /// only in spacing, gets the fixed default factor.
        /// </summary>
        public static double GetScaleFactor(string fontName)
        {
            if (!scaleFactors.TryGetValue(fontName, out var value))
            {
                return 1.149999976158142;
            }
            return value;
        }
    }

    static class NameFormatter
    {
        public static string WrapInBraces(string text)
        {
            return "{" + text + "}";
        }
        /// <summary>
        /// Strips one enclosing brace pair only when both braces are present, then turns hyphens
        /// into underscores. For example, "{AB-CD}" becomes "Z_AB_CD_.wvu." followed by the enum
        /// member name. Enum.GetName returns null for an undefined value, which concatenates as
        /// empty.
        /// </summary>
        public static string GetQualifiedName(string id, BuiltInName kind)
        {
            if (id.StartsWith("{") && id.EndsWith("}"))
                id = id.Substring(1, id.Length - 2);

            return "Z_" + id.Replace("-", "_") + "_.wvu." + Enum.GetName(typeof(BuiltInName), kind);
        }
    }

    /// <summary>
    /// Worksheet date and rounding functions. Errors are reported through an EvalContext or a ref
    /// CalcError and paired with a 0 result.
    /// </summary>
    class DateFunctions
    {
        public static double MRound(double number, double multiple, EvalContext context)
        {
            // A zero number or zero multiple short-circuits to 0 without an error.
            if (number == 0.0 || multiple == 0.0)
            {
                return 0.0;
            }
            // A positive number with a negative multiple sets the Num error.
            if (number > 0.0 && multiple < 0.0)
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
            if (number < 0.0 && 0.0 < multiple)
            {
                // For a negative number and positive multiple, the multiple is negated so both
                // signs match. The positive quotient is then passed to the ceiling helper instead
                // of the floor helper used for all other sign combinations.
                multiple = -multiple;
                return NumericExtensions.CeilingWithTolerance(number / multiple) * multiple;
            }
            return NumericExtensions.FloorWithTolerance(number / multiple) * multiple;
        }

        public static double Today()
        {
            // Uses local time, and flooring the serial drops the time-of-day fraction.
            return Math.Floor(DateSerial.DateTimeToSerialRounded(DateTime.Now));
        }

        public static double FloorToSignificance(double number, double significance, EvalContext context)
        {
            // Starts from the context's existing error and works on a local copy. The context is
            // overwritten only when the helper reports an error. The false flag selects the floor
            // direction, while CeilingToSignificance passes true.
            CalcError error = context.Error;
            number = ArithmeticHelpers.RoundToDigits(ref error, number, significance, false);
            if (error != 0)
            {
                context.Error = error;
                return 0.0;
            }
            return number;
        }

        public static double WeekDay(ref CalcError error, double serial, double returnType = 1.0)
        {
            // An incoming error short-circuits, so errors from earlier arguments pass through
            // unchanged.
            if (error != 0)
            {
                return 0.0;
            }
            if (serial >= 2958466.0)
            {
                error = CalcError.Num;
                return 0.0;
            }
            if (serial < 0)
            {
                error = CalcError.Num;
                return 0.0;
            }
            // Truncates the serial before taking mod 7, so fractional times do not change the
            // weekday. The return type is also truncated, so 1.9 behaves like 1.
            int day = (int)serial % 7;
            int type = (int)returnType;
            switch (type)
            {
                case 2:
                case 11:
                    // Serial 1 gives day 1, and (1+5)%7+1 = 7. Serial 2 gives (2+5)%7+1 = 1.
                    return (day + 5) % 7 + 1;
                case 3:
                    return (day + 5) % 7;
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    // C# % keeps the dividend's sign, so the result can be negative. That is why
                    // values of 0 or below get 7 added. For example, type 16 with serial 1 gives
                    // (1-6)%7 = -5, and -5+7 = 2.
                    day = (day - (type - 10)) % 7;
                    if (day <= 0)
                    {
                        return day + 7;
                    }
                    return day;
                case 1:
                case 17:
                    if (day != 0)
                    {
                        return day;
                    }
                    return 7.0;
                default:
                    // Any return type not listed above sets the Num error.
                    error = CalcError.Num;
                    return 0.0;
            }
        }

        public static double Month(double serial, EvalContext context)
        {
            try
            {
                if (serial < 0)
                {
                    context.Error = CalcError.Num;
                    return 0.0;
                }
                // An integer part of 0 returns 1 without converting, and Year similarly returns
                // 1900. Any exception from DateConverter is mapped to the Num error.
                if ((int)serial == 0)
                {
                    return 1.0;
                }
                DateTime dateTime = DateConverter.ToDateTime(serial);
                return dateTime.Month;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
        }

        public static double Year(double serial, EvalContext context)
        {
            try
            {
                if (serial < 0)
                {
                    context.Error = CalcError.Num;
                    return 0.0;
                }
                if ((int)serial == 0)
                {
                    return 1900.0;
                }
                DateTime dateTime = DateConverter.ToDateTime(serial);
                return dateTime.Year;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
        }

        public static double EDate(double serial, double months, EvalContext context)
        {
            try
            {
                DateTime dateTime = DateConverter.ToDateTime(serial);
                // The conversion runs first, so an unconvertible serial fails even in this special
                // case. The integer-part pair (0, 2) returns 60 directly.
                if ((int)serial == 0 && (int)months == 2)
                {
                    return 60.0;
                }
                // Months are truncated toward zero. DateTime.AddMonths clamps to the last day of
                // the target month, so January 31 plus one month lands on the end of February.
                // Results outside DateTime's range throw and become the Num error.
                return Math.Floor(DateSerial.DateTimeToSerialRounded(dateTime.AddMonths((int)months)));
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
        }

        public static double CeilingToSignificance(double number, double significance, EvalContext context)
        {
            CalcError error = context.Error;
            number = ArithmeticHelpers.RoundToDigits(ref error, number, significance, true);
            if (error != 0)
            {
                context.Error = error;
                return 0.0;
            }
            return number;
        }

        public static double Day(double serial, EvalContext context)
        {
            try
            {
                // Integer parts 0 and 60 return fixed days before any conversion. Negative serials
                // are not rejected here but reach DateConverter, where any exception becomes the
                // Num error.
                if ((int)serial == 0)
                {
                    return 0.0;
                }
                if ((int)serial == 60)
                {
                    return 29.0;
                }
                DateTime dateTime = DateConverter.ToDateTime(serial);
                return dateTime.Day;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0.0;
            }
        }
    }
}
