/*
 * Lists the three page layout modes: fixed, scale-to-fit and wrap.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
    public enum ViewMode
    {
        Fixed,
        ScaleToFit,
        Wrap
    }
}
