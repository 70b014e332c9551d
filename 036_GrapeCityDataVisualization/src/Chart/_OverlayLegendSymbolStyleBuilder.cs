/*
 * Turns an overlay legend symbol's annotation style into the style used to draw it. One instance
 * is created lazily and shared, with creation synchronized so concurrent first calls get the same
 * object.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System.Runtime.CompilerServices;

    public class _OverlayLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        static ILegendSymbolStyleBuilder _legendSymbolStyleBuilder = null;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static ILegendSymbolStyleBuilder _overlayLegendSymbolStyleBuilder()
        {
            if (_OverlayLegendSymbolStyleBuilder._legendSymbolStyleBuilder == null)
            {
                _OverlayLegendSymbolStyleBuilder._legendSymbolStyleBuilder = new _OverlayLegendSymbolStyleBuilder();
            }

            return _OverlayLegendSymbolStyleBuilder._legendSymbolStyleBuilder;
        }

        public IStyle _buildLegendSymbolStyle(ILegendSymbolView legendSymbolView, IRenderContext context, bool isSymbol)
        {
            // Each result starts from a freshly built base style onto which the style utility
            // applies the symbol's own annotation style.
            var overlayLegendSymbolView = legendSymbolView as IOverlayLegendSymbolView;
            var style = _StyleUtility._buildStyle();
            _StyleUtility._applyAllStyle(style, overlayLegendSymbolView._annotationStyle);
            return style;
        }
    }
}
