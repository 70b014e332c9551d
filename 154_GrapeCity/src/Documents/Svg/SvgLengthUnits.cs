/*
 * Units for SVG lengths: Number is zero, then percentage, font-relative and absolute units up to
 * Picas at 9.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgLengthUnits
    {
        Number = 0,
        Percentage = 1,
        Em = 2,
        Ex = 3,
        Pixels = 4,
        Centimeters = 5,
        Millimeters = 6,
        Inches = 7,
        Points = 8,
        Picas = 9,
        /// <summary>
        /// From Auto on the members are keywords: positions from 11 to 15 and font sizes from 16 to
        /// 24.
        /// </summary>
        Auto = 10,
        Left = 11,
        Right = 12,
        Top = 13,
        Bottom = 14,
        Center = 15,
        XXSmall = 16,
        XSmall = 17,
        Small = 18,
        Medium = 19,
        Large = 20,
        XLarge = 21,
        XXLarge = 22,
        Larger = 23,
        Smaller = 24,
        // Other names of the members above, as their callers write them.
        UserUnits = Number,
    }
}
