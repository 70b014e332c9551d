
/*
 * Read-only arc shape given by a center, x and y radii plus a single radius, a width and a stroke
 * width, and a start angle with a sweep angle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IArcShape : IShape
    {
        IPoint center { get; }

        double xRadius { get; }

        double yRadius { get; }

        double radius { get; }

        double width { get; }

        double strokeWidth { get; }

        double startAngle { get; }

        double sweepAngle { get; }
    }
}
