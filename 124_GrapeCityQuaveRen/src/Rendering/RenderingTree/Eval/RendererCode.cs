/*
 * Wraps a report theme for expression evaluation and derives tinted or shaded colors from its
 * palette. ThemeEval passes the theme's fonts, images and constants through unchanged but routes
 * colors through ColorsEval. Its two-index indexer maps a derivation number and a base color index
 * to a color string. Tints and shades are computed channel by channel on the parsed base color and
 * formatted as #RRGGBB, which drops any alpha.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rdl.Themes;
using ColorTranslator = GrapeCity.QuaveRen.Rendering.Tools.ColorTranslator;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Eval
{
    internal class ThemeEval
    {
        private readonly Theme _theme;
        private readonly Colors _colors;

        public ThemeEval(Theme theme)
        {
            _theme = theme;
            _colors = new ColorsEval(_theme.Colors);
        }
        public Colors Colors { get { return _colors; } }
        public Fonts Fonts { get { return _theme.Fonts; } }
        public Images Images { get { return _theme.Images; } }
        public ConstantsCollection Constants { get { return _theme.Constants; } }

        /// <summary>
        /// Name lookup for when the theme is addressed as an object; names match case-sensitively,
        /// and any name other than the four listed yields null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "Colors":
                        return this.Colors;
                    case "Fonts":
                        return this.Fonts;
                    case "Images":
                        return this.Images;
                    case "Constants":
                        return this.Constants;
                }
                return null;
            }
        }
    }
    internal class ColorsEval : Colors
    {
        public ColorsEval(Colors colors) : base(colors) { }

        public string this[int derivation, int baseColorIndex]
        {
            get { return GetDerivedColor(this, derivation, baseColorIndex); }
        }

        internal static string GetDerivedColor(Colors colors, int derivation, int baseColorIndex)
        {
            // Derivation numbers follow ColorDerivation order, 0 for Base through 5 for
            // Shade50Percent; a number outside that range yields null without reading the palette.
            if (derivation < (int)ColorDerivation.Base || derivation > (int)ColorDerivation.Shade50Percent) return null;
            return GetDerivedColor(colors[baseColorIndex], (ColorDerivation)derivation);
        }

        private enum ColorDerivation
        {
            Base, Tint20Percent, Tint40Percent, Tint60Percent, Shade75Percent, Shade50Percent
        }

        private static string GetDerivedColor(string baseColor, ColorDerivation derivation)
        {
            // A null or empty base color comes back as it is, and Base returns the original
            // string, so only tints and shades are reformatted as uppercase #RRGGBB.
            if (string.IsNullOrEmpty(baseColor)) return baseColor;
            Color color = ColorTranslator.FromHtml(baseColor), derivedColor = color;
            switch (derivation)
            {
                case ColorDerivation.Tint20Percent:
                    derivedColor = Lighten(color, 0.75f);
                    break;
                case ColorDerivation.Tint40Percent:
                    derivedColor = Lighten(color, 0.5f);
                    break;
                case ColorDerivation.Tint60Percent:
                    derivedColor = Lighten(color, 0.25f);
                    break;
                case ColorDerivation.Shade75Percent:
                    derivedColor = Darken(color, 0.25f);
                    break;
                case ColorDerivation.Shade50Percent:
                    derivedColor = Darken(color, 0.5f);
                    break;
                case ColorDerivation.Base:
                    return baseColor;
            }
            return $"#{derivedColor.R:X2}{derivedColor.G:X2}{derivedColor.B:X2}";
        }

        /// <summary>
        /// Scales each channel toward zero: 200 with percent 0.25 becomes 200 - 50 = 150.
        /// </summary>
        private static Color Darken(Color color, float percent)
        {
            return Color.FromArgb
            (
                Convert.ToInt32(color.R - color.R * percent),
                Convert.ToInt32(color.G - color.G * percent),
                Convert.ToInt32(color.B - color.B * percent)
            );
        }

        /// <summary>
        /// Moves each channel toward 255 by the given share of the remaining distance: 100 with
        /// percent 0.75 becomes 155 * 0.75 + 100 = 216.25, rounded to 216, so a smaller percent
        /// stays closer to the base.
        /// </summary>
        private static Color Lighten(Color color, float percent)
        {
            return Color.FromArgb
            (
                Convert.ToInt32((255 - color.R) * percent + color.R),
                Convert.ToInt32((255 - color.G) * percent + color.G),
                Convert.ToInt32((255 - color.B) * percent + color.B)
            );
        }
    }
}
