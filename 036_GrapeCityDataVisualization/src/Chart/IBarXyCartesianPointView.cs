/*
 * XY bar point view that reports whether it is a base line point or reversed, and gives its stroke
 * width under a render context.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarXyCartesianPointView : IBarCartesianPointView
    {
        bool _isBaseLinePoint();
        IStrokeWidthOption _getStrokeWidth(IRenderContext context);
        bool _reversed();
    }
}
