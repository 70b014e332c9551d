/*
 * Two cartesian legend symbols: a bar (box) symbol and a line symbol built on the scatter symbol.
 * For point-type legends, each one's _applyOther merges the related series style into the symbol's
 * data point style option. The line view also takes its show-marker flag from that series style,
 * and falls back to the constructor value otherwise. Its render draws a horizontal line through
 * the vertical centre of the rectangle, then calls the scatter base to draw markers on top when
 * they are shown; range legends skip the line entirely.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    /// <summary>
    /// A view that represent a cartesian bar legend symbol.
    /// </summary>
    public class _CartesianBarLegendSymbol : _BoxLegendSymbolView, ICartesianLegendSymbolView
    {
        /// <summary>
        /// Filled on the first _sameColor call and never cleared in this class, so later changes to
        /// related views are not picked up by this instance.
        /// </summary>
        private IColor cachedSameColor = null;
        /// <summary>
        ///Constructor of _CartesianBarLegendSymbol.
        /// </summary>
        public _CartesianBarLegendSymbol() : base(_CartesianLegendSymbolColorBuilder._cartesianLegendSymbolColorBuilder(), null)
        {
        }
        /// <summary>
        /// Gets the color which if the same of relatedviews.
        /// </summary>
        public IColor _sameColor()
        {
            // A null result from the utility is not cached, so in that case every call asks the
            // utility again.
            if (this.cachedSameColor == null)
            {
                this.cachedSameColor = _LegendUtility._getRelatedPointViewsColor(this);
            }
            return this.cachedSameColor;
        }
        /// <summary>
        /// Apply other.
        /// </summary>
        protected override void _applyOther()
        {
            // Only point-type legends borrow the related series style; any other legend type keeps
            // the symbol's own data point option untouched.
            if (_LegendUtility._isType(this._legendItemView()._data._legend, LegendType.Point))
            {
                ISeriesStyleOption seriesStyle = _LegendUtility._getRelativedSeriesViewStyle(this);
                if (seriesStyle != null)
                {
                    _DataPointStyleOptionExtension._mergeDataPointStyleOption(this._getDataPointStyleOption(), seriesStyle);
                }
            }
        }
    }
    /// <summary>
    /// A view that represent a cartesian line legend symbol.
    /// </summary>
    public class _CartesianLineLegendSymbolView : _CartesianScatterLegendSymbolView
    {
        /// <summary>
        /// Constructor value, used whenever no series style has supplied a symbols setting.
        /// </summary>
        private readonly bool defaultShowSymbol;
        /// <summary>
        /// Null means no series override; _applyOther clears it and may set it again.
        /// </summary>
        private bool? seriesShowSymbol = null;
        public _CartesianLineLegendSymbolView(bool showSymbol) : base(_CartesianLineLegendSymbolStyleBuilder._cartesianLineLegendSymbolStyleBuilder())
        {
            defaultShowSymbol = showSymbol;
        }
        public override bool _showSymbol()
        {
            if (this.seriesShowSymbol == null)
            {
                return this.defaultShowSymbol;
            }
            return this.seriesShowSymbol.Value;
        }
        protected override void _applyOther()
        {
            // Cleared first so that a value from an earlier apply does not survive when the legend
            // is no longer point-type or no series style is found.
            this.seriesShowSymbol = null;
            if (_LegendUtility._isType(this._legendItemView()._data._legend, LegendType.Point))
            {
                GrapeCity.DataVisualization.Options.ISeriesStyleOption seriesStyle = _LegendUtility._getRelativedSeriesViewStyle(this);
                if (seriesStyle != null)
                {
                    _DataPointStyleOptionExtension._mergeDataPointStyleOption(this._getDataPointStyleOption(), seriesStyle);
                    this.seriesShowSymbol = seriesStyle.symbols;
                }
            }
        }
        public override void render(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Range legends draw no line, only what the scatter base renders.
            if (_LegendUtility._isType(this._legendItemView()._data._legend, LegendType.Range))
            {
                base.render(render, rectangle, context);
                return;
            }
            IStyle lineStyle = null;
            // Line drawing is bracketed by beginTransform and restoreTransform; the marker drawing
            // through base.render happens after this pair closes.
            render.beginTransform();
            lineStyle = (this._styleBuilder as ICartesianLineLegendSymbolStyleBuilder)._buildLegendSymbolLineStyle(this, context);
            // Set before the style is applied, so 1 is the width whenever lineStyle gives none.
            render.strokeWidth = 1;
            _StyleUtility._applyStyle(render, lineStyle);
            IColor strokeColor = render.stroke;
            // A gradient stroke is drawn as a filled band via drawThickLine; a plain colour is a
            // line across the full width. For example, top 10 and height 20 give y = 20.
            if(strokeColor is _LinearGradientColor || strokeColor is _RadialGradientColor)
            {
                double centerY = rectangle.top + rectangle.height / 2;
                this.drawThickLine(render, rectangle.left, centerY, rectangle.width);
            }
            else
            {
                render.drawLine(rectangle.left, rectangle.top + rectangle.height / 2, rectangle.right, rectangle.top + rectangle.height / 2, null, null);
            }
            render.restoreTransform();
            // Markers are drawn after the line, so they sit on top of it.
            if (this._showSymbol())
            {
                base.render(render, rectangle, context);

            }
        }
        /// <summary>
        /// Fills a band of height strokeWidth centred on y with the stroke colour; for example, y =
        /// 20 and strokeWidth 4 cover 18 to 22. Nothing is drawn when the width is null or not
        /// positive, and strokeWidth is then set to 0 so the band gets no outline.
        /// </summary>
        private void drawThickLine(IRender render, double x, double y, double width)
        {
            if (render.strokeWidth != null)
            {
                if (render.strokeWidth > 0)
                {
                    render.beginTransform();
                    render.fill = render.stroke;
                    render.drawRect(x, y - (double)render.strokeWidth / 2, width, (double)render.strokeWidth, null, null);
                    render.strokeWidth = 0;
                    render.restoreTransform();
                }
            }
        }
    }
}
