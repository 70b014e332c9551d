/*
 * A color given either as a System.Drawing.Color RGB value or as a theme color, adjusted by
 * Brightness and TintAndShade, with a settable ColorType.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IColorFormat
    {
        double Brightness { get; set; }
        ThemeColor ObjectThemeColor { get; set; }
        Color RGB { get; set; }
        double TintAndShade { get; set; }
        SolidColorType ColorType { get; set; }
    }
}
