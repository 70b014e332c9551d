/*
 * Two scrolling styles, with Button at zero as the default, and ScrollBar.
 */
namespace GrapeCity.Win.Views
{
    internal enum ScrollBarStyle
    {
        Button,
        ScrollBar,
    }
}
