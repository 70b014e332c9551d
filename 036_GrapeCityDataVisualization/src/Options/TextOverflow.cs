/*
 * Text overflow handling; Hidden, hidden, hide and truncate are aliases of Clip, and OverflowWrap,
 * WordBreak and wrap are aliases of Wrap, but Visible and visible are separate values.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TextOverflow
    {
        Clip,
        Ellipsis,
        Wrap,
        None,
        Overflow,
        Visible,
        ltv,
        shrink,
        visible,
        Hidden = Clip,
        NONE = None,
        OverflowWrap = Wrap,
        WordBreak = Wrap,
        ellipsis = Ellipsis,
        hidden = Clip,
        hide = Clip,
        truncate = Clip,
        wrap = Wrap
    }
}
