/*
 * Turns style strings from the report model into drawing enums through static lookup tables that
 * ignore case. There is one table per parser, except for font style and decoration, which test the
 * text directly. Each parser picks its own fallback, and empty input and unknown input may give
 * different results. No input is trimmed, so a value with a stray space counts as unknown. The
 * tables are filled during static initialization and never changed, so the parsers need no setup
 * before use.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class StyleParsers
    {
        /// <summary>
        /// Keys compare with InvariantCultureIgnoreCase, so "dashed" and "DASHED" both map to
        /// Dashed. Dot and Dotted map to the same value, and so do Dash and Dashed. Transparent
        /// maps to a cast raw value rather than a named member.
        /// </summary>
        private static readonly Dictionary<string, GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle> borderStyles = new Dictionary<string, BorderDrawingStyle>(StringComparer.InvariantCultureIgnoreCase)
        {
            {
                "Transparent",
                ((GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)255)
            },
            {
                "Solid",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Solid
            },
            {
                "Dotted",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dotted
            },
            {
                "Dot",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dotted
            },
            {
                "Dash",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dashed
            },
            {
                "Dashed",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dashed
            },
            {
                "Double",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Double
            },
            {
                "Groove",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Groove
            },
            {
                "Ridge",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Ridge
            },
            {
                "Inset",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Inset
            },
            {
                "WindowInset",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.WindowInset
            },
            {
                "Outset",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Outset
            },
            {
                "DashDot",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.DashDot
            },
            {
                "DashDotDot",
                GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.DashDotDot
            }
        };

        /// <summary>
        /// There are only four keys. Left, Top or any other name misses the table, and
        /// ParseImageAlignment returns Default.
        /// </summary>
        private static readonly Dictionary<string, GrapeCity.QuaveRen.Rendering.ImageAlignment> imageAlignments = new Dictionary<string, GrapeCity.QuaveRen.Rendering.ImageAlignment>(StringComparer.InvariantCultureIgnoreCase) { { "Center", GrapeCity.QuaveRen.Rendering.ImageAlignment.Center }, { "Right", GrapeCity.QuaveRen.Rendering.ImageAlignment.Right }, { "Middle", GrapeCity.QuaveRen.Rendering.ImageAlignment.Middle }, { "Bottom", GrapeCity.QuaveRen.Rendering.ImageAlignment.Bottom } };

        /// <summary>
        /// Holds four names that match regardless of case. A hyphenated form such as "Repeat-X" is
        /// not a key, so it falls back to the caller's default.
        /// </summary>
        private static readonly Dictionary<string, GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption> backgroundRepeats = new Dictionary<string, BackgroundRepeatOption>(StringComparer.InvariantCultureIgnoreCase) { { "Repeat", GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption.Repeat }, { "NoRepeat", GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption.NoRepeat }, { "RepeatX", GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption.RepeatX }, { "RepeatY", GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption.RepeatY } };

        /// <summary>
        /// Each weight is keyed both by name and by its number written as text, so "Bold" and "700"
        /// give the same value. Numbers are looked up as strings, not parsed, so "650" or "700.0"
        /// misses the table and becomes Normal.
        /// </summary>
        private static readonly Dictionary<string, GrapeCity.QuaveRen.Drawing.FontWeight> fontWeights = new Dictionary<string, GrapeCity.QuaveRen.Drawing.FontWeight>(StringComparer.InvariantCultureIgnoreCase) { { "Bolder", (GrapeCity.QuaveRen.Drawing.FontWeight)1000 }, { "1000", (GrapeCity.QuaveRen.Drawing.FontWeight)1000 }, { "Heavy", (GrapeCity.QuaveRen.Drawing.FontWeight)900 }, { "900", (GrapeCity.QuaveRen.Drawing.FontWeight)900 }, { "ExtraBold", (GrapeCity.QuaveRen.Drawing.FontWeight)800 }, { "800", (GrapeCity.QuaveRen.Drawing.FontWeight)800 }, { "Bold", (GrapeCity.QuaveRen.Drawing.FontWeight)700 }, { "700", (GrapeCity.QuaveRen.Drawing.FontWeight)700 }, { "SemiBold", (GrapeCity.QuaveRen.Drawing.FontWeight)600 }, { "600", (GrapeCity.QuaveRen.Drawing.FontWeight)600 }, { "Medium", (GrapeCity.QuaveRen.Drawing.FontWeight)500 }, { "500", (GrapeCity.QuaveRen.Drawing.FontWeight)500 }, { "Normal", (GrapeCity.QuaveRen.Drawing.FontWeight)400 }, { "400", (GrapeCity.QuaveRen.Drawing.FontWeight)400 }, { "Light", (GrapeCity.QuaveRen.Drawing.FontWeight)300 }, { "300", (GrapeCity.QuaveRen.Drawing.FontWeight)300 }, { "ExtraLight", (GrapeCity.QuaveRen.Drawing.FontWeight)200 }, { "200", (GrapeCity.QuaveRen.Drawing.FontWeight)200 }, { "Thin", (GrapeCity.QuaveRen.Drawing.FontWeight)100 }, { "100", (GrapeCity.QuaveRen.Drawing.FontWeight)100 },
            { "Lighter", (GrapeCity.QuaveRen.Drawing.FontWeight)0 },
            { "0", (GrapeCity.QuaveRen.Drawing.FontWeight)0 }
        };

        /// <summary>
        /// Values are nullable: Transparent and None map to null, which is a different result from
        /// a name that is not in the table. Only Dashed and Dotted are keys here, so the shorter
        /// Dash or Dot, which borderStyles accepts, reaches Solid in ParseDashStyle.
        /// </summary>
        private static readonly Dictionary<string, PenStyleEx?> penStyles = new Dictionary<string, PenStyleEx?>(StringComparer.InvariantCultureIgnoreCase) { { "Dashed", PenStyleEx.Dash }, { "Dotted", PenStyleEx.Dot }, { "DashDot", PenStyleEx.DashDot }, { "DashDotDot", PenStyleEx.DashDotDot }, { "Transparent", null }, { "None", null } };

        /// <summary>
        /// Null or empty input gives Solid, while a non-empty name missing from the table gives
        /// None. For example, "" gives Solid but "Wavy" gives None.
        /// </summary>
        internal static GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle ParseBorderStyle(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (!borderStyles.TryGetValue(s, out var value))
                {
                    return GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.None;
                }
                return value;
            }
            return GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Solid;
        }

        /// <summary>
        /// Empty input and an unknown name both return defaultValue, so the caller chooses the
        /// fallback. "repeatx" matches RepeatX because case is ignored.
        /// </summary>
        public static GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption ParseBackgroundRepeat(string s, GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption defaultValue)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (!backgroundRepeats.TryGetValue(s, out var value))
                {
                    return defaultValue;
                }
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Only the whole word italic, in any case, gives Italic. Null, "oblique", or "italic "
        /// with a trailing space all give Normal, because string.Equals returns false for a null
        /// argument.
        /// </summary>
        public static GrapeCity.QuaveRen.Drawing.FontStyle ParseFontStyle(string s)
        {
            if ("italic".Equals(s, StringComparison.InvariantCultureIgnoreCase))
            {
                return GrapeCity.QuaveRen.Drawing.FontStyle.Italic;
            }
            return GrapeCity.QuaveRen.Drawing.FontStyle.Normal;
        }

        /// <summary>
        /// Empty and unknown input both fall back to Normal. For example, "Bolder" gives 1000 but
        /// "Boldest" gives Normal.
        /// </summary>
        public static GrapeCity.QuaveRen.Drawing.FontWeight ParseFontWeight(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (!fontWeights.TryGetValue(s, out var value))
                {
                    return GrapeCity.QuaveRen.Drawing.FontWeight.Normal;
                }
                return value;
            }
            return GrapeCity.QuaveRen.Drawing.FontWeight.Normal;
        }

        public static GrapeCity.QuaveRen.Drawing.FontDecoration ParseFontDecoration(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return GrapeCity.QuaveRen.Drawing.FontDecoration.None;
            }
            // Starts from 0 and ORs in one flag for each keyword found, so several decorations
            // combine.
            GrapeCity.QuaveRen.Drawing.FontDecoration fontDecoration = (GrapeCity.QuaveRen.Drawing.FontDecoration)0;
            // Lowercasing makes the Contains checks ignore case. "Underline, Overline" gives
            // Underline | Overline, and "line-through" with a hyphen does not contain
            // "linethrough". A non-empty string containing none of the three words returns the 0
            // built above.
            s = s.ToLowerInvariant();
            if (s.Contains("underline"))
            {
                fontDecoration |= GrapeCity.QuaveRen.Drawing.FontDecoration.Underline;
            }
            if (s.Contains("linethrough"))
            {
                fontDecoration |= GrapeCity.QuaveRen.Drawing.FontDecoration.Linethrough;
            }
            if (s.Contains("overline"))
            {
                fontDecoration |= GrapeCity.QuaveRen.Drawing.FontDecoration.Overline;
            }
            return fontDecoration;
        }

        /// <summary>
        /// Null or empty input returns null, and a known name returns its table value, which is
        /// null for Transparent and None. Any other text returns Solid: "Solid" is not a key, so it
        /// reaches Solid through this fallback.
        /// </summary>
        public static PenStyleEx? ParseDashStyle(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (!penStyles.TryGetValue(s, out var value))
                {
                    return PenStyleEx.Solid;
                }
                return value;
            }
            return null;
        }

        /// <summary>
        /// Empty input and unknown input both give Default. "middle" matches Middle because case is
        /// ignored.
        /// </summary>
        internal static GrapeCity.QuaveRen.Rendering.ImageAlignment ParseImageAlignment(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                if (!imageAlignments.TryGetValue(s, out var value))
                {
                    return GrapeCity.QuaveRen.Rendering.ImageAlignment.Default;
                }
                return value;
            }
            return GrapeCity.QuaveRen.Rendering.ImageAlignment.Default;
        }
    }
}
