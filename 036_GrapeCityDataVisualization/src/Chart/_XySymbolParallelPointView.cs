/*
 * Places a parallel point on an xy parallel plot at the center of its category's axis line, moved
 * along the axis by the scaled value, and creates its data label view.
 */
using System.Diagnostics.Contracts;

namespace GrapeCity.DataVisualization.Chart
{
	public class _XySymbolParallelPointView<TOwnerView, TPointDataModel> : _BaseSymbolParallelPointView<TOwnerView, TPointDataModel>
		where TOwnerView : IParallelSeriesView where TPointDataModel : IParallelPointDataModel
	{
		public _XySymbolParallelPointView(
				TOwnerView seriesView,
				IParallelCategoryValueModel categoryValue,
				TPointDataModel pointDataModel,
				IPointStyleBuilder pointStyleBuilder
			) : base(seriesView, categoryValue, pointDataModel, pointStyleBuilder)
			{
			}
			protected override IPoint _calculateLocation()
			{
				var pv = this._getParallelSeriesView()._getParallelPlotView();
				// Null results when the plot isn't an xy parallel plot, the axis isn't a line
				// axis, it has no line rectangle, or the scale gives no value.
				if (pv is IXyParallelPlotView)
				{
					var view = (pv as IXyParallelPlotView)._getAxisView(this._getCategoryValue()) as ILineParallelAxisView;
					if (view != null)
					{
						var rect = view._getAxisLineRectangle();
						if (rect == null)
						{
							return default(IPoint);
						}
						var value = this._getValue()._value();
						// With swapped axes the scaled value is x and y is the line's vertical
						// center; otherwise x is the horizontal center, e.g. left 40 and width 20
						// give x 50.
						if (this._getSwapAxes())
						{
							var xv = view._scaleModel._value(value);
							if (xv == null)
							{
								return default(IPoint);
							}
							var y = rect.top + rect.height / 2;
							return new _Point(xv.Value, y);
						}
						else
						{
							var x = rect.left + rect.width / 2;
							var yv = view._scaleModel._value(value);
							if (yv == null)
							{
								return default(IPoint);
							}
							return new _Point(x, yv.Value);
						}
					}
				}
				return default(IPoint);
			}
			public override IDataLabelView _createDataLabelView(Options.IPlotConfigTextOption option)
			{
				var content = this._dataLabel();
				// Without data label content no label view is created.
				if (content != null)
				{
					return new _XySymbolParallelPointDataLabelView(this, content, option);
				}
				return default(IDataLabelView);
			}
	}
}
