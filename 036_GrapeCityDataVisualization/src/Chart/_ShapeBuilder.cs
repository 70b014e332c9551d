/*
 * Converts an axis-aligned rectangle given by left, top, width and height into an unrotated
 * _RectangleShape centered at its midpoint, through one shared default instance.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ShapeBuilder
    {
        public static readonly _ShapeBuilder _defaultShapeBuilder = new _ShapeBuilder();

        public _RectangleShape _BuildRectangleShapeFromRect(IRectangle rectangle)
        {
            double dj = rectangle.left + rectangle.width * 0.5;
            double di = rectangle.top + rectangle.height * 0.5;
            return new _RectangleShape(dj, di, rectangle.width, rectangle.height, 0);
        }
    }
}
