/*
 * Pairs a page view with the caption text shown for it.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
    public interface IPageModel
    {
        PageView PageView { get; }
        string Caption { get; }
    }
}
