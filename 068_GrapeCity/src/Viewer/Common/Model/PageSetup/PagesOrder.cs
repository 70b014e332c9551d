/*
 * Order pages are laid out in, horizontal or vertical, each optionally reversed.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public enum PagesOrder
    {
        Horizontal,
        HorizontalReversed,
        Vertical,
        VerticalReversed
    }
}
