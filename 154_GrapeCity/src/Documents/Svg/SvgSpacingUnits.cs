/*
 * Units for text spacing: Normal is zero, then lengths from Em to Picas.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgSpacingUnits
    {
        Normal = 0,
        Em = 1,
        Ex = 2,
        Pixels = 3,
        Centimeters = 4,
        Millimeters = 5,
        Inches = 6,
        Points = 7,
        Picas = 8,
    }
}
