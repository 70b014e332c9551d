/*
 * Converts between loosely formatted style strings or numbers and drawing values: brushes, pens,
 * colors, scheme colors, enum members, numbers and text formats. Each converter offers a typed
 * Convert and ConvertBack pair plus explicit IValueConverter entries. String input is split into
 * tokens at spaces and brackets. BrushConverter passes each token to ColorConverter.TryGetColor
 * and sends what it cannot use as a pattern or color to the ParseToken hook, which PenConverter
 * overrides. The parameter argument carries context: a Workbook, a Worksheet or nested
 * Tuple<object, object> values. The string-producing ConvertBack methods write token shapes such
 * as "#RRGGBB", "[n]" and a "[t%]" tint suffix.
 */
using System;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using KnownColor = System.Drawing.KnownColor;
using ThemeColors = GrapeCity.Core.ThemeColors;

namespace GrapeCity.Spreadsheet.Data.Converters
{
    using XColor = Color;
    using PatternType = GrapeCity.Drawing.PatternType;

    /// <summary>
    /// Turns a file path into an image brush, a number into a solid ARGB brush, and a
    /// space-separated list of pattern names and colors into a solid or pattern brush. Tokens it
    /// cannot use go to ParseToken, so derived converters can read extra settings from the same
    /// string.
    /// </summary>
    internal class BrushConverter : IValueConverter<Brush>, IValueConverter
    {
        /// <summary>
        /// Returns null for null, blank or unsupported input, and for strings in which no token is
        /// a pattern or a color. Integers, and doubles that fit in an int, jump to the Default
        /// label, which reads the value as 0xAARRGGBB: 0x80FF0000 gives red 255, green 0, blue 0
        /// and alpha 128.
        /// </summary>
        public Brush Convert(object value, object parameter)
        {
            // color is assigned only on the numeric branches and text only on the string branch;
            // the goto keeps the numeric path away from the tokenizer that reads text.
            int color;
            string text;

            switch (value)
            {
                case string s:
                    if (string.IsNullOrWhiteSpace(s)) return null;
                    text = s.Trim();
                    // The path test comes before any tokenizing, so text that names an existing
                    // file is never read as colors or patterns.
                    if (File.Exists(text)) return new ImageBrush(text);
                    break;
                case int i:
                    color = i;
                    goto Default;
                // Doubles are truncated toward zero. Values outside the int range fall to default
                // and give null.
                case double n when n >= int.MinValue && n <= int.MaxValue:
                    color = (int)n;
                    goto Default;
                default:
                    return null;
            }

            int index = 0;
            int length = text.Length;
            // The first token ends at the returned index. For "Accent1[50%]" with no later space,
            // the bracket group stays with its token and the index is 12, the full length, so
            // TryGetColor later sees the tint suffix.
            int endIndex = GetTokenBreakIndex(text, length, 0);
            // result accumulates across tokens. The first color makes a SolidColorBrush, and a
            // later pattern or color upgrades it to a PatternBrush.
            Brush result = null;
            do
            {
                // Equal start and end mean an empty token, which is skipped.
                if (index != endIndex)
                {
                    // A positive end cuts the token out; otherwise the token runs to the end of
                    // the string.
                    var token = endIndex > 0 ? text.Substring(index, endIndex - index) : index == 0 ? text : text.Substring(index);
                    // Tokens that start with a digit are never tried as patterns or colors and go
                    // straight to ParseToken, which is how a pen width such as "2" is read.
                    bool isEnum = !char.IsDigit(token[0]);
                    // Pattern names are matched case-insensitively before colors, so a word that
                    // is both a PatternType member and a color name becomes a pattern.
                    if (isEnum && Enum.TryParse(token, true, out PatternType pattern))
                    {
                        // A color seen before the pattern is kept as the pattern's background.
                        if (result is SolidColorBrush s)
                        {
                            var p = new PatternBrush(pattern);
                            p.backgroundColor = s.Color;
                            result = p;
                        }
                        else
                        {
                            result = new PatternBrush(pattern);
                        }
                    }
                    else
                    {
                        SchemeColor schemeColor = SchemeColor.Default;
                        // TryGetColor runs with multiTokens false here, so VML pairs such as
                        // "window [65]" are not combined. ToSchemeColor gets the workbook found in
                        // parameter, or null when there is none.
                        if (isEnum && ColorConverter.TryGetColor(token, false, out var xColor))
                        {
                            schemeColor = xColor.ToSchemeColor(ColorConverter.GetWorkbook(parameter), false);
                        }

                        if (!schemeColor.IsDefault())
                        {
                            // The first color found yields a plain solid brush.
                            if (result is null)
                            {
                                result = new SolidColorBrush(schemeColor);
                            }
                            else
                            {
                                PatternBrush p;
                                // A second color turns the solid brush into an Unspecified pattern
                                // that carries the first color.
                                if (!(result is PatternBrush))
                                {
                                    result = p = new PatternBrush(PatternType.Unspecified, ((SolidColorBrush)result).color, SchemeColor.Default);
                                }
                                else
                                {
                                    p = (PatternBrush)result;
                                }

                                // The new color goes to backgroundColor while BackgroundThemeColor
                                // still reports the default, and to foregroundColor otherwise.
                                if (p.BackgroundThemeColor.IsDefault())
                                {
                                    p.backgroundColor = schemeColor;
                                }
                                else
                                {
                                    p.foregroundColor = schemeColor;
                                }
                            }
                        }
                        else
                        {
                            // Anything that is neither a pattern nor a color is offered to the
                            // hook. In this class the hook ignores it.
                            ParseToken(token, parameter);
                        }
                    }
                }

                // Only a break inside the string moves on. The character at endIndex is treated as
                // a separator and skipped along with any whitespace after it; reaching the end
                // stops the loop.
                if (endIndex > 0 && endIndex < length)
                {
                    for (index = endIndex + 1; index < length && char.IsWhiteSpace(text[index]); index++) { }
                    if (index >= length) break;
                    endIndex = GetTokenBreakIndex(text, length, index);
                }
                else
                {
                    break;
                }
            } while (endIndex >= 0 && index >= 0);

            // Null here means no token produced a pattern or a color, even if ParseToken consumed
            // some tokens.
            return result;

        Default:

            return new SolidColorBrush(SchemeColor.CreateArgbColor((color >> 16) & 255, (color >> 8) & 255, color & 255, (byte)(color >> 24)));
        }

