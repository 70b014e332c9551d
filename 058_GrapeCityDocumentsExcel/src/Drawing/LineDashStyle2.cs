/*
 * Nine dash styles numbered 0 to 8; solid is 0, which is what an unset field holds.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal enum LineDashStyle2
    {
        solid,
        squareDot,
        roundDot,
        dash,
        dashDot,
        dashDotDot,
        longDash,
        longDashDot,
        longDashDotDot
    }
}
