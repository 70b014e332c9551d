/*
 * Codes dash styles 0 to 10. Custom is -1 although it is declared last, and an unset value is
 * Solid.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineDashType
    {
        Solid = 0,
        Dot = 1,
        Dash = 2,
        LargeDash = 3,
        DashDot = 4,
        LargeDashDot = 5,
        LargeDashDotDot = 6,
        SystemDash = 7,
        SystemDot = 8,
        SystemDashDot = 9,
        SystemDashDotDot = 10,
        Custom = -1,
    }
#pragma warning restore 1591
}
