/*
 * Draws an X symbol as two separate line segments inside a transform pair that also wraps the base
 * Symbol render. Each polyline contributes only its first two points. A polyline with fewer than
 * two points is skipped, and the other line is still drawn.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class XSymbol : Symbol, IXSymbol
    {
        public IPolylineShape xLine1 {get; private set;}
        public IPolylineShape xLine2 { get; private set; }

        public XSymbol(IPolylineShape line1, IPolylineShape line2, IStyle style, IMatrix matrix, IRectangle rectangle)
            :base(style, matrix, rectangle)
        {
            this.xLine1 = line1;
            this.xLine2 = line2;
        }

        public override void render(IRender render, IRenderContext context)
        {
            render.beginTransform();
            base.render(render, context);
            var point1 = default(IPoint);
            var point2 = default(IPoint);
            var point3 = default(IPoint);
            var point4 = default(IPoint);

            if (xLine1.points.Count >= 2)
            {
                point1 = xLine1.points[0];
                point2 = xLine1.points[1];
                // The matrix goes with each drawLine call rather than being applied to the points
                // beforehand.
                render.drawLine(point1.x, point1.y, point2.x, point2.y, null, matrix);
            }
            if (xLine2.points.Count >= 2)
            {
                point3 = xLine2.points[0];
                point4 = xLine2.points[1];
                render.drawLine(point3.x, point3.y, point4.x, point4.y, null, matrix);
            }

            render.restoreTransform();
        }
    }
}
