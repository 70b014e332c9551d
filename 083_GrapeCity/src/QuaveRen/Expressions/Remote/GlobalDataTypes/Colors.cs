using System;
using System.Drawing;
using GrapeCity.QuaveRen.Diagnostics;

// Disable warning CS1591 Missing XML comment for publicly visible type or member 'Type_or_Member'
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Provides theme style colors for calculating expressions.
    /// </summary>
    /// <example>Use a collection in a standard dot notation expression.
    /// This example sets a line color to the Light1 theme color.
    /// <code lang="vbnet">line.lineColor = Theme.Colors("Light1")
    /// </code>
    /// <code lang="vbnet">line.lineColor = Theme.Colors.Light1
    /// </code>
    /// </example>
    [Serializable]
    public class Colors
    {
        /// <summary>
        /// Length of _colors; it must equal the number of BaseColor members, so valid base indices
        /// are 0 to 11.
        /// </summary>
        private const int BaseColorCount = 12;
        /// <summary>
        /// Number of ColorDerivation members; valid derivation indices are 0 to 5.
        /// </summary>
        private const int ColorDerivationCount = 6;
        private string[] _colors;

        /// <summary>
        /// Each value is the slot in _colors, so reordering members changes what both name and
        /// index lookups return.
        /// </summary>
        public enum BaseColor
        {
            /// <summary>
            /// Dark1
            /// </summary>
            Dark1 = 0,
            /// <summary>
            /// Light1
            /// </summary>
            Light1 = 1,
            /// <summary>
            /// Dark2
            /// </summary>
            Dark2 = 2,
            /// <summary>
            /// Light2 
            /// </summary>
            Light2 = 3,
            /// <summary>
            /// Accent1
            /// </summary>
            Accent1 = 4,
            /// <summary>
            /// Accent2 
            /// </summary>
            Accent2 = 5,
            /// <summary>
            /// Accent3
            /// </summary>
            Accent3 = 6,
            /// <summary>
            /// Accent4
            /// </summary>
            Accent4 = 7,
            /// <summary>
            /// Accent5
            /// </summary>
            Accent5 = 8,
            /// <summary>
            /// Accent6
            /// </summary>
            Accent6 = 9,
            /// <summary>
            /// Hyperlink
            /// </summary>
            Hyperlink = 10,
            /// <summary>
            /// HyperlinkFollowed 
            /// </summary>
            HyperlinkFollowed = 11
        }

        /// <summary>
        /// Tints move toward white and shades toward black. Tint20Percent blends 75% of the way to
        /// white, and Shade75Percent removes 25% of each channel.
        /// </summary>
        private enum ColorDerivation
        {
            Base = 0,
            Tint20Percent = 1,
            Tint40Percent = 2,
            Tint60Percent = 3,
            Shade75Percent = 4,
            Shade50Percent = 5
        }

        /// <summary>
        /// Constructor for Colors.
        /// </summary>
        public Colors()
        {
            _colors = new string[BaseColorCount];
        }

        /// <summary>
        /// Copies the base colors of another instance (the theme accessor's derived colors start from the theme's).
        /// </summary>
        protected Colors(Colors colors) : this()
        {
            colors._colors.CopyTo(_colors, 0);
        }

        /// <summary>
        /// Dark1 color.
        /// </summary>
        public string Dark1
        {
            get { return _colors[(int)BaseColor.Dark1]; }
            set { _colors[(int)BaseColor.Dark1] = value; }
        }
        /// <summary>
        /// Light1 color.
        /// </summary>
        public string Light1
        {
            get { return _colors[(int)BaseColor.Light1]; }
            set { _colors[(int)BaseColor.Light1] = value; }
        }
        /// <summary>
        /// Dark2 color.
        /// </summary>
        public string Dark2
        {
            get { return _colors[(int)BaseColor.Dark2]; }
            set { _colors[(int)BaseColor.Dark2] = value; }
        }
        /// <summary>
        /// Light2 color.
        /// </summary>
        public string Light2
        {
            get { return _colors[(int)BaseColor.Light2]; }
            set { _colors[(int)BaseColor.Light2] = value; }
        }
        /// <summary>
        /// Accent1 color.
        /// </summary>
        public string Accent1
        {
            get { return _colors[(int)BaseColor.Accent1]; }
            set { _colors[(int)BaseColor.Accent1] = value; }
        }
        /// <summary>
        /// Accent2 color.
        /// </summary>
        public string Accent2
        {
            get { return _colors[(int)BaseColor.Accent2]; }
            set { _colors[(int)BaseColor.Accent2] = value; }
        }
        /// <summary>
        /// Accent3 color.
        /// </summary>
        public string Accent3
        {
            get { return _colors[(int)BaseColor.Accent3]; }
            set { _colors[(int)BaseColor.Accent3] = value; }
        }
        /// <summary>
        /// Accent4 color.
        /// </summary>
        public string Accent4
        {
            get { return _colors[(int)BaseColor.Accent4]; }
            set { _colors[(int)BaseColor.Accent4] = value; }
        }
        /// <summary>
        /// Accent5 color.
        /// </summary>
        public string Accent5
        {
            get { return _colors[(int)BaseColor.Accent5]; }
            set { _colors[(int)BaseColor.Accent5] = value; }
        }
        /// <summary>
        /// Accent6 color.
        /// </summary>
        public string Accent6
        {
            get { return _colors[(int)BaseColor.Accent6]; }
            set { _colors[(int)BaseColor.Accent6] = value; }
        }
        /// <summary>
        /// Hyperlink color.
        /// </summary>
        public string Hyperlink
        {
            get { return _colors[(int)BaseColor.Hyperlink]; }
            set { _colors[(int)BaseColor.Hyperlink] = value; }
        }
        /// <summary>
        /// HyperlinkFollowed
        /// </summary>
        public string HyperlinkFollowed
        {
            get { return _colors[(int)BaseColor.HyperlinkFollowed]; }
            set { _colors[(int)BaseColor.HyperlinkFollowed] = value; }
        }


        /// <summary>
        /// Indexer method for accessing theme colors by name.
        /// </summary>
        /// <param name="name">A string name of a theme color.</param>
        /// <returns>A string hex color value.</returns>
        public string this[string name]
        {
            get
            {
                try
                {
                    // Parsing ignores case, and a numeric string also parses, e.g. "4" gives
                    // Accent1. Unknown names raise ArgumentException, which is traced before null
                    // is returned.
                    var color = (BaseColor)Enum.Parse(typeof(BaseColor), name, true);
                    return _colors[(int)color];
                }
                catch (ArgumentException e)
                {
                    DiagContext.Data.TraceError("Unable to locate color named '" + name + "' Exception: " + e);
                }
                return null;
            }
        }

        /// <summary>
        /// Indexer method for accesing theme colors by base index.
        /// </summary>
        /// <param name="baseColorIndex">Index value from 0 - 11 that identifies a specific theme color.</param>
        /// <returns>A string hex color value.</returns>
        public string this[int baseColorIndex]
        {
            get
            {
                // Out-of-range indices are traced and give null, not an exception.
                if (baseColorIndex < 0 || baseColorIndex >= BaseColorCount)
                {
                    DiagContext.Data.TraceError("Invalid baseColorIndex: " + baseColorIndex);
                    return null;
                }
                return _colors[baseColorIndex];
            }
        }

        /// <summary>
        /// Indexer method for accesing theme colors by derivation index.
        /// </summary>
        /// <param name="derivation">The derivation index value (0 - 5).</param>
        /// <param name="baseColorIndex">The base color index to derive from (0 - 11).</param>
        /// <returns>The color identified by result of derivation.</returns>
        public string this[int derivation, int baseColorIndex]
        {
            get
            {
                if (derivation < 0 || derivation >= ColorDerivationCount)
                {
                    DiagContext.Data.TraceError("Invalid derivation index: " + derivation);
                    return null;
                }
                // The base index is checked by the single-index indexer, and an invalid one gives
                // null, which GetDerivedColor passes straight through.
                string baseColor = this[baseColorIndex];
                return GetDerivedColor(baseColor, (ColorDerivation)derivation);
            }
        }

        private static string GetDerivedColor(string baseColor, ColorDerivation derivation)
        {
            // Unset theme slots stay null or empty instead of reaching ColorTranslator.
            if (string.IsNullOrEmpty(baseColor))
                return baseColor;

            // Accepts HTML forms such as "#4F81BD" as well as known colour names.
            var cln = ColorTranslator.FromHtml(baseColor);
            var derived = cln;
            switch (derivation)
            {
                case ColorDerivation.Tint20Percent:
                    derived = Lighten(cln, 0.75f);
                    break;
                case ColorDerivation.Tint40Percent:
                    derived = Lighten(cln, 0.5f);
                    break;
                case ColorDerivation.Tint60Percent:
                    derived = Lighten(cln, 0.25f);
                    break;
                case ColorDerivation.Shade75Percent:
                    derived = Darken(cln, 0.25f);
                    break;
                case ColorDerivation.Shade50Percent:
                    derived = Darken(cln, 0.5f);
                    break;
                // Base returns the stored string as is, so its original spelling is not re-encoded
                // by ToHtml.
                case ColorDerivation.Base:
                    return baseColor;
            }
            // Derived colours are built with FromArgb and are not named colours, so they come out
            // as "#RRGGBB".
            return ColorTranslator.ToHtml(derived);
        }

        private static Color Darken(Color color, float percent)
        {
            // Scales each channel toward 0; R=200 with 0.25 gives 150. Alpha is always 255 in the
            // result.
            return Color.FromArgb(Convert.ToInt32(color.R - (color.R * percent)),
                Convert.ToInt32(color.G - (color.G * percent)),
                Convert.ToInt32(color.B - (color.B * percent)));
        }

        private static Color Lighten(Color color, float percent)
        {
            // Moves each channel toward 255; R=100 with 0.75 gives 100+155*0.75=216.25, which
            // rounds to 216.
            return Color.FromArgb(Convert.ToInt32(((255 - color.R) * percent) + color.R),
                Convert.ToInt32(((255 - color.G) * percent) + color.G),
                Convert.ToInt32(((255 - color.B) * percent) + color.B));
        }
    }
}
