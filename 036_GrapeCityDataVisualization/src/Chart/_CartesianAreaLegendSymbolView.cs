namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    /// <summary>
    /// A view that represent a cartesian area legend symbol.
    /// </summary>
    public class _CartesianAreaLegendSymbolView : _AreaLegendSymbolView, ICartesianLegendSymbolView
    {
        private IColor cachedSameColor = null;
        /// <summary>
        /// This stays null unless a Point legend's series style was found, and then it takes that
        /// style's symbols value. Null means the default from the base class applies.
        /// </summary>
        private bool? seriesShowSymbol = null;
        /// <summary>
        /// Gets the legendsymbol showSymbol.
        /// </summary>
        public override bool _showSymbol()
        {
            if (seriesShowSymbol == null)
            {
                return base._showSymbol();
            }
            return this.seriesShowSymbol.Value;
        }
        /// <summary>
        /// Gets the color which if the same of relatedviews.
        /// </summary>
        public IColor _sameColor()
        {
            // The colour is looked up once and then cached. A null result is never cached, so it
            // is looked up again on every call.
            if (this.cachedSameColor == null)
            {
                this.cachedSameColor = _LegendUtility._getRelatedPointViewsColor(this);
            }
            return this.cachedSameColor;
        }
        /// <summary>
        /// Constructor of _CartesianAreaLegendSymbol.
        /// </summary>
        /// <param name="symbols">The symbols.</param>
        public _CartesianAreaLegendSymbolView(bool symbols) : base(symbols, _CartesianLegendSymbolColorBuilder._cartesianLegendSymbolColorBuilder(), _CartesianAreaLegendSymbolStyleBuilder._cartesianAreaLegendSymbolStyleBuilder())
        {
        }
        /// <summary>
        /// Apply other.
        /// </summary>
        protected override void _applyOther()
        {
            // This is reset first so that a value from a previous apply does not carry over when
            // the legend type or series style changes.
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
    }
}
