/*
 * Draws a plus sign from two stored polylines after the base class applies the style, passing the
 * symbol's matrix to each line. Each polyline is drawn as one segment between its first two
 * points. A polyline with fewer than two points is skipped, so the other line is still drawn.
 * PlusSymbolDefinition supplies the vertical line first and the horizontal line second.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class PlusSymbol : Symbol, IPlusSymbol, ISymbol
    {
        private IPolylineShape _plusLine1;
        public IPolylineShape plusLine1
        {
            get
            {
                return this._plusLine1;
            }
            private set
            {
                this._plusLine1 = value;
            }
        }
        private IPolylineShape _plusLine2;
        public IPolylineShape plusLine2
        {
            get
            {
                return this._plusLine2;
            }
            private set
            {
                this._plusLine2 = value;
            }
        }
        public PlusSymbol(IPolylineShape line1, IPolylineShape line2, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
        {
            plusLine1 = line1;
            plusLine2 = line2;
        }
        public override void render(IRender render, IRenderContext context)
        {
            // Applying the style and drawing both lines all happen between beginTransform and
            // restoreTransform, so that pair encloses every drawing call.
            render.beginTransform();
            base.render(render, context);
            // Any points after the second are ignored.
            if (plusLine1.points.Count >= 2)
            {
                IPoint plusPoint0 = default;
                plusPoint0 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(plusLine1.points, 0);
                IPoint plusPoint1 = default;
                plusPoint1 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(plusLine1.points, 1);
                render.drawLine(plusPoint0.x, plusPoint0.y, plusPoint1.x, plusPoint1.y, null, matrix);
            }
            if (plusLine2.points.Count >= 2)
            {
                IPoint plusPoint0 = default;
                plusPoint0 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(plusLine2.points, 0);
                IPoint plusPoint1 = default;
                plusPoint1 = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<IPoint>(plusLine2.points, 1);
                render.drawLine(plusPoint0.x, plusPoint0.y, plusPoint1.x, plusPoint1.y, null, matrix);
            }
            render.restoreTransform();
        }
    }
}
