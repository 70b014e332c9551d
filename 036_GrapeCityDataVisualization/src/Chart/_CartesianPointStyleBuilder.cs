/*
 * Builds the style of a cartesian point by layering style options from the chart configuration,
 * the series, the point itself, the plot configuration and the series data model onto one style
 * object. Point views that are not cartesian are rejected with a RuntimeError, and the base class
 * receives the symbol-style flag and the color builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPointStyleBuilder<TPointView> : _PointStyleBuilder<TPointView>
       where TPointView : ICartesianPointView
    {
        /// <summary>
        /// A point style builder; with useSymbolStyle the symbol style options apply, and the color
        /// builder gives the point colors.
        /// </summary>
        public _CartesianPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null) : base(useSymbolStyle, pointColorBuilder)
        {
        }

        protected override TPointView _toPointView(IPointView pointView) {
            if (pointView is ICartesianPointView) {
                return (TPointView)pointView;
            }
            throw new RuntimeError(ErrorCode.PointStyleBuilder_Unsupported_PointView_Type);
        }
        /// <summary>
        /// The five sources are applied one after another to the same style object, so reordering
        /// these calls changes which source is applied last for any setting they share.
        /// </summary>
        protected override void _applyDataPointStyle(IStyle style, TPointView pointView) {
            _OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
            _applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._internalStyle());
            _applyDataPointStyleOption(style, pointView._internalStyle());
            _applyDataPointStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.style);
            _applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle());
        }
    }
}
