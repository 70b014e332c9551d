/*
 * Turns report style values into CSS values: font style, font weight, text decoration and color
 * strings. Empty input gets a fixed fallback for each value. The cross-browser methods combine
 * TextDecoration, TextDecorationLine and TextDecorationStyle into a standard declaration plus
 * -moz- and -webkit- prefixed copies, formatted with the invariant culture.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Tools
{
    internal static class CssConvert
    {
        /// <summary>
        /// Any non-empty value is passed through lower-cased; null or empty becomes "normal".
        /// </summary>
        public static string FontStyle(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value.ToLowerInvariant();
            }
            return "normal";
        }

        /// <summary>
        /// "Normal" and "Bold" are matched by name first. Any other value is parsed as a FontWeight
        /// name or number, ignoring case, and Enum.Parse throws for text it cannot match. Example:
        /// "600" becomes "600" and "400" becomes "normal".
        /// </summary>
        public static string FontWeight(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Equals("Normal", StringComparison.OrdinalIgnoreCase))
            {
                return "normal";
            }
            if (value.Equals("Bold", StringComparison.OrdinalIgnoreCase))
            {
                return "700";
            }
            var fontWeight = (int)Enum.Parse(typeof(FontWeight), value, true);
            if (fontWeight == 400)
            {
                return "normal";
            }
            string numericValue = Convert.ToString(fontWeight, CultureInfo.InvariantCulture);
            // Weights of 0 or 1000 fall back to the lower-cased input text instead of a number.
            if (numericValue == string.Empty || numericValue == "0" || numericValue == "1000")
            {
                return value.ToLowerInvariant();
            }
            return numericValue.ToLowerInvariant();
        }

        /// <summary>
        /// "doubleunderline" is checked before any other form and maps to plain "underline",
        /// because CSS shows the doubled line through text-decoration-style. "linethrough" gains
        /// its hyphen, and any other value is lower-cased as it stands.
        /// </summary>
        public static string TextDecoration(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "none";
            }
            if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "underline";
            }
            if (value.IndexOf("linethrough", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "line-through";
            }
            return value.ToLowerInvariant();
        }

        /// <summary>
        /// Empty input gives an empty string, with no declaration at all. Any value containing
        /// "underline", double included, also gets line and style declarations and turns off
        /// skip-ink. "DoubleUnderline", for example, yields text-decoration:underline, the three
        /// text-decoration-line:underline copies, the three text-decoration-style:double copies and
        /// text-decoration-skip-ink:none.
        /// </summary>
        public static string TextDecorationCrossBrowser(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            var result = new StringBuilder();
            result.Append(string.Format(CultureInfo.InvariantCulture, "text-decoration:{0};", TextDecoration(value)));
            if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                result.Append(TextDecorationCrossBrowserLine(value));
                result.Append(TextDecorationCrossBrowserStyle(value));
                result.Append(string.Format(CultureInfo.InvariantCulture, "text-decoration-skip-ink:none;"));
            }
            return result.ToString();
        }

        /// <summary>
        /// Uses the same mapping as TextDecoration, so the line value written always matches the
        /// text-decoration value.
        /// </summary>
        public static string TextDecorationLine(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "none";
            }
            if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "underline";
            }
            if (value.IndexOf("linethrough", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "line-through";
            }
            return value.ToLowerInvariant();
        }

        /// <summary>
        /// Writes only for values containing "underline", including "doubleunderline"; anything
        /// else gives an empty string.
        /// </summary>
        public static string TextDecorationCrossBrowserLine(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                string textDecorationLine = TextDecorationLine(value);
                return string.Format(CultureInfo.InvariantCulture, "text-decoration-line:{0};", textDecorationLine) +
                string.Format(CultureInfo.InvariantCulture, "-moz-text-decoration-line:{0};", textDecorationLine) +
                string.Format(CultureInfo.InvariantCulture, "-webkit-text-decoration-line:{0};", textDecorationLine);
            }
            return string.Empty;
        }

        /// <summary>
        /// "double" for a double underline, "solid" for a plain underline, and "unset" for
        /// everything else, including empty input.
        /// </summary>
        public static string TextDecorationStyle(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "unset";
            }
            if (value.IndexOf("doubleunderline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "double";
            }
            if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return "solid";
            }
            return "unset";
        }

        public static string TextDecorationCrossBrowserStyle(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            if (value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1)
            {
                string textDecorationStyle = TextDecorationStyle(value);
                return string.Format(CultureInfo.InvariantCulture, "text-decoration-style:{0};", textDecorationStyle) +
                    string.Format(CultureInfo.InvariantCulture, "-moz-text-decoration-style:{0};", textDecorationStyle) +
                    string.Format(CultureInfo.InvariantCulture, "-webkit-text-decoration-style:{0};", textDecorationStyle);
            }
            return string.Empty;
        }

        /// <summary>
        /// Empty input, "transparent", or any value containing "none" becomes "transparent". A
        /// value ToColor cannot turn into a color is returned unchanged. Otherwise an opaque color
        /// is written as rgb(...), and a translucent one as rgba(...) with alpha scaled to 0–1,
        /// e.g. A = 51 gives 0.2.
        /// </summary>
        public static string Color(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "transparent";
            }

            var lowerValue = value.ToLowerInvariant();

            // The "none" test uses Contains, so any value with that text inside it is treated as
            // transparent.
            if (lowerValue.Equals("transparent") || lowerValue.Contains("none"))
            {
                return "transparent";
            }

            var drawColor = ColorExtension.ToColor(lowerValue);
            if (drawColor.IsEmpty)
            {
                return value;
            }

            if (drawColor.A >= byte.MaxValue)
            {
                return string.Format(CultureInfo.InvariantCulture, "rgb({0},{1},{2})", drawColor.R, drawColor.G, drawColor.B);
            }

            return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", drawColor.R, drawColor.G, drawColor.B, drawColor.A / 255.0f);
        }
    }
}
