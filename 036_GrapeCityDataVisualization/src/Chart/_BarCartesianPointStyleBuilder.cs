/*
 * Builds the style of a bar point in a cartesian plot by layering options onto a style object. The
 * plot definition's config style is applied first, then one more layer picked by _getFillLevels:
 * the bar's plot style (alternate or regular), the series style, the series internal style, or the
 * point's internal style.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _BarCartesianPointStyleBuilder<TPointView> : _CartesianPointStyleBuilder<TPointView> where TPointView : IBarCartesianPointView
    {
        public _BarCartesianPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null)
            : base(useSymbolStyle, pointColorBuilder)
        { }

        /// <summary>
        /// Any view that is not a bar view raises CantConvertPointViewError instead of being
        /// converted.
        /// </summary>
        protected override TPointView _toPointView(IPointView pointView) => pointView is IBarCartesianPointView ? (TPointView)pointView : throw new RuntimeError(ErrorCode.CantConvertPointViewError, Array.Empty<object>());

        protected override void _applyDataPointStyle(IStyle style, TPointView pointView)
        {
            _OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);

            // A value matching no case leaves only the config style applied.
            switch (_getFillLevels())
            {
                case DataPointStyleFillLevel.BarStyle:
                    _applyDataPointStyleOption(style, _barDataPointStyle(pointView));
                    break;
                case DataPointStyleFillLevel.SeriesStyle:
                    _applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle());
                    break;
                case DataPointStyleFillLevel.SeriesInternalStyle:
                    _applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._internalStyle());
                    break;
                case DataPointStyleFillLevel.DataPointInternalStyle:
                    _applyDataPointStyleOption(style, pointView._internalStyle());
                    break;
            }
        }

        /// <summary>
        /// altStyle wins only when it is set and the point reports itself as alternate; otherwise
        /// the regular plot style is used.
        /// </summary>
        protected GrapeCity.DataVisualization.Options.IDataPointStyleOption _barDataPointStyle(TPointView pointView) => pointView._getPlotView()._getDefinition()._plotConfigOption.altStyle != null && pointView._isAlternate() ? pointView._getPlotView()._getDefinition()._plotConfigOption.altStyle : pointView._getPlotView()._getDefinition()._plotConfigOption.style;
    }
}
