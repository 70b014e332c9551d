/*
 * Places a parallel point on a radial plot by mapping its raw value through the axis view of its
 * category.
 */
using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public class _RadialSymbolParallelPointView<
			TOwnerView,
			TPointDataModel
		>
		: _BaseSymbolParallelPointView<TOwnerView, TPointDataModel>
		where TOwnerView : IParallelSeriesView
		where TPointDataModel : IParallelPointDataModel
	{
		public _RadialSymbolParallelPointView(TOwnerView seriesView, IParallelCategoryValueModel categoryValue, TPointDataModel pointDataModel, IPointStyleBuilder pointStyleBuilder) : base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
		{
		}
		protected override IPoint _calculateLocation()
		{
			IPoint pl = default;
			var cv = this._getCategoryValue();
			foreach (var view in this._getParallelSeriesView()._getParallelPlotView()._getAxisViews())
			{
				// Interface operands compare by reference here, so only the axis view holding this
				// same category value object matches; the first match wins, and no match gives
				// null.
				if (view._getCategoryValue() != cv)
				{
					continue;
				}
				pl = view._toLocation(this._getValue().rawValue);
				return pl;
			}
			return default(IPoint);
		}
	}
}
