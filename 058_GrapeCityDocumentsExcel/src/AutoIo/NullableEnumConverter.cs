/*
 * Provides two-way value converters for AutoIo, each a singleton reached through
 * ValueConverter.Instance. They convert nullable int to nullable enum or bool, the strings 0 and 1
 * to nullable bool, plain text to a TextValue, and a CSS-style font shorthand to a FontKey.
 * FontConverter relies on CssFontParser. The parser tokenizes the shorthand, reads optional style,
 * variant and weight words, then a size converted to pixels, skips a line height and joins the
 * remaining tokens into the family. FontConverter turns that size back into points and falls back
 * to 11pt Calibri when the input is missing or unusable. Every converter here overrides
 * SupportsLanguage to accept both C# and Java.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel.AutoIo
{

    /// <summary>
    /// Describes how to convert an enum to integer value
    /// </summary>
    internal class NullableEnumConverter<TEnum> : ValueConverter<int?, TEnum?, NullableEnumConverter<TEnum>> where TEnum : struct, System.Enum
    {
        public override TEnum? ConvertTo(int? value)
        {
            if (value == null) return null;
            // Enum.ToObject accepts any int without checking that it is a defined member, so 99
            // produces a TEnum holding 99 instead of failing.
            return (TEnum?)System.Enum.ToObject(typeof(TEnum), value.Value);
        }

        public override int? ConvertBack(TEnum? value)
        {
            if (value == null) return null;
            // Convert.ToInt32 reads the enum's underlying value, so this reverses ConvertTo for
            // values that fit in an int.
            return Convert.ToInt32(value);
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

    internal sealed class NullableBoolConverter : ValueConverter<int?, bool?, NullableBoolConverter>
    {
        public override bool? ConvertTo(int? value)
        {
            if (value == null) return null;
            // Any nonzero number counts as true, so 2 reads as true and is written back as 1.
            return value.Value != 0;
        }

        public override int? ConvertBack(bool? value)
        {
            if (value == null) return null;
            return value.Value ? 1 : 0;
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

    internal class StringBoolConverter : ValueConverter<string, bool?, StringBoolConverter>
    {
        public override bool? ConvertTo(string value)
        {
            if (value == null) return null;
            // Only the exact string 1 is true. The strings 0, true or yes and the empty string all
            // read as false, while null stays null.
            return value == "1";
        }

        public override string ConvertBack(bool? value)
        {
            if (value == null) return null;
            return value.Value == false ? "0" : "1";
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

    internal class FontConverter : ValueConverter<string, FontKey, FontConverter>
    {
        private static readonly ILogger Logger = LogHelper.GetLogger<FontConverter>();

        public override FontKey ConvertTo(string value)
        {
            // The default result, returned for empty or unparseable input, is 11 points in
            // Calibri.
            var font = new FontKey { Size = 11, FontNames = new[] { "Calibri" } };
            if (string.IsNullOrEmpty(value))
            {
                Logger.LogWarning($"Invalid font: Font null check failed.");
                return font;
            }

            CssFontParser.CssFontParts parts;
            try
            {
                parts = CssFontParser.Parse(value);
            }
            catch (Exception)
            {
                // A parse exception is logged and treated like a null result, so bad input still
                // yields the default font instead of throwing.
                Logger.LogWarning($"Invalid font format in {value}");
                parts = null;
            }

            if (parts == null)
            {
                return font;
            }

            font.Bold = string.Equals(parts.Style, "italic", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parts.Style, "oblique", StringComparison.OrdinalIgnoreCase);
            font.Italic = string.Equals(parts.Weight, "bold", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parts.Weight, "bolder", StringComparison.OrdinalIgnoreCase) ||
                (double.TryParse(parts.Weight, out var weight) && weight >= 500.5);
            // The parser reports size in pixels, and multiplying by 72/96 turns it back into
            // points. For example, 12pt parsed as 16px becomes 12 again.
            font.Size = ((double)parts.Size * 72d / 96);
            // Family text such as Arial,sans becomes the names Arial and sans. A missing family
            // leaves null here, which the check below replaces.
            font.FontNames = parts.Family?.Split(',');

            // A font string without a size token leaves Size at 0, and that falls back to 11 here.
            if (font.Size < 0.001)
            {
                font.Size = 11;
                Logger.LogWarning($"Invalid font size in {value}");
            }

            if (font.FontNames == null || font.FontNames.Length < 1)
            {
                font.FontNames = new[] { "Calibri" };
                Logger.LogWarning($"Invalid font family in {value}");
            }

            return font;
        }

        public override string ConvertBack(FontKey font)
        {
            var builder = StringBuilderCache.Acquire(16);
            var hasContent = false;
            if (font.Bold)
            {
                builder.Append("italic");
                hasContent = true;
            }

            if (font.Italic)
            {
                if (hasContent) builder.Append(' ');
                builder.Append("bold");
                hasContent = true;
            }

            // Size is written in points, rounded to two decimals in invariant culture, so 10.666
            // becomes 10.67pt. A zero size is left out entirely.
            if (font.Size != 0)
            {
                if (hasContent) builder.Append(' ');
                builder.Append(Math.Round(font.Size, 2).ToString(System.Globalization.CultureInfo.InvariantCulture));
                builder.Append("pt");
                hasContent = true;
            }

            if (font.FontNames != null)
            {
                if (hasContent) builder.Append(' ');
                // Each name is single-quoted and joined with commas, as in 'Calibri','Arial'.
                // Tokenize strips those quotes on the way back in, so 11pt 'Calibri' reads back as
                // 11 points in Calibri.
                builder.Append(string.Join(",", font.FontNames.Select(name => "'" + name + "'")));
            }

            return StringBuilderCache.ReleaseToString(builder);
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

    /// <summary>
    /// Encapsulates splitting of the CSS/XAML font string
    /// </summary>
    internal class CssFontParser
    {
        /// <summary>
        /// Holds the raw pieces of one font string. Style, Variant and Weight hold lowercased
        /// keywords and Size holds pixels, while Family keeps the original casing of its tokens.
        /// </summary>
        public class CssFontParts
        {
            private string style;
            public string Style
            {
                get => style; set => style = value;
            }

            private string variant;
            public string Variant
            {
                get => variant; set => variant = value;
            }

            private string weight;
            public string Weight
            {
                get => weight; set => weight = value;
            }

            private double size;
            public double Size
            {
                get => size; set => size = value;
            }

            private string family;
            public string Family
            {
                get => family; set => family = value;
            }
        }

        public static CssFontParts Parse(string @string)
        {
            if (string.IsNullOrEmpty(@string))
            {
                return null;
            }

            var result = new CssFontParts();
            var items = Tokenize(@string);
            // Whitespace-only input trims to nothing and yields no tokens, so it also returns
            // null.
            if (items.Count == 0) return null;
            var index = 0;
            var fontStyleOrVariantExists = false;
            var fontVariantExists = false;
            var fontWeightExists = false;

            // Parse the style, variant, and weight tags.  There can be at most
            // three tags and they can be in any order.
            while (index < items.Count)
            {
                // Lowercasing affects only keyword matching here; the family block below reads
                // items directly and keeps their case.
                var item = items[index].ToLowerInvariant();

                // Font Style and Font Weight have a synthetic normal value that we can just throw away.
                if (item != "normal")
                {
                    // See if we have a FontStyle
                    // font-style: italic | oblique;
                    if (!fontStyleOrVariantExists && (item == "italic" || item == "oblique" || item == "inherit"))
                    {
                        // inherit appears in both the style and the weight lists. The first
                        // occurrence fills Style, and a second one, once Style is taken, fills
                        // Weight.
                        fontStyleOrVariantExists = true;

                        if (item == "oblique")
                        {
                            // Convert oblique to italics since we don't have an oblique equivalent.
                            item = "italic";
                        }

                        result.Style = item;
                    }
                    else if (!fontVariantExists && item == "small-caps")
                    {
                        fontVariantExists = true;
                        result.Variant = item;
                    }
                    // See if we have a FontWeight
                    // font-weight: normal|bold|bolder|lighter|100|200|300|400|500|600|700|800|900
                    else if (!fontWeightExists &&
                        (item == "bold" || item == "bolder" || item == "lighter" || item == "100" ||
                        item == "200" || item == "300" || item == "400" || item == "500" || item == "600" ||
                        item == "700" || item == "800" || item == "900" || item == "inherit"))
                    {
                        fontWeightExists = true;
                        result.Weight = item;
                    }
                    else
                    {
                        // Check for an in-line Line-Height value. (i.e. 1.2em/120%)
                        if (!string.IsNullOrEmpty(item) && item[0] == '/')
                        {
                            // A token starting with a slash is a line height reached before any
                            // size. The loop steps past it and stops.
                            index++;
                            break;
                        }

                        // Check if we have "xx-small" thru "large" or a font-size string (i.e. 12pt, 10px, etc.)
                        if (item == "xx-small" || item == "x-small" || item == "small" || item == "medium" ||
                            item == "large" || item == "x-large" || item == "xx-large" || item.IndexOf("px") != -1 ||
                            item.IndexOf("pt") != -1)
                        {
                            // A size keyword, or any token containing px or pt, ends the keyword
                            // phase without advancing, so the size block below reads this same
                            // token.
                            break;
                        }
                    }
                }

                index++;

                // Once style, variant and weight have all been seen, the size block starts at the
                // next token.
                if (fontStyleOrVariantExists &&
                    fontVariantExists &&
                    fontWeightExists) break;
            }


            // Parse the font size tag.  There can only be one font size tag and it must
            // be parsed before the font family.

            if (index < items.Count)
            {
                var item = items[index].ToLowerInvariant();

                if (item == "xx-small" || item == "x-small" || item == "small" ||
                   item == "medium" || item == "large" || item == "x-large" || item == "xx-large")
                {
                    // Named sizes map to fixed values taken as pixels: large gives 14, which
                    // FontConverter turns into 10.5pt. The keywords x-small and xx-small share 6.
                    var fSize = 10.0;
                    if (item == "xx-small" || item == "x-small")
                    {
                        fSize = 6;
                    }
                    else if (item == "small")
                    {
                        fSize = 8;
                    }
                    else if (item == "medium")
                    {
                        fSize = 10;
                    }
                    else if (item == "large")
                    {
                        fSize = 14;
                    }
                    else if (item == "x-large")
                    {
                        fSize = 18;
                    }
                    else if (item == "xx-large")
                    {
                        fSize = 22;
                    }

                    result.Size = (fSize);
                }
                else
                {
                    // Parse "12pt" or "10px"
                    // indexOf() returns -1 if no match found
                    var indexOfPx = item.IndexOf("px");
                    var indexOfPt = item.IndexOf("pt");
                    double parshedValue = 0;

                    // We need to figure out what tag we used - "px" or "pt"
                    int nearestIndex = -1;

                    // Requiring an index above 0 means at least one character must come before the
                    // unit, so a bare px or pt token yields no size.
                    if (indexOfPx > 0)
                    {
                        nearestIndex = indexOfPx;
                    }

                    if (indexOfPt > 0)
                    {
                        if (nearestIndex < 0)
                        {
                            nearestIndex = indexOfPt;
                        }
                        else
                        {
                            // When both units appear, the earlier one ends the number, so 12ptpx
                            // parses 12 as points.
                            nearestIndex = Math.Min(indexOfPt, nearestIndex);
                        }
                    }

                    if (nearestIndex >= 1)
                    {
                        // Invariant culture lets 10.5pt parse the same in any locale. If the
                        // number does not parse, Size stays 0 and the token is still consumed.
                        if (double.TryParse(item.Substring(0, nearestIndex), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out parshedValue))
                        {
                            // Now deal with the conversion from whatever type to pixels
                            if (indexOfPt > 0)
                            {
                                // indexOfPx < 0 => pt is the only tag, if indexOfPx > indexOfPt, then
                                // pt is the nearest tag - it means that we don't have px as a tag
                                if (indexOfPx < 1 || (indexOfPt < indexOfPx && indexOfPx > 0))
                                {
                                    // need to convert pt to px
                                    parshedValue = (parshedValue * 96) / 72;
                                }
                            }

                            // Points are stored as pixels, so 12pt becomes 16, while a px value is
                            // stored as read.
                            result.Size = parshedValue;
                        }
                    }
                }

                // The size slot is consumed even when its token was not a recognised size, so that
                // token never becomes part of the family.
                index++;
            }


            if (index < items.Count)
            {
                var item = items[index].ToLowerInvariant();

                // Parse the Line-Height value
                if (!string.IsNullOrEmpty(item) && item[0] == '/')
                {
                    // skip the line-height setting
                    index++;
                }
            }


            // Get font family tag.  This is the last tag in the font string.  We need to
            // concatenate all the "parts" of the font family in case the font name is not
            // delimited or has spaces in it, e.g. "Times New Roman".
            if (index < items.Count)
            {
                // The remaining tokens are rejoined with single spaces, so an unquoted Times New
                // Roman survives as one family name.
                var sb = items[index];
                index++;
                for (; index < items.Count; index++)
                {
                    sb = sb + " " + items[index];
                }

                result.Family = sb;
            }

            return result;
        }

        static IReadOnlyList<string> Tokenize(string font)
        {
            if (string.IsNullOrEmpty(font)) return Array.Empty<string>();

            font = font.Trim();
            var items = new List<string>();
            var buf = new System.Text.StringBuilder();
            for (int i = 0; i < font.Length; i++)
            {
                var ch = font[i];
                // A space or a slash ends a token, and the slash then starts the next token. So
                // 12px/1.2 splits into 12px and /1.2, and a double space produces an empty token.
                if (ch == ' ' || ch == '/')
                {
                    items.Add(buf.ToString());
                    buf.Clear();
                    if (ch == '/') buf.Append('/');
                }
                else if (ch == '\'' || ch == '"')
                {
                    // Quoted text is copied without its quotes up to the matching quote, spaces
                    // and slashes included. The loop's own increment then steps past the closing
                    // quote, and an unclosed quote runs to the end of the string.
                    i++;
                    while (i < font.Length && font[i] != ch)
                    {
                        buf.Append(font[i]);
                        i++;
                    }
                }
                else buf.Append(ch);
            }

            // The final token is added only when something was collected after the last separator.
            if (buf.Length > 0)
            {
                items.Add(buf.ToString());
            }

            return items;
        }
    }

    internal class FontNameConverter : ValueConverter<string, Styles.TextValue, FontNameConverter>
    {
        public override Styles.TextValue ConvertTo(string value)
        {
            if (value == null) return null;
            // Non-null text is wrapped as is, without trimming, and null passes through in both
            // directions.
            return new Styles.TextValue { Text = value };
        }

        public override string ConvertBack(Styles.TextValue value)
        {
            if (value == null) return null;
            return value.Text;
        }

        public override bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        }
    }

    /// <summary>
    /// Each concrete converter names itself as TSelf, so the base can hold one shared instance per
    /// converter type, created by that closed type's static initializer. The new() constraint
    /// requires TSelf to have a public parameterless constructor.
    /// </summary>
    internal abstract class ValueConverter<TSource, TTarget, TSelf> where TSelf : ValueConverter<TSource, TTarget, TSelf>, new()
    {
        public static TSelf Instance
        {
            get => instance;
        }
        private static readonly TSelf instance = new TSelf();

        public abstract TTarget ConvertTo(TSource value);

        public abstract TSource ConvertBack(TTarget value);

        /// <summary>
        /// Only C# is supported by default; a converter must override this to be offered for Java,
        /// as every converter above does.
        /// </summary>
        public virtual bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp;
        }
    }
}
