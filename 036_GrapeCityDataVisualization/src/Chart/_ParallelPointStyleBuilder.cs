/*
 * Builds a parallel point's style by converting the generic point view to the parallel point type
 * and then applying five layers of style options in a fixed order.
 */
using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ParallelPointStyleBuilder<
		TPointView>
		: _PointStyleBuilder<TPointView>
		where TPointView : IParallelPointView
	{
		/// <summary>
		/// A point style builder; with useSymbolStyle the symbol style options apply, and the color
		/// builder gives the point colors.
		/// </summary>
		public _ParallelPointStyleBuilder(bool useSymbolStyle = false, IPointColorBuilder pointColorBuilder = null) : base(useSymbolStyle, pointColorBuilder)
		{
		}

		protected override TPointView _toPointView(IPointView pointView)
		{
			if (pointView is IParallelPointView)
			{
				return (TPointView)pointView;
			}
			// Views that aren't parallel point views are rejected with a general RuntimeError.
			throw new RuntimeError(ErrorCode.general);
		}
		protected override void _applyDataPointStyle(IStyle style, TPointView pointView)
		{
			// Order is the chart-wide dv config style, the point's own style, the series view
			// style, the series data model style, then the plot config style.
			_OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
			_OptionUtility._applyDataPointStyleOption(style, pointView._internalStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getParallelSeriesView()._internalStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getParallelSeriesView()._getParallelSeriesDataModel()._getSeriesStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.style);
		}
	}
}
