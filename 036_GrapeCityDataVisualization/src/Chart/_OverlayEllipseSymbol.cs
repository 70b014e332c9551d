/*
 * Draws the ellipse symbol for an overlay legend entry. The constructor stores stroke and fill
 * settings and builds an annotation style from them once; the shared overlay style builder copies
 * that style when render asks for the symbol style, and render draws a circle centered in the
 * given rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    public class _OverlayEllipseSymbol : _LegendSymbolView, IOverlayLegendSymbolView
    {
        public IStyle _annotationStyle { get; private set; }

        /// <summary>
        /// Stays 1 when the constructor gets no width.
        /// </summary>
        private double _strokeWidth = 1;
        private readonly string _strokeDasharray;
        private readonly IColor _stroke;
        private readonly IColor _fill;

        public _OverlayEllipseSymbol(double? strokeWidth, string strokeDasharray, IColor stroke, IColor fill) : base(null, _OverlayLegendSymbolStyleBuilder._overlayLegendSymbolStyleBuilder())
        {
            if (strokeWidth.HasValue)
            {
                this._strokeWidth = (double)strokeWidth;
            }

            this._strokeDasharray = strokeDasharray;

            this._stroke = stroke;

            this._fill = fill;

            this._annotationStyle = this._innerAnnotationStyle();
        }

        private IStyle _innerAnnotationStyle()
        {
            // Fill, stroke and dash pattern are set only when non-null, leaving the base style's
            // values otherwise; the stroke width is always written.
            var style = _StyleUtility._buildStyle();

            if (this._fill != null)
            {
                style.fill = this._fill;
            }

            if (this._stroke != null)
            {
                style.stroke = this._stroke;
            }

            if (this._strokeDasharray != null)
            {
                style.strokeDasharray = this._strokeDasharray;
            }

            style.strokeWidth = this._strokeWidth;

            return style;
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();
            // The circle fits the shorter side: a 20 by 10 rectangle gives radius 5.
            var radius = Math.min(rectangle.width / 2, rectangle.height / 2);
            this._annotationStyle.strokeWidth = this._strokeWidth;
            var style = this._styleBuilder._buildLegendSymbolStyle(this, context, false);
            _StyleUtility._applyStyle(render, style);

            render.drawEllipse(rectangle.center.x, rectangle.center.y, radius, radius, null, null);
            radius = radius - radius * 0.15;

            // Continuing that example, the radius drops to 4.25 and the width becomes min(0.255,
            // 1) = 0.255, which the next render writes into the style before building it.
            this._strokeWidth = Math.min(radius * 0.06, this._strokeWidth);
            render.restoreTransform();
        }
    }
}
