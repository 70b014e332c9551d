/*
 * Converts style strings from report definitions into rendering enum values. The lookup tables are
 * built once in the static constructor, and the Parse methods read them. Several methods give null
 * or empty input a different result than an unrecognized string.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering
{
    public static class ParseUtils
    {
        /// <summary>
        /// These tables are filled only by the static constructor and are only read afterwards.
        /// </summary>
        private static readonly Dictionary<string, FontWeight> FontWeights;
        private static readonly Dictionary<string, FontDecoration> FontDecorations;
        private static readonly Dictionary<string, PenStyleEx?> DashStyles;
        private static readonly Dictionary<string, ImageAlignment> ImageAlignments;
        private static readonly Dictionary<string, TextAlignment> TextAlignments;
        private static readonly Dictionary<string, BorderDrawingStyle> BorderStyles;
        private static readonly Dictionary<string, BackgroundRepeatOption> BackgroundRepeatOptions;

        static ParseUtils()
        {
            // Shared by every table except BorderStyles, so "bold" and "BOLD" both find the "Bold"
            // entry.
            var comparer = StringComparer.InvariantCultureIgnoreCase;

            // Built without the comparer, so keys match with exact case: "Solid" is found, but
            // "solid" is not, and ParseBorderStyle turns the miss into None.
            BorderStyles = new Dictionary<string, BorderDrawingStyle>
            {
                { "Transparent", (BorderDrawingStyle) 255 },
                { "Solid", BorderDrawingStyle.Solid },
                { "Dotted", BorderDrawingStyle.Dotted },
                { "Dot", BorderDrawingStyle.Dotted },
                { "Dash", BorderDrawingStyle.Dashed },
                { "Dashed", BorderDrawingStyle.Dashed },
                { "Double", BorderDrawingStyle.Double },
                { "Groove", BorderDrawingStyle.Groove },
                { "Ridge", BorderDrawingStyle.Ridge },
                { "Inset", BorderDrawingStyle.Inset },
                { "WindowInset", BorderDrawingStyle.WindowInset },
                { "Outset", BorderDrawingStyle.Outset },
                { "DashDot", BorderDrawingStyle.DashDot },
                { "DashDotDot", BorderDrawingStyle.DashDotDot }
            };

            // Both names and numeric strings map to weights. There is no entry for "Normal" or
            // "400", so those strings miss and ParseFontWeight returns its Weight400 default.
            FontWeights = new Dictionary<string, FontWeight>(comparer)
            {
                {"Heavy", FontWeight.Weight900},
                {"900", FontWeight.Weight900},
                {"ExtraBold", FontWeight.Weight800},
                {"800", FontWeight.Weight800},
                {"Bolder", FontWeight.Bolder},
                {"Bold", FontWeight.Weight700},
                {"700", FontWeight.Weight700},
                {"SemiBold", FontWeight.Weight600},
                {"600", FontWeight.Weight600},
                {"Medium", FontWeight.Weight500},
                {"500", FontWeight.Weight500},
                {"Lighter", FontWeight.Lighter},
                {"Thin", FontWeight.Weight100},
                {"100", FontWeight.Weight100},
                {"ExtraLight", FontWeight.Weight200},
                {"200", FontWeight.Weight200},
                {"Light", FontWeight.Weight300},
                {"300", FontWeight.Weight300}
            };

            FontDecorations = new Dictionary<string, FontDecoration>(comparer)
            {
                {"Underline", FontDecoration.Underline},
                {"Linethrough", FontDecoration.LineThrough},
                {"Overline", FontDecoration.OverLine}
            };

            // "Transparent" and "None" map to null, the same result as empty input. Any string
            // with no entry, "Solid" included, becomes Solid in ParseDashStyle.
            DashStyles = new Dictionary<string, PenStyleEx?>(comparer)
            {
                {"Dashed", PenStyleEx.Dashed},
                {"Dotted", PenStyleEx.Dotted},
                {"DashDot", PenStyleEx.DashDot},
                {"DashDotDot", PenStyleEx.DashDotDot},
                {"Transparent", null},
                {"None", null}
            };

            TextAlignments = new Dictionary<string, TextAlignment>(comparer)
            {
                {"General", TextAlignment.General},
                {"Left", TextAlignment.Left},
                {"Justify", TextAlignment.Justify},
                {"Center", TextAlignment.Center},
                {"Right", TextAlignment.Right},
                {"Top", TextAlignment.Top},
                {"Middle", TextAlignment.Middle},
                {"Bottom", TextAlignment.Bottom}
            };

            // Only four keys exist, so "Left" or "Top" miss and give Default, the same result as
            // empty input.
            ImageAlignments = new Dictionary<string, ImageAlignment>(comparer)
            {
                {"Center", ImageAlignment.Center},
                {"Right", ImageAlignment.Right},
                {"Middle", ImageAlignment.Middle},
                {"Bottom", ImageAlignment.Bottom}
            };

            BackgroundRepeatOptions = new Dictionary<string, BackgroundRepeatOption>(comparer)
            {
                { "Repeat", BackgroundRepeatOption.Repeat },
                { "NoRepeat", BackgroundRepeatOption.NoRepeat },
                { "RepeatX", BackgroundRepeatOption.RepeatX },
                { "RepeatY", BackgroundRepeatOption.RepeatY }
            };
        }

        /// <summary>
        /// Empty input means Solid, while an unrecognized string means None. "None" itself has no
        /// entry, so it reaches None through the miss path.
        /// </summary>
        internal static BorderDrawingStyle ParseBorderStyle(string s)
        {
            if (string.IsNullOrEmpty(s))
                return BorderDrawingStyle.Solid;
            BorderDrawingStyle value;
            if (!BorderStyles.TryGetValue(s, out value))
                return BorderDrawingStyle.None;
            return value;
        }

        /// <summary>
        /// The caller's default covers both empty and unrecognized input. For example, "repeat-x"
        /// misses the "RepeatX" key and returns defaultValue.
        /// </summary>
        public static BackgroundRepeatOption ParseBackgroundRepeat(string s, BackgroundRepeatOption defaultValue)
        {
            if (string.IsNullOrEmpty(s))
                return defaultValue;
            BackgroundRepeatOption value;
            if (!BackgroundRepeatOptions.TryGetValue(s, out value))
                return defaultValue;
            return value;
        }

        public static FontStyle ParseFontStyle(string s)
        {
            // Only "italic" in any case yields Italic. A null string compares unequal, so it gives
            // Normal, as does "oblique".
            return string.Compare(s, "italic", StringComparison.InvariantCultureIgnoreCase) == 0 ? FontStyle.Italic : FontStyle.Normal;
        }

        /// <summary>
        /// Weight400 is the result for empty input, for misses, and for "Normal".
        /// </summary>
        public static FontWeight ParseFontWeight(string s)
        {
            if (string.IsNullOrEmpty(s))
                return FontWeight.Weight400;
            FontWeight value;
            if (!FontWeights.TryGetValue(s, out value))
                return FontWeight.Weight400;
            return value;
        }

        /// <summary>
        /// Each key is a single decoration, so a combined string such as "Underline Overline"
        /// misses and yields None.
        /// </summary>
        public static FontDecoration ParseFontDecoration(string s)
        {
            if (string.IsNullOrEmpty(s))
                return FontDecoration.None;
            FontDecoration value;
            if (!FontDecorations.TryGetValue(s, out value))
                return FontDecoration.None;
            return value;
        }

        /// <summary>
        /// This result has three kinds of value: null for empty input or a transparent or none
        /// style, the mapped dash style for a known key, and Solid for anything else.
        /// </summary>
        public static PenStyleEx? ParseDashStyle(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            PenStyleEx? value;
            if (!DashStyles.TryGetValue(s, out value))
                return PenStyleEx.Solid;
            return value;
        }

        /// <summary>
        /// Empty input gives Default, but an unrecognized string gives Other, so callers can tell a
        /// missing value from an unknown one.
        /// </summary>
        internal static TextAlignment ParseTextAlignment(string s)
        {
            if (string.IsNullOrEmpty(s))
                return TextAlignment.Default;
            TextAlignment value;
            if (!TextAlignments.TryGetValue(s, out value))
                return TextAlignment.Other;
            return value;
        }

        /// <summary>
        /// There is no separate result for unknown strings here: a miss falls back to Default, the
        /// same as empty input.
        /// </summary>
        internal static ImageAlignment ParseImageAlignment(string s)
        {
            if (string.IsNullOrEmpty(s))
                return ImageAlignment.Default;
            ImageAlignment value;
            if (!ImageAlignments.TryGetValue(s, out value))
                return ImageAlignment.Default;
            return value;
        }
    }
}
