/*
 * Legend symbol for an overlay drawn as a rectangle. The constructor records the optional fill,
 * stroke, dash pattern and stroke width into an annotation style. render draws the rectangle inset
 * within the given area, using fractions taken from shared constants, and then applies the style
 * produced by the legend style builder.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart

{
    public class _OverlayRectSymbol : _LegendSymbolView, IOverlayLegendSymbolView
    {
        public IStyle _annotationStyle { get; private set; }

        /// <summary>
        /// Default used when the constructor receives a null width; render may lower it.
        /// </summary>
        private double _strokeWidth = Extensions.getNumber(_Constants.ltj);
        private readonly string _strokeDasharray;
        private readonly IColor _stroke;
        private readonly IColor _fill;

        public _OverlayRectSymbol(double? strokeWidth, string strokeDasharray, IColor stroke, IColor fill) : base(null, _OverlayLegendSymbolStyleBuilder._overlayLegendSymbolStyleBuilder())
        {
            if (strokeWidth != null){
                _strokeWidth = strokeWidth.Value;
            }

            _strokeDasharray = strokeDasharray;
            _fill = fill;
            _stroke = stroke;
            _annotationStyle = _buildAnnotationStyle();
        }

        private IStyle _buildAnnotationStyle()
        {
            var style = _StyleUtility._buildStyle(null);
            if (_fill != null)
            {
                style.fill = _fill;
            }
            if (_stroke != null)
            {
                style.stroke = _stroke;
            }
            if (_strokeDasharray != null)
            {
                style.strokeDasharray = _strokeDasharray;
            }
            // Stroke width is always set, while the other three properties are left unset when
            // their value is null.
            style.strokeWidth = _strokeWidth;

            return style;
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();
            // Caps the width at a constant fraction of the rectangle height and stores the result
            // in the field. Two lines later it is copied into _annotationStyle.
            _strokeWidth = Math.min(rectangle.height*Extensions.getNumber(_Constants.ltk), _strokeWidth);
            var style = _styleBuilder._buildLegendSymbolStyle(this, context);
            _annotationStyle.strokeWidth = _strokeWidth;
            // Position and size are fractions, taken from shared constants, of the given
            // rectangle's width and height.
            render.drawRect(
                rectangle.left + Extensions.getNumber(_Constants.ltl)*rectangle.width, 
                rectangle.top + Extensions.getNumber(_Constants.ltm)*rectangle.height, 
                rectangle.width * Extensions.getNumber(_Constants.ltn), 
                rectangle.height * Extensions.getNumber(_Constants.lto));
            _StyleUtility._applyStyle(render, style);
            render.restoreTransform();
        }
    }
}
