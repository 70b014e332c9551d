/*
 * Zoom setting: free, or fitted to width, page or grid.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ZoomMode
    {
        Free,
        FitWidth,
        FitPage,
        FitGrid
    }
}
