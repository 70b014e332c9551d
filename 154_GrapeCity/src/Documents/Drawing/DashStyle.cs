/*
 * Line dash patterns, from Solid at zero up to Custom.
 */
namespace GrapeCity.Documents.Drawing
{
    public enum DashStyle
    {
        Solid = 0,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom
    }
}
