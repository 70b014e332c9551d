/*
 * Builds styles for stock-chart data points, starting from a default one-unit dark-gray stroke.
 * The base builder uses _toPointView to narrow each point, and _applyDataPointStyle to apply
 * option layers in a fixed order: the visualization-wide style, the plot's style or altStyle, the
 * series data-model style, then an internal style chosen by target element.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _StockPointStyleBuilder<TPointView> : _CartesianPointStyleBuilder<TPointView> where TPointView : IStockPointView
	{
		public _StockPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null) : base(useSymbolStyle, pointColorBuilder) { }

		protected override TPointView _toPointView(IPointView pointView)
		{
			if (pointView is ICartesianPointView cpv && cpv is IStockPointView sv)
				return (TPointView)pointView;

			// Any point that is not both cartesian and stock-capable is rejected rather than
			// styled.
			throw new RuntimeError(ErrorCode.ElementIsNotStockPointView);
		}

		protected override IStyle _buildDefaultStyle()
		{
			return _StyleUtility._buildStyle(strokeWidth: 1, stroke: $"{_Const.DarkGray}");
		}

		protected override void _applyDataPointStyle(IStyle style, TPointView pointView)
		{
			_OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
			_applyDataPointStyleOption(style, _stockDataPointStyle(pointView));
			// When no altStyle exists, alternate points keep the regular plot style but get their
			// fill cleared to none.
			if (pointView._isAlternate() && pointView._getPlotView()._getDefinition()._plotConfigOption.altStyle == null)
				_StyleUtility._applyFill(style, _CssColor._none());

			_applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._getCartesianSeriesDataModel()._seriesStyle());

			// Target elements other than these two receive no internal style layer.
			switch (pointView._getTargetElement())
			{
				case SeriesTargetElement.Series:
					_applyDataPointStyleOption(style, pointView._getCartesianSeriesView()._internalStyle());
					break;
				case SeriesTargetElement.Predefined:
					_applyDataPointStyleOption(style, pointView._internalStyle());
					break;
			}
		}

		protected GrapeCity.DataVisualization.Options.IDataPointStyleOption _stockDataPointStyle(TPointView pointView)
		{
			// altStyle is used only for alternate points, and only when it is set.
			return pointView._isAlternate() && pointView._getPlotView()._getDefinition()._plotConfigOption.altStyle != null
			? pointView._getPlotView()._getDefinition()._plotConfigOption.altStyle
			: pointView._getPlotView()._getDefinition()._plotConfigOption.style;
		}
	}
}
