/*
 * Fill pattern kinds with explicit numbers: Automatic is -1, None 0 and Solid 1, then hatch and
 * gray shades through 18, with the two gradient kinds at 19 and 20.
 */
namespace GrapeCity.Documents.Excel
{
    public enum Pattern
    {
        Automatic = -1,
        None = 0,
        Solid = 1,
        Gray75 = 2,
        Gray50 = 3,
        Gray25 = 4,
        Gray16 = 5,
        Gray8 = 6,
        Horizontal = 7,
        Vertical = 8,
        Down = 9,
        Up = 10,
        Checker = 11,
        SemiGray75 = 12,
        LightHorizontal = 13,
        LightVertical = 14,
        LightDown = 15,
        LightUp = 16,
        Grid = 17,
        CrissCross = 18,
        LinearGradient = 19,
        RectangularGradient = 20
    }
}
