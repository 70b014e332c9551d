/*
 * Declares what a point spacing policy must supply. It reports a spacing value and adjusts a tree
 * map rectangle against its parent rectangle. It builds donut segment and ring paths from a start
 * and sweep angle with a border radius option, and converts donut geometry given as shape values
 * or as view values into an IDonutShape. It also locates a point by angle and radius on a donut.
 * Every member except _getSpace receives its geometry as arguments.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointSpacePolicy
    {
        double _getSpace();
        IRectangle _calcTreeMapPointLayoutRectangleWithSpace(IRectangle rect, IRectangle parentRect);
        IPath _buildDonutSegmentWithSpace(double cx, double cy, double radius,
            double innerRadius, double startAngle, double sweepAngle, IBorderRadiusOption borderRadius);
        IPath _buildDonutSegmentRingWithSpace(double cx, double cy,
            double insideRadius, double insideInnerRadius,
            double outsideRadius, double outsideInnerRadius,
            double startAngle, double sweepAngle,
            IBorderRadiusOption borderRadius);
        IDonutShape _calculateDonutShapeInfoBeforeSpace(double shapeCenterX, double shapeCenterY, double shapeRadius,
            double shapeInnerRadius, double shapeStartAngle, double shapeSweepAngle);
        IDonutShape _calculateDonutShapeInfoAfterSpace(double viewCenterX, double viewCenterY, double viewRadius,
            double viewInnerRadius, double viewStartAngle, double viewSweepAngle);
        IPoint _getPointCoordOnDonutShapeWithSpace(double pointAngle, double pointRadius, double cx, double cy, double radius,
            double innerRadius, double startAngle, double sweepAngle);
    }
}
