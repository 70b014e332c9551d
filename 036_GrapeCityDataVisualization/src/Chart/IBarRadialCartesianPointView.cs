/*
 * Radial bar point view that is also a donut view. It maps an angle and a radius to a point on its
 * donut shape. It renders and hit-tests a radial bar from the same center, radii and angles plus a
 * path callback, and it builds donut shape info from the view's center, radii and angles.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarRadialCartesianPointView : IBarCartesianPointView, IDonutView
    {
        IPoint _getPointCoordOnDonutShape(double pointAngle, double pointRadius);

        void _renderRadialBar(IRender render, IRenderContext context, IPoint center, double radius, double innerRadius, double startAngle, double sweepAngle, IPathCalculateCallback shapePathCalculateCallback);

        bool _checkRadialBarContains(IPoint point, IPoint center, double radius, double innerRadius, double startAngle, double sweepAngle, IPathCalculateCallback shapePathCalculateCallback);

        IDonutShape _calculateDonutShapeInfo(double viewCenterX, double viewCenterY, double viewRadius, double viewInnerRadius, double viewStartAngle, double viewSweepAngle);
    }
}
