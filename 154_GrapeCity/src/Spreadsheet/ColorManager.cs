using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Resolves colours against a workbook: palette indexes through its palette, theme colours through its theme,
    /// tints applied, so that colours compare and render as ARGB.
    /// </summary>
    public class ColorManager
    {
        /// <summary>
        /// The ARGB colour a cell colour shows in <paramref name="workbook"/> (plain ARGB, no tint, no known-colour
        /// tag). Automatic and empty colours come back unchanged.
        /// </summary>
        public Color ToArgbColor(IWorkbook workbook, Color color)
        {
            switch (color._colorType)
            {
                case ColorType.ARGB:
                    return Color.FromArgb(Color.ApplyTint(color._value, color.Tint));
                case ColorType.Index:
                    Color resolved;
                    switch (color._index)
                    {
                        case 64: resolved = Color.WindowText; break;
                        case 65: resolved = Color.Window; break;
                        case 80: resolved = Color.FromKnownColor(System.Drawing.KnownColor.Info); break;
                        default:
                            if ((uint)color._index >= 64)
                                return Color.AutoInternal;
                            var palette = workbook?.Colors;
                            resolved = Color.FromArgb(palette != null && color._index < palette.Count
                                ? palette[color._index] | unchecked((int)0xFF000000)
                                : WorkbookStyleStorage.DefaultColorPalette[color._index]);
                            break;
                    }
                    return Color.FromArgb(Color.ApplyTint(resolved._value, color.Tint));
                case ColorType.Theme:
                    var theme = workbook?.Theme;
                    if (theme == null)
                        return Color.AutoInternal;
                    var themed = theme.ResolveColor(color._themeColor);
                    return Color.FromArgb(Color.ApplyTint(themed._value, color.Tint));
                default:
                    return color;
            }
        }

        /// <summary>
        /// The colour a cell colour shows in <paramref name="workbook"/> as an HTML colour, "#RRGGBB"
        /// (the alpha is dropped), as rich text writes it into a style attribute.
        /// </summary>
        internal string ToHtml(IWorkbook workbook, Color color)
        {
            int argb = ToArgbColor(workbook, color).ToArgb();
            return "#" + (argb & 0xFFFFFF).ToString("X6", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The ARGB colour a DrawingML colour shows in <paramref name="workbook"/>.</summary>
        public Color ToArgbColor(IWorkbook workbook, SchemeColor color)
        {
            var theme = workbook?.Theme;
            if (theme == null)
            {
                color.ResolveRgb(workbook);
                return Color.FromArgb(color.InternalAlpha, color.Component1, color.Component2, color.Component3);
            }
            return ToArgbColor(workbook, theme.GetRenderColor(workbook, color));
        }

        /// <summary>
        /// The cell colour of a DrawingML colour: a theme colour stays that theme colour (Dark1/Light1/Dark2/Light2 as
        /// Text1/Background1/Text2/Background2, the slots they name; its transforms are not turned into a tint), any
        /// other colour gives the ARGB colour it shows in <paramref name="workbook"/>.
        /// </summary>
        public Color ToColor(IWorkbook workbook, SchemeColor color)
        {
            if (color.Space == ColorDefaults.Theme)
            {
                switch (color.SchemeColors)
                {
                    case SchemeThemeColors.Dark1: return Color.FromThemeColor(ThemeColors.Text1);
                    case SchemeThemeColors.Light1: return Color.FromThemeColor(ThemeColors.Background1);
                    case SchemeThemeColors.Dark2: return Color.FromThemeColor(ThemeColors.Text2);
                    case SchemeThemeColors.Light2: return Color.FromThemeColor(ThemeColors.Background2);
                }
                if (color.Component1 >= 0 && color.Component1 < ThemeColorScheme.ColorCount)
                    return Color.FromThemeColor((ThemeColors)color.Component1);
            }
            return ToArgbColor(workbook, color);
        }

        /// <summary>The DrawingML colour of a cell colour (theme colours stay theme colours).</summary>
        public SchemeColor ToSchemeColor(IWorkbook workbook, Color color) => color.ToSchemeColor(workbook, false);

        // 030's MONTHSPARKLINE passes the colours by value.
        internal Color BlendColor(IWorkbook workbook, Color color1, Color color2, double ratio) => BlendColor(workbook, ref color1, ref color2, ratio);

        /// <summary>The colour <paramref name="ratio"/> (0..1) of the way from <paramref name="color1"/> to <paramref name="color2"/>.</summary>
        internal Color BlendColor(IWorkbook workbook, ref Color color1, ref Color color2, double ratio)
        {
            int a = ToArgbColor(workbook, color1)._value, b = ToArgbColor(workbook, color2)._value;
            int Mix(int shift) => (int)Math.Round(((a >> shift) & 0xFF) + (((b >> shift) & 0xFF) - ((a >> shift) & 0xFF)) * ratio);
            return Color.FromArgb(Mix(24), Mix(16), Mix(8), Mix(0));
        }
    }
}
