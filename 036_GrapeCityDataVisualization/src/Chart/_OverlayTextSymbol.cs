/*
 * Legend symbol for a text overlay. It builds an annotation style whose text fill comes from the
 * given color and whose font size is a fixed constant. render measures a fixed constant string and
 * draws it positioned within the given rectangle.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Extensions = GrapeCity.DataVisualization.TypeScript.Extensions;

namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayTextSymbol : _LegendSymbolView, IOverlayLegendSymbolView
    {
        public IStyle _annotationStyle { get; private set; }

        private readonly IColor _color;

        public _OverlayTextSymbol(IColor color) : base(null, _OverlayLegendSymbolStyleBuilder._overlayLegendSymbolStyleBuilder())
        {
            _color = color;
            _annotationStyle = _buildAnnotationStyle();
        }

        private IStyle _buildAnnotationStyle()
        {
            var style = _StyleUtility._buildStyle(null);
            if (_color != null )
            {
                // The color must implement ICssColor; the cast throws otherwise.
                var cssColor = ((ICssColor) _color).color;
                // This one constant value is copied as it is; any other color string is passed
                // through _ColorUtility._toStringColor.
                if (cssColor == _Constants.ltq)
                {
                    style.textFill = _Constants.ltq;
                }
                else
                {
                    style.textFill = _ColorUtility._toStringColor(cssColor);
                }
            }

            style.fontSize = _Constants.ltr;
            return style;
        }

        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();
            var style= _styleBuilder._buildLegendSymbolStyle(this, context);
            // The style is applied before the text is measured, so the measurement runs with that
            // style in effect.
            _StyleUtility._applyAllStyle(render, style);
            var textSize = render.measureSingleLineString(_Constants.lts);
            // Each offset is the space left after subtracting the text size, divided by a constant
            // and added to the rectangle's origin. For example, a 40-wide area with 10-wide text
            // leaves 30 before the division.
            var textRectangle = new _Rectangle((rectangle.width - textSize.width) / Extensions.getNumber(_Constants.ltt)     + rectangle.left,
                (rectangle.height - textSize.height) / Extensions.getNumber(_Constants.ltu) + rectangle.top,
                textSize.width, textSize.height);
            render.drawMultiLineString(_Constants.lts, textRectangle, TextOverflow.ltv, HAlign.ltw);
            render.restoreTransform();
        }
    }
}