        /// <summary>
        /// Finds where the token starting at index ends. The search starts one character on, so a
        /// token is at least one character long. With no later space, a '[' ends the token only
        /// when no ']' follows it; otherwise the break falls just past the ']' so the bracket group
        /// stays attached. With a later space, the nearer of the space and the '[' is the break.
        /// Returns -1 only when index is already at the end.
        /// </summary>
        private int GetTokenBreakIndex(string text, int length, int index)
        {
            index++;
            int spaceIndex = text.IndexOf(' ', index);
            int bracketIndex = text.IndexOf('[', index);
            if (spaceIndex < 0)
            {
                if (bracketIndex > 0)
                {
                    index = text.IndexOf(']', bracketIndex + 1);
                    if (index < 0)
                        return bracketIndex;
                    return index + 1;
                }

                if (index > length) return -1;
                return length;
            }

            if (bracketIndex >= 0 && bracketIndex < spaceIndex)
            {
                spaceIndex = bracketIndex;
            }

            return spaceIndex;
        }

        /// <summary>
        /// Handles only string targets and SolidColorBrush values; every other brush or target
        /// gives default, which is null for string. Theme colors are written by SchemeThemeColors
        /// name, and preset ones by the KnownColor name taken from the low byte of Component1.
        /// RGB-based colors are written as hex.
        /// </summary>
        public T2 ConvertBack<T2>(Brush value, object parameter)
        {
            if (typeof(T2) == typeof(string))
            {
                string text = null;
                if (value is SolidColorBrush s)
                {
                    var schemeColor = s.color;
                    switch (schemeColor.SchemeColorType)
                    {
                        case ColorDefaults.Theme:
                            text = ((SchemeThemeColors)schemeColor.Component1).ToString();
                            break;
                        case ColorDefaults.Previous:
                        case ColorDefaults.Preset:
                            text = ((KnownColor)(byte)schemeColor.Component1).ToString();
                            break;
                        case ColorDefaults.Rgb:
                            int argb = schemeColor.GetUintColor();
                            // Opaque colors, and 0, drop the alpha: 0xFF336699 becomes "#336699".
                            // A translucent 0x80336699 keeps all eight digits and becomes
                            // "#80336699".
                            if (argb == 0 || (argb & 0xFF000000) == 0xFF000000)
                            {
                                text = "#" + argb.ToString("X8").Substring(2);
                            }
                            else
                            {
                                text = "#" + argb.ToString("X8");
                            }
                            break;
                        case ColorDefaults.Background:
                            // ResolveRgb is called with the workbook from parameter before the
                            // value is written through the Rgb case.
                            schemeColor.ResolveRgb(ColorConverter.GetWorkbook(parameter));
                            goto case ColorDefaults.Rgb;
                        case ColorDefaults.Tint:
                            schemeColor.ResolveRgb(ColorConverter.GetWorkbook(parameter));
                            goto case ColorDefaults.Rgb;
                        default: return default;
                    }

                    // Only a single transform is written; colors holding a Transforms list get no
                    // suffix. A shade of 0.75 is written as "[-25%]" and a tint of 0.4 as "[40%]",
                    // so shades come out negative, and this matches the tint suffix TryGetColor
                    // reads.
                    if (schemeColor.IsTintShade() && schemeColor.Transforms is null)
                    {
                        switch (schemeColor.Transform.ColorTransformType)
                        {
                            case ColorTransformType.Shade: text = text + "[" + ((schemeColor.Transform.Amount - 1) * 100).ToString("0.##") + "%]"; break;
                            case ColorTransformType.Tint: text = text + "[" + (schemeColor.Transform.Amount * 100).ToString("0.##") + "%]"; break;
                        }
                    }

                    return (T2)(object)text;
                }
            }
            return default;
        }

