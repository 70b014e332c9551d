using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ParallelPointStyleBuilder<
		TPointView>
		: _PointStyleBuilder<TPointView>
		where TPointView : IParallelPointView
	{
		protected override TPointView _toPointView(IPointView pointView)
		{
			if (pointView is IParallelPointView)
			{
				return (TPointView)pointView;
			}
			throw new RuntimeError(ErrorCode.general);
		}
		protected override void _applyDataPointStyle(IStyle style, TPointView pointView)
		{
			_OptionUtility._applyStyleOption(style, pointView._getPlotView()._getDefinition()._dvConfigOption.style);
			_OptionUtility._applyDataPointStyleOption(style, pointView._internalStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getParallelSeriesView()._internalStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getParallelSeriesView()._getParallelSeriesDataModel()._getSeriesStyle());
			_OptionUtility._applyDataPointStyleOption(style, pointView._getPlotView()._getDefinition()._plotConfigOption.style);
		}
	}
}
