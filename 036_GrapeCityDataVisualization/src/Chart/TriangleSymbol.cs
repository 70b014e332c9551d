/*
 * Draws a triangle symbol as one polygon inside a beginTransform/restoreTransform pair that also
 * wraps the base Symbol render. The symbol's matrix is passed with the drawing call rather than
 * being applied to the stored points.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class TriangleSymbol : Symbol, ITriangleSymbol
    {
        public IPolygonShape triangle
        {
            get; private set;
        }

        public TriangleSymbol(IPolygonShape triangle, IStyle style, IMatrix matrix, IRectangle rectangle)
            :base(style, matrix, rectangle)
        {
            this.triangle = triangle;
        }

        public override void render(IRender render, IRenderContext context)
        {
            render.beginTransform();
            base.render(render, context);
            // The x and y arrays are built from the same point list, so the index order of the
            // vertices is kept.
            render.drawPolygon(
                triangle.points.map(a => a.x),
                triangle.points.map(a => a.y),
                null, matrix);
            render.restoreTransform();
        }
    }
}
