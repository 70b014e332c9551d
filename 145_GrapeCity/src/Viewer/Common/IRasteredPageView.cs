/*
 * A page view that exposes its raster resolution as an X/Y point.
 */
namespace GrapeCity.Viewer.Common
{
    public interface IRasteredPageView
    {
        Point Resolution { get; }
    }
}
