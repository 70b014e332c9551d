/*
 * Exposes a theme's colors, fonts, images and constants, either as properties or by name through a
 * string indexer. It wraps the colors so that a tint or shade of any base color can be read with
 * two integer indexes. Derived colors are computed from the base color's RGB channels and returned
 * as a #RRGGBB string.
 */
using GrapeCity.QuaveRen.Rdl.Themes;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class ThemeAccessor
    {
        private readonly Theme _theme;
        private readonly Colors _colors;

        public ThemeAccessor(Theme theme)
        {
            _theme = theme;
            // The theme must not be null. Its colors are wrapped once here, so every reader shares
            // the same derivation indexer.
            _colors = new ThemeColors(_theme.Colors);
        }

        public Colors Colors => _colors;

        public Fonts Fonts => _theme.Fonts;

        public Images Images => _theme.Images;

        public ConstantsCollection Constants => _theme.Constants;

        public object this[string name]
        {
            get
            {
                // Names match the property names exactly and case-sensitively. Any other name, for
                // example "colors", returns null.
                switch (name)
                {
                    case nameof(Colors):
                        return Colors;
                    case nameof(Fonts):
                        return Fonts;
                    case nameof(Images):
                        return Images;
                    case nameof(Constants):
                        return Constants;
                    default:
                        return null;
                }
            }
        }
    }

    internal class ThemeColors : Colors
    {
        public ThemeColors(Colors colors)
            :base(colors)
        {
        }

        public string this[int derivation, int baseColorIndex] => DeriveColor(this, derivation, baseColorIndex);

        internal static string DeriveColor(Colors colors, int derivation, int baseColorIndex)
        {
            // Only indexes 0 to 5, the members of ColorDerivation, are accepted. Any other index
            // logs an error and yields null instead of throwing.
            if (derivation >= 0 && derivation < 6)
                return GetDerivedColor(colors[baseColorIndex], (ColorDerivation)derivation);

            System.Diagnostics.Trace.TraceError("Invalid derivation index: " + derivation);
            return null;
        }

        private static string GetDerivedColor(string baseColor, ColorDerivation derivation)
        {
            // A null or empty base color is returned as it is, without being parsed.
            if (string.IsNullOrEmpty(baseColor))
                return baseColor;
            
            var color = HtmlColorParser.FromHtml(baseColor);
            var finalColor = color;
            switch (derivation)
            {
                case ColorDerivation.Tint20Percent:
                    finalColor = MathLighten(color, 0.75f);
                    break;
                case ColorDerivation.Tint40Percent:
                    finalColor = MathLighten(color, 0.5f);
                    break;
                case ColorDerivation.Tint60Percent:
                    finalColor = MathLighten(color, 0.25f);
                    break;
                case ColorDerivation.Shade75Percent:
                    finalColor = MathDarken(color, 0.25f);
                    break;
                case ColorDerivation.Shade50Percent:
                    finalColor = MathDarken(color, 0.5f);
                    break;
                case ColorDerivation.Base:
                    // Base returns the original text untouched, so the input keeps its own
                    // spelling. Every other case is reformatted as #RRGGBB, which drops any alpha.
                    return baseColor; // return without changing value or coded to rgb format
            }

            return string.Format("#{0:X2}{1:X2}{2:X2}", finalColor.R, finalColor.G, finalColor.B);
        }
        
        /// <summary>
        /// Scales each channel toward 0 by the given fraction. For example, R=200 with 0.25 gives
        /// 200 - 50 = 150.
        /// </summary>
        private static System.Drawing.Color MathDarken(System.Drawing.Color color, float percent)
        {
            return System.Drawing.Color.FromArgb(System.Convert.ToInt32(color.R - (color.R * percent)), 
                System.Convert.ToInt32(color.G - (color.G * percent)), 
                System.Convert.ToInt32(color.B - (color.B * percent)));
        }
        
        /// <summary>
        /// Moves each channel toward 255 by the given fraction of the remaining gap. For example,
        /// R=100 with 0.75 gives 100 + 155 × 0.75 = 216.25, which rounds to 216. Tint20Percent
        /// passes 0.75 and Tint60Percent passes 0.25.
        /// </summary>
        private static System.Drawing.Color MathLighten(System.Drawing.Color color, float percent)
        {
            return System.Drawing.Color.FromArgb(System.Convert.ToInt32(((255 - color.R) * percent) + color.R), 
                System.Convert.ToInt32(((255 - color.G) * percent) + color.G), 
                System.Convert.ToInt32(((255 - color.B) * percent) + color.B));
        }
        
        private enum ColorDerivation
        {
            Base = 0,
            Tint20Percent = 1,
            Tint40Percent = 2,
            Tint60Percent = 3,
            Shade75Percent = 4,
            Shade50Percent = 5
        }
    }
}
