/*
 * Renders a dash symbol as one straight line between the first two points of its polyline, inside
 * a transform scope with the optional matrix.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class DashSymbol : Symbol, IDashSymbol
    {
        private IPolylineShape _dash;

        public IPolylineShape dash
        {
            get { return _dash; }
            private set { _dash = value; }
        }

        public DashSymbol(IPolylineShape dash, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
        {
            _dash = dash;
        }

        public override void render(IRender render, IRenderContext context)
        {
            IPoint startPoint = default(IPoint),endPoint = default(IPoint);
            render.beginTransform();
            base.render(render, context);

            // Points after the second are ignored. With fewer than two points nothing is drawn,
            // but restoreTransform still runs to balance beginTransform.
            if (dash.points.Count >= 2)
            {
                startPoint = dash.points.get(0);
                endPoint = dash.points.get(1);
                render.drawLine(startPoint.x,startPoint.y,endPoint.x,endPoint.y,null,matrix);
            }
            render.restoreTransform();
        }
    }
}
