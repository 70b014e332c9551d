/*
 * Parses a CSS color string into an RGBA color and returns null for any form it cannot read. A
 * named color is first replaced by the string the named-color lookup returns for it, when it
 * returns one. The result is then tested for transparency, then as hex, then as rgba() and rgb().
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RgbaNativeColorFactory
    {
        public static IRgbaNativeColor _buildRgbaNativeColorFromCss(string cssColor)
        {
            string namedColor = _NamedNativeColor._namedNativeColor._toCssRgbaColor(cssColor);
            string color = namedColor != null ? namedColor : cssColor;

            // Only this test lowercases the text, so the "#", "rgba(" and "rgb(" prefix tests
            // below are case-sensitive. Transparent strings become fully transparent black.
            if (_NativeColorUtility._isStringColorTransparent(StringExtension.toLowerCase(color)))
            {
                return new _RgbaNativeColor(0, 0, 0, 0);
            }

            // color is #RGB or #RRGGBB
            if (StringExtension.indexOf(color, "#") == 0)
            {
                // color is #RGB
                if (color.Length == 4)
                {
                    // Each short-form digit is doubled, so "#f80" is read as ff, 88 and 00, giving
                    // (255, 136, 0).
                    return new _RgbaNativeColor(
                        Functions.parseInt(StringExtension.charAt(color, 1) + StringExtension.charAt(color, 1), 16),
                        Functions.parseInt(StringExtension.charAt(color, 2) + StringExtension.charAt(color, 2), 16),
                        Functions.parseInt(StringExtension.charAt(color, 3) + StringExtension.charAt(color, 3), 16),
                        1);
                }

                // color is #RRGGBB
                if (color.Length >= 7)
                {
                    // Only the six digits after # are read, so longer strings ignore the rest;
                    // lengths from 1 to 6 other than 4 return null.
                    return new _RgbaNativeColor(
                        Functions.parseInt(StringExtension.substr(color, 1, 2), 16),
                        Functions.parseInt(StringExtension.substr(color, 3, 2), 16),
                        Functions.parseInt(StringExtension.substr(color, 5, 2), 16),
                        1);
                }

                return null;
            }

            // color is rgba(r, g, b, a) or rgb(r, g, b)
            if (StringExtension.indexOf(color, "rgba(") == 0 && StringExtension.indexOf(color, ")") == color.Length - 1)
            {
                // The text between "rgba(" and the closing parenthesis must split on commas into
                // exactly four parts. The first ")" must also be the last character, so text after
                // it is rejected.
                List<string> rgba = StringExtension.split(StringExtension.substring(color, 5, color.Length - 1), ",");
                if (rgba.Count == 4)
                {
                    return new _RgbaNativeColor(
                        Functions.parseInt(ArrayExtension.get<string>(rgba, 0), 10),
                        Functions.parseInt(ArrayExtension.get<string>(rgba, 1), 10),
                        Functions.parseInt(ArrayExtension.get<string>(rgba, 2), 10),
                        Functions.parseFloat(ArrayExtension.get<string>(rgba, 3)));
                }
                else
                {
                    return null;
                }
            }

            if (StringExtension.indexOf(color, "rgb(") == 0 && StringExtension.indexOf(color, ")") == color.Length - 1)
            {
                // Same rules as the rgba() case, with three parts and alpha fixed at 1.
                List<string> rgb = StringExtension.split(StringExtension.substring(color, 4, color.Length - 1), ",");
                if (rgb.Count == 3)
                {
                    return new _RgbaNativeColor(
                        Functions.parseInt(ArrayExtension.get<string>(rgb, 0), 10),
                        Functions.parseInt(ArrayExtension.get<string>(rgb, 1), 10),
                        Functions.parseInt(ArrayExtension.get<string>(rgb, 2), 10),
                        1);
                }
                else
                {
                    return null;
                }
            }

            return null;
        }
    }
}
