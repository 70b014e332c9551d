/*
 * Dash patterns for lines, implicitly numbered from Solid at 0, so inserting a member renumbers
 * every member after it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    public enum LineDashStyle
    {
        Solid,
        SquareDot,
        RoundDot,
        Dash,
        DashDot,
        DashDotDot,
        LongDash,
        LongDashDot,
        LongDashDotDot,
        SysDash,
        SysDot,
        SysDashDot,
        Mixed
    }
}
