    /*
     * Draws an overlay's legend symbol as a single horizontal line, and also builds a separate
     * annotation style from the stroke width, dash pattern and color it is given. The constructor
     * computes that annotation style once. Render instead takes its style from the style builder
     * handed to the base class, applies it, and strokes a line across the vertical middle of the
     * given rectangle, between a begin and restore transform call.
     */
    namespace GrapeCity.DataVisualization.Chart
    {
        public class _OverlayLineSymbol : _LegendSymbolView, IOverlayLegendSymbolView
        {
            private readonly double _strokeWidth;
            private readonly string _strokeDasharray;
            private readonly IColor _color;
            public IStyle _annotationStyle { get; private set; } = default;

            public _OverlayLineSymbol(double? strokeWidth , string strokeDasharray , IColor color) : base(null, _OverlayLegendSymbolStyleBuilder._overlayLegendSymbolStyleBuilder()) 
            {
                // A missing width falls back to 1, so the style always gets a concrete stroke
                // width.
                if (strokeWidth == null)
                {
                    _strokeWidth = 1;
                }
                else
                {
                    _strokeWidth = (double)strokeWidth;
                }
                _strokeDasharray = strokeDasharray;
                _color = color;
                // This must run after the three fields are assigned, because _style reads all of
                // them.
                _annotationStyle = this._style();
            }

            private IStyle _style()
            {
                var style = _StyleUtility._buildStyle(null, null, null, null, null, null, null);
                // A null color leaves fill and stroke as the style was built; when set, the same
                // color is used for both.
                if(_color!= null)
                {
                    style.fill = _color;
                    style.stroke = _color;
                }
                
                if(_strokeDasharray != null)
                {
                    style.strokeDasharray = _strokeDasharray;
                }
                style.strokeWidth = _strokeWidth;
                return style;
            }

            public override void render(IRender render, IRectangle rectangle, IRenderContext context)
            {
                // The begin/restore pair brackets the style applied below.
                render.beginTransform();
                IStyle style = _styleBuilder._buildLegendSymbolStyle(this, context, false);
                _StyleUtility._applyAllStyle(render, style);
                // Both ends sit at the rectangle's vertical center; for example, top 10 and height
                // 6 give y = 13.
                render.drawLine(rectangle.left, rectangle.top + rectangle.height / 2, rectangle.right, rectangle.top + rectangle.height / 2);
                render.restoreTransform();
            }
        }

    }
