namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    /// <summary>
    ///  A view that represent a cartesian scatter legend symbol.
    /// </summary>
    public class _CartesianScatterLegendSymbolView : _LegendSymbolView,ICartesianLegendSymbolView
    {
        private IColor cachedSameColor = null;
        /// <summary>
        /// Constructor of _CartesianScatterLegendSymbolView.
        /// </summary>
        /// <param name="styleBuilder">The styleBuilder.</param>
        public _CartesianScatterLegendSymbolView(ILegendSymbolStyleBuilder styleBuilder = null) : base(_CartesianLegendSymbolColorBuilder._cartesianLegendSymbolColorBuilder(), styleBuilder)
        {
        }
        /// <summary>
        /// Apply other.
        /// </summary>
        protected override void _applyOther()
        {
            // Only Point legends take the related series style. Range and other legend types keep
            // their own data point options.
            if (_LegendUtility._isType(this._legendItemView()._data._legend, LegendType.Point))
            {
                GrapeCity.DataVisualization.Options.ISeriesStyleOption seriesStyle = _LegendUtility._getRelativedSeriesViewStyle(this);
                if (seriesStyle != null)
                {
                    _DataPointStyleOptionExtension._mergeDataPointStyleOption(this._getDataPointStyleOption(), seriesStyle);
                }
            }
        }
        /// <summary>
        /// Gets the color which if the same of relatedviews.
        /// </summary>
        public IColor _sameColor()
        {
            // The colour of the related point views is kept once it is found. A null result is
            // looked up again on the next call.
            if (this.cachedSameColor == null)
            {
                this.cachedSameColor = _LegendUtility._getRelatedPointViewsColor(this);
            }
            return this.cachedSameColor;
        }
    }
}
