/*
 * Picks a parallel point's color: its legend color, else the series view's color, else the palette
 * provider's default color.
 */
using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ParallelPointColorBuilder<
		TPointView>
		: _PointColorBuilder<TPointView>
		where TPointView : IParallelPointView
	{
		protected override TPointView _toPointView(IPointView pointView)
		{
			if (pointView is IParallelPointView)
			{
				return (TPointView)pointView;
			}
			// Views that aren't parallel point views are rejected with a general RuntimeError.
			throw new RuntimeError(ErrorCode.general);
		}
		protected override IColor _calculateColor(TPointView pointView)
		{
			IColor color = pointView._getLegendColor();
			if (color == null)
			{
				color = pointView._getParallelSeriesView().color;
				if (color == null)
				{
					color = pointView._getPlotView()._getDefinition()._paletteColorProvider._defaultColor();
				}
			}
			return color;
		}
	}
}