        /// <summary>
        /// Hook for tokens that BrushConverter.Convert cannot read as a pattern or a color.
        /// parameter is the same object that was passed to Convert, and the base version does
        /// nothing.
        /// </summary>
        private protected virtual void ParseToken(string token, object parameter)
        {
        }

        /// <summary>
        /// Only a Brush target is converted; any other target type gives null.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(Brush)) return Convert(value, parameter);
            return null;
        }

        /// <summary>
        /// Only string targets are converted back. The cast throws InvalidCastException when value
        /// is a non-null object that is not a Brush.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((Brush)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Parses color strings into Color values and writes them back. Accepted forms are theme and
    /// known color names, "#" hex, "[n]" palette indexes, a few VML keyword pairs, and an optional
    /// "[t]" or "[t%]" tint. Its static tokenizer and GetWorkbook helper are shared with
    /// BrushConverter and SchemeColorConverter.
    /// </summary>
    internal class ColorConverter : IValueConverter<XColor>, IValueConverter
    {
        [System.Security.SecuritySafeCritical]
        internal static unsafe bool TryGetColor(string text, bool multiTokens, out XColor color)
        {
            color = XColor.Empty;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            text = text.Trim();

            int index = 0;
            int length = text.Length;
            int endIndex = GetTokenBreakIndex(text, length, index);
            // For "Accent1[-25%]" the first break is at the '[' (index 7), giving the token
            // "Accent1"; the bracket is read as a tint further down.
            var token = endIndex > 0 ? text.Substring(index, endIndex - index) : index == 0 ? text : text.Substring(index);
            bool isEnum = !char.IsDigit(text[0]);
            if (isEnum)
            {
                if (Enum.TryParse(token, true, out ThemeColors themeColor))
                {
                    color = XColor.FromThemeColor(themeColor, 0d);
                }
                else
                {
                    if (Enum.TryParse(token, true, out KnownColor knownColor))
                    {
                        color = XColor.FromKnownColor(knownColor, 0d);
                        // The second token is read as a palette index only for these two names.
                        // The pairs "window [65]" and "windowText [64]" become the fixed indexed
                        // value -4105, while other indexes leave the known color unchanged.
                        if (multiTokens && (knownColor == KnownColor.Window || knownColor == KnownColor.WindowText))
                        {
                            // index moves past the single separator after the first token, and
                            // GetVmlColorIndex then reads the next token.
                            index = endIndex + 1;
                            var colorIndex = GetVmlColorIndex(text, length, ref index);
                            if (colorIndex == 65 && knownColor == KnownColor.Window || colorIndex == 64 && knownColor == KnownColor.WindowText)
                            {
                                color = XColor.FromIndexedColorInternal(-4105, 0d);
                            }
                        }
                    }
                    else
                    {
                        switch (token[0])
                        {
                            case '#':
                                var length2 = token.Length;
                                int len;
                                // newrun is the offset of the digits kept: at least 1 to skip '#',
                                // and more when the token holds over six digits, so only the last
                                // six are read. "#80FF8800" has length 9, giving newrun 3 and len
                                // 6, so the alpha pair is dropped and "FF8800" is parsed.
                                int newrun = Math.Max(1, length2 - 6);
                                len = length2 - newrun;
                                // Pinning the string lets the hex parser read the characters in
                                // place from the computed offset.
                                fixed(char* pToken = token)
                                {
                                    if (Converter.TryParseHexaToUInt32(pToken + newrun, len, out uint value))
                                    {
                                        // Short forms double each hex digit: "#F80" parses to
                                        // 0xF80 and gives red 0xFF, green 0x88 and blue 0x00. One-
                                        // or two-digit tokens take the same path, so "#5" is read
                                        // as 0x005 and gives blue 0x55.
                                        if (len <= 3)
                                        {
                                            int value2 = (int)value;
                                            int red = (value2 >> 8) & 0x0F;
                                            red = (red << 4) | red;
                                            int green = (value2 >> 4) & 0x0F;
                                            green = (green << 4) | green;
                                            int blue = (value2 & 0x0F);
                                            blue = (blue << 4) | blue;
                                            color = XColor.FromArgb(255, red, green, blue);
                                            break;
                                        }
                                        // Four to six digits are read as RGB and made opaque:
                                        // "#FF88" becomes 0xFF00FF88.
                                        value = (uint)0xff000000 | value;
                                        color = XColor.FromArgb(value);
                                        break;
                                    }
                                    // Digits that fail to parse as hex still produce opaque black,
                                    // so the method returns true for them.
                                    color = XColor.FromArgb(0xff000000);
                                }
                                break;
                            case '[':
                                // A bracketed integer such as "[12]" is taken as a palette index.
                                // A bad number leaves the color empty, so false is returned.
                                if (token[token.Length - 1] == ']' && int.TryParse(token.Substring(1, token.Length - 2), out var result))
                                {
                                    color = XColor.FromIndexedColorInternal(result, 0d);
                                }
                                break;
                            default:

                                switch (token)
                                {
                                    // With multiTokens, a following "[80]" replaces the Info known
                                    // color with indexed color 80.
                                    case "infoBackground":
                                        color = XColor.FromKnownColor(KnownColor.Info, 0d);
                                        if (multiTokens)
                                        {
                                            index = endIndex + 1;
                                            int result3 = GetVmlColorIndex(text, length, ref index);
                                            if (result3 == 0x50)
                                            {
                                                color = XColor.FromIndexedColorInternal(result3, 0d);
                                            }
                                        }
                                        break;

                                    // none returns here and skips the tint check. Without
                                    // multiTokens it gives true with an empty color. With
                                    // multiTokens, "[80]" and indexes 0 to 63 become indexed
                                    // colors, and anything else, including a missing index,
                                    // becomes opaque black.
                                    case "none":
                                        if (multiTokens)
                                        {
                                            index = endIndex + 1;
                                            int result2 = GetVmlColorIndex(text, length, ref index);
                                            if (result2 == 0x50)
                                            {
                                                color = XColor.FromIndexedColorInternal(result2, 0d);
                                            }
                                            else
                                            {
                                                color = result2 >= 0 && result2 < 64 ? XColor.FromIndexedColorInternal(result2, 0d) : XColor.FromArgb(0xff000000);
                                            }
                                        }
                                        else
                                        {
                                            color = XColor.Empty;
                                        }
                                        return true;

                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            else return false;

            // A tint is read only for a non-empty color whose first token stopped at a '['. The
            // text between the brackets, minus a trailing '%', is parsed and divided by 100 when
            // '%' is present. "Accent1[-25%]" gives tint -0.25 and "Accent1[0.5]" gives 0.5. Zero,
            // or values outside -1 to 1 such as "[150%]", are ignored, but the color is still
            // returned.
            if (!color.IsEmpty())
            {
                if (endIndex >= 0 && endIndex < length && text[endIndex] == '[')
                {
                    var startTint = endIndex + 1;
                    if (startTint < length)
                    {
                        int closeIndex = text.IndexOf(']', startTint);
                        if (closeIndex >= 0)
                        {
                            var count = closeIndex - endIndex - 1;
                            if (count > 0)
                            {
                                bool percentage = text[closeIndex - 1] == '%';
                                if (percentage) count--;
                                token = text.Substring(endIndex + 1, count);
                                // NumberStyles.Any with a null provider parses in the current
                                // culture, so the decimal separator follows it.
                                if (double.TryParse(token, System.Globalization.NumberStyles.Any, null, out var tint))
                                {
                                    if (percentage) tint = tint / 100;
                                    if (tint != 0.0 && tint >= -1.0 && tint <= 1.0)
                                        color.Tint = tint;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the token at index and returns n when it has the form "[n]", otherwise -1; -1 is
        /// also returned when no token remains. index is moved past the token and any whitespace
        /// after it.
        /// </summary>
        private static int GetVmlColorIndex(string text, int length, ref int index)
        {
            int endIndex = GetTokenBreakIndex(text, length, index);
            if (endIndex < 0) return -1;
            var str = endIndex > 0 ? text.Substring(index, endIndex - index) : index == 0 ? text : text.Substring(index);
            int count = str.Length;
            index += count;
            while (index < length && char.IsWhiteSpace(text, index))
            {
                index++;
            }

            if (str[0] == '[' && str[count - 1] == ']' &&
                int.TryParse(str.Substring(1, count - 2), out int result))
            {
                return result;
            }
            return -1;
        }

        /// <summary>
        /// Walks nested Tuple&lt;object, object&gt; values through Item1 until it meets a Workbook,
        /// or a Worksheet, whose _workbook it returns. Anything else, including null and tuples of
        /// other generic types, gives null. PenConverter relies on this by putting the caller's
        /// context in Item1 and its pen in Item2.
        /// </summary>
        internal static Workbook GetWorkbook(object parameter)
        {
            for (; ; )
            {
                switch (parameter)
                {
                    case Workbook workbook: return workbook;
                    case Worksheet sheet: return sheet._workbook;
                    case Tuple<object, object> tuple: parameter = tuple.Item1; continue;
                }
                return null;
            }
        }


        /// <summary>
        /// Strings go through TryGetColor with multiTokens on, so VML pairs such as "none [12]" are
        /// honoured; failure gives EmptyInternal. Numbers are read as RGB with alpha forced to 255:
        /// 0x336699 and 0x00336699 both give 0xFF336699, unlike BrushConverter, which keeps the top
        /// byte.
        /// </summary>
        public XColor Convert(object value, object parameter)
        {
            int num;
            switch (value)
            {
                case string text:
                    if (TryGetColor(text, true, out var color)) return color;
                    return XColor.EmptyInternal;
                case int n: num = n; break;
                case double d when d >= int.MinValue && d <= int.MaxValue: num = (int)d; break;
                default: return XColor.EmptyInternal;
            }

            return XColor.FromArgb(num | unchecked((int)0xff000000));
        }

        /// <summary>
        /// Skips whitespace from index, then returns the position of the next space or '[' that
        /// ends the token, or length when neither follows; -1 means only whitespace is left. Unlike
        /// BrushConverter's version, a bracket group is never kept with its token, so
        /// "Accent1[50%]" breaks at 7.
        /// </summary>
        internal static int GetTokenBreakIndex(string text, int length, int index)
        {
            for (; index < length && char.IsWhiteSpace(text, index); index++) { }
            if (index >= length)
                return -1;

            int spaceIndex = text.IndexOf(' ', index);
            // Starting the bracket search one past the token's first character keeps a token such
            // as "[12]" from being split at its own bracket.
            int bracketIndex = text.IndexOf('[', index + 1);        // at least 1 char available in front
            if (spaceIndex < 0)
            {
                if (bracketIndex <= 0)
                {
                    if (index >= length) return -1;
                    return length;
                }
                return bracketIndex;
            }

            if (bracketIndex >= 0 && bracketIndex < spaceIndex)
            {
                spaceIndex = bracketIndex;
            }

            return spaceIndex;
        }

        /// <summary>
        /// Writes forms that TryGetColor reads, plus "Auto" for automatic colors. Known colors are
        /// written by name, other ARGB colors as "#RRGGBB" with alpha dropped, and indexes as "[n]"
        /// in invariant culture. A theme color with tint 0.5 is written as its name followed by
        /// "[50%]", which parses back to the same tint. Other color types, and non-string targets,
        /// give default.
        /// </summary>
        public T2 ConvertBack<T2>(XColor color, object parameter)
        {
            if (typeof(T2) == typeof(string))
            {
                string text;
                switch (color.Type)
                {
                    case ColorType.Auto: text = "Auto"; break;
                    case ColorType.ARGB:
                        if (color.IsKnownColor())
                        {
                            text = color._knownColor.ToString();
                        }
                        else
                        {
                            int argb = color.ToArgb();
                            text = "#" + argb.ToString("X8").Substring(2);
                        }
                        break;
                    case ColorType.Index: text = "[" + color._index.ToString(SpreadsheetHelper.InvariantCultureInfo) + "]"; break;
                    case ColorType.Theme:
                        text = color._themeColor.ToString();
                        var tint = color.Tint;
                        if (tint != 0)
                        {
                            text = text + "[" + (tint * 100).ToString("0.##") + "%]";
                        }
                        break;
                    default:
                        return default;
                }

                return (T2)(object)text;
            }
            return default;
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(XColor)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((XColor)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Reads colors through ColorConverter and turns them into SchemeColor values, with an extra
    /// "fill darken(n)" or "fill lighten(n)" form that adjusts a base color. Its ConvertBack writes
    /// VML-style names and hex.
    /// </summary>
    internal sealed class SchemeColorConverter : ColorConverter, IValueConverter<SchemeColor>, IValueConverter
    {
        /// <summary>
        /// An empty result falls back to the fill form only when parameter is a Tuple&lt;Workbook,
        /// SchemeColor&gt; whose Item2 is the base color; otherwise SchemeColor.Default is
        /// returned. Because such a tuple is not a Tuple&lt;object, object&gt;, GetWorkbook returns
        /// null for it.
        /// </summary>
        public new SchemeColor Convert(object value, object parameter)
        {
            var color = base.Convert(value, parameter);
            if (color.IsEmpty())
            {
                if (parameter is Tuple<Workbook, SchemeColor> parameters && TryGetTintShadeColor((string)value, parameters, out var schemeColor))
                {
                    return schemeColor;
                }
                return SchemeColor.Default;
            }

            return color.ToSchemeColor(ColorConverter.GetWorkbook(parameter), true);
        }

        /// <summary>
        /// Parses "fill darken(n)" or "fill lighten(n)". The first token must be "fill", the word
        /// before '(' picks a shade or a tint, and the last character is dropped as the closing
        /// parenthesis before n is parsed. n is divided by 255 and rounded to two places, so "fill
        /// darken(128)" applies a shade of 0.50 (128/255 is 0.502) to Item2. Any other shape
        /// returns false with SchemeColor.Default.
        /// </summary>
        private bool TryGetTintShadeColor(string text, Tuple<Workbook, SchemeColor> parameters, out SchemeColor color)
        {
            color = SchemeColor.Default;

            if (!string.IsNullOrEmpty(text) && parameters != null)
            {
                int index = ColorConverter.GetTokenBreakIndex(text, text.Length, 0);
                if (index >= 0)
                {
                    var value = text.Substring(0, index);
                    if (value == "fill")
                    {
                        text = text.Substring(index + 1);
                        var p = text.IndexOf('(');      // eg: darken(0)
                        if (p != -1)
                        {
                            value = text.Substring(0, p);
                            text = text.Substring(0, text.Length - 1);
                            if (int.TryParse(text.Substring(p + 1), out var percentage))
                            {
                                var tint = Math.Round(percentage / 255.0, 2, MidpointRounding.AwayFromZero);
                                var pc = parameters.Item2;
                                switch (value)
                                {
                                    case "darken":
                                        pc.Apply(new ColorTransform(ColorTransformType.Shade, tint));
                                        color = pc;
                                        return true;

                                    case "lighten":
                                        pc.Apply(new ColorTransform(ColorTransformType.Tint, tint));
                                        color = pc;
                                        return true;

                                    default: break;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// When the value carries a transform and parameter is a Workbook, the color manager
        /// resolves it to a final ARGB value, so the transform is folded into a plain "#RRGGBB".
        /// Otherwise the color type decides the form.
        /// </summary>
        public new T2 ConvertBack<T2>(SchemeColor value, object parameter)
        {
            if (typeof(T2) == typeof(string))
            {
                string text;
                if (value.Transform.ColorTransformType != default(ColorTransformType))
                {
                    var pa = parameter as Workbook;
                    if (pa != null)
                    {
                        XColor color = pa._workbookSet._colorManager.ToArgbColor(pa, value);
                        text = "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
                        goto Ret;
                    }
                }
                switch (value.SchemeColorType)
                {
                    case ColorDefaults.Rgb: text = "#" + (value.GetUintColor() & 0xFFFFFF).ToString("X6"); break;
                    case ColorDefaults.Background:
                    case ColorDefaults.Tint:
                        value.ResolveRgb(ColorConverter.GetWorkbook(parameter));
                        goto case ColorDefaults.Rgb;
                    case ColorDefaults.Preset:
                    case ColorDefaults.Previous:
                        var knownColor = (KnownColor)(byte)value.Component1;
                        if (knownColor == KnownColor.Info)
                        {
                            text = "infoBackground";
                            break;
                        }

                        var str = knownColor.ToString();
                        // Lowercasing the first letter turns WindowText into "windowText".
                        var lc = char.ToLowerInvariant(str[0]);
                        text = lc + str.Substring(1);
                        break;

                    case ColorDefaults.Theme:
                        var tc = (SchemeThemeColors)value.Component1;
                        text = tc.ToString();
                        break;

                    // Extended indexes are written as the "name [n]" pairs that TryGetColor reads
                    // with multiTokens on.
                    case ColorDefaults.Extended:
                        switch (value.Component1)
                        {
                            case 65: text = "window [65]"; break;
                            case 64: text = "windowText [64]"; break;
                            case 0x50: text = "infoBackground [80]"; break;
                            default: text = "none [" + value.Component1.ToString(SpreadsheetHelper.InvariantCultureInfo) + "]"; break;
                        }
                        break;

                    default: return default;
                }

            Ret:
                return (T2)(object)text;
            }

            return default;
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(SchemeColor)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((SchemeColor)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Parses the ToString() of any value into T, ignoring case. Because the constructor is
    /// private, Default is the only instance.
    /// </summary>
    internal sealed class EnumConverter<T> : IValueConverter<T>, IValueConverter where T : struct, Enum
    {
        public static readonly EnumConverter<T> Default = new EnumConverter<T>();

        private EnumConverter()
        {
        }

        /// <summary>
        /// Null or unparsable input gives default(T), the zero value. Enum.TryParse also accepts
        /// numeric text and comma-separated names, so "3" gives (T)3 even when no member has that
        /// value.
        /// </summary>
        public T Convert(object value, object parameter)
        {
            var text = value?.ToString();
            if (text is not null && Enum.TryParse(text, true, out T result)) return result;
            return (T)default;
        }

        /// <summary>
        /// Converting back is not supported, so the explicit ConvertBack throws for a string
        /// target.
        /// </summary>
        public T2 ConvertBack<T2>(T value, object parameter)
        {
            throw new NotSupportedException();
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(T)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((T)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Reduces any value to a double by storing it in a CellValue and reading it back according to
    /// its value type.
    /// </summary>
    internal sealed class NumericConverter : IValueConverter<double>, IValueConverter
    {
        /// <summary>
        /// Empty gives 0 and booleans give 1 or 0; any value type not listed gives NaN. Dates use
        /// the workbook's 1904 setting and its engine's ExcelDateTimeCompatible flag when parameter
        /// is a Workbook; otherwise they use the 1900 system with compatibility on.
        /// </summary>
        public double Convert(object value, object parameter)
        {
            CellValue cv = new CellValue();
            cv.SetValue(value);

            switch (cv._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty: return 0;
                case GrapeCity.CalcEngine.ValueType.Boolean: return cv._boolean ? 1 : 0;
                case GrapeCity.CalcEngine.ValueType.Number: return cv._number;
                case GrapeCity.CalcEngine.ValueType.Date:
                    if (parameter is Workbook wb)
                    {
                        return CalcHelper.ToNumber(cv._date, wb.Date1904, wb._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible);
                    }

                    return CalcHelper.ToNumber(cv._date, false, true);
                case GrapeCity.CalcEngine.ValueType.Time: return CalcHelper.ToNumber(cv._timeSpan);
                case GrapeCity.CalcEngine.ValueType.Integer: return cv._integer;
            }

            return double.NaN;
        }

        /// <summary>
        /// Converting back is not supported and throws.
        /// </summary>
        public T2 ConvertBack<T2>(double value, object parameter)
        {
            throw new NotSupportedException();
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(double)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((double)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Builds a Pen from a string that holds brush tokens, a width and a dash style, reusing
    /// BrushConverter's tokenizer.
    /// </summary>
    internal sealed class PenConverter : BrushConverter, IValueConverter<Pen>, IValueConverter
    {
        public new Pen Convert(object value, object parameter)
        {
            Pen pen = new Pen();

            // The pen travels in Item2 of the tuple, so ParseToken can set its width and dash
            // style while the brush is built. The caller's parameter stays in Item1, where
            // GetWorkbook finds it.
            var brush = base.Convert(value, new Tuple<object, object>(parameter, pen));
            if (brush != null)
            {
                pen.Brush = brush;
                return pen;
            }

            // With no brush but a positive width, as for "1.5" alone, the pen gets a brush of the
            // PhColor theme color. With neither, the shared Pen.NoPen is returned.
            if (pen.Width > 0)
            {
                pen.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
                return pen;
            }
            return Pen.NoPen;
        }

        /// <summary>
        /// Writes the brush, the width in invariant culture and the dash style name, separated by
        /// spaces. The brush part comes from BrushConverter.ConvertBack, because a Brush argument
        /// does not match this method's Pen parameter. A brush that writes as null leaves the first
        /// field empty.
        /// </summary>
        public new T2 ConvertBack<T2>(Pen value, object parameter)
        {
            if (typeof(T2) == typeof(string))
            {
                string text = this.ConvertBack<string>(value.Brush, parameter) + " " + value.Width.ToString(SpreadsheetHelper.InvariantCultureInfo) + " " + value.DashStyle.ToString();
                return (T2)(object)text;
            }
            return default;
        }

        /// <summary>
        /// Unwraps nested tuples through Item2 to reach the pen set up by Convert; without one, the
        /// token is ignored.
        /// </summary>
        private protected override void ParseToken(string token, object parameter)
        {
            while (parameter is Tuple<object, object> tuple)
            {
                parameter = tuple.Item2;
            }

            if (parameter is not Pen pen)
            {
                return;
            }

            // Any number parsed in the invariant culture becomes the width; a later number
            // overwrites an earlier one.
            if (double.TryParse(token, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, SpreadsheetHelper.InvariantCultureInfo, out double result))
            {
                pen.Width = result;
                return;
            }

            // A non-numeric token that names a DashStyle member, ignoring case, sets the dash
            // style, and other tokens are dropped. Dash names that are also PatternType names
            // never reach this point, because Convert takes them as patterns first.
            if (!char.IsDigit(token[0]) && Enum.TryParse(token, true, out DashStyle dashStyle))
            {
                pen.DashStyle = dashStyle;
            }
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(Pen)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((Pen)value, parameter);
            return null;
        }
    }

    /// <summary>
    /// Builds a TextFormat from a string of words such as "bold 12 red Arial", or from a plain
    /// number taken as the font size.
    /// </summary>
    internal sealed class TextFormatConverter : IValueConverter<TextFormat>, IValueConverter
    {
        /// <summary>
        /// Tokens are split on space, no-break space and tab; each sets one property, and a later
        /// token overwrites an earlier one. Besides sizes, "bold" and "italic" (ignoring case) and
        /// brushes, any leftover token is the font name with '-' turned into spaces, so
        /// "Times-New-Roman" gives "Times New Roman". Null, blank strings and non-numeric
        /// non-strings give null.
        /// </summary>
        public TextFormat Convert(object value, object parameter)
        {
            if (value is string text)
            {
                TextFormat textFormat = new TextFormat();
                int index = 0;
                int length = text.Length;
                for (; index < length && char.IsWhiteSpace(text[index]); index++)
                {
                }

                if (index < length)
                {
                    char[] separators = new char[] { ' ', '\u00A0', '\t' };
                    do
                    {
                        int endIndex = text.IndexOfAny(separators, index);
                        if (endIndex < 0) endIndex = length;
                        var token = text.Substring(index, endIndex - index);
                        // A digit-led token parsed with NumberStyles.Any in the current culture
                        // becomes FontSize. One that fails to parse falls through to the bold,
                        // italic, brush and font-name checks.
                        if (char.IsDigit(token[0]) && double.TryParse(token, System.Globalization.NumberStyles.Any, null, out double size))
                        {
                            textFormat.FontSize = size;
                        }
                        else if (string.Equals(token, "bold", StringComparison.OrdinalIgnoreCase))
                        {
                            textFormat.Bold = true;
                        }
                        else if (string.Equals(token, "italic", StringComparison.OrdinalIgnoreCase))
                        {
                            textFormat.Italic = true;
                        }
                        else
                        {
                            // The brush converter is called without a workbook parameter. A
                            // non-null result becomes Fill, and anything else becomes the font
                            // name.
                            var brush = BuiltInConverters.BrushConverter.Convert(token, null);
                            if (brush != null)
                            {
                                textFormat.Fill = brush;
                            }
                            else
                            {
                                textFormat.FontName = token.Replace('-', ' ');
                            }
                        }
                        // The loop steps past the separator and any further whitespace; reaching
                        // length ends it.
                        index = endIndex;

                        for (index = index + 1; index < length; ++index)
                        {
                            if (!char.IsWhiteSpace(text[index]))
                                break;
                        }
                    } while (index >= 0 && index < length);
                    return textFormat;
                }
            }
            else if (CalcHelper.TryConvertToNumber(value, false, false, out double size))
            {
                TextFormat textFormat = new TextFormat();
                textFormat.FontSize = size;
                return textFormat;
            }
            return null;
        }

        /// <summary>
        /// Converting back is not supported and throws.
        /// </summary>
        public T2 ConvertBack<T2>(TextFormat value, object parameter)
        {
            throw new NotSupportedException();
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(TextFormat)) return Convert(value, parameter);
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter)
        {
            if (targetType == typeof(string)) return ConvertBack<string>((TextFormat)value, parameter);
            return null;
        }
    }
}
