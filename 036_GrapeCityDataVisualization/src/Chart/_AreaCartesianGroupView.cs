/*
 * Lays out a group of area series on a cartesian plot: it creates one area series view per series,
 * works out the y value that the filled areas reach down to, and stores it as a base line before
 * the base class lays out the series.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _AreaCartesianGroupView<TOwnerView> : _BaseCartesianGroupView<TOwnerView, IAreaCartesianSeriesView>, IAreaCartesianGroupView where TOwnerView : ICartesianPlotView
	{
		private IBaseLine baseLine = default;

		public _AreaCartesianGroupView(TOwnerView ownerView, ICartesianGroupDataModel dataModel) : base(ownerView, dataModel)
		{
		}

		public IBaseLine _getBaseLine()
		{
			return baseLine;
		}

		protected override IAreaCartesianSeriesView _createCartesianSeriesView(ICartesianSeriesDataModel data, int index)
		{
			return new _AreaCartesianSeriesView(this, data);
		}

		/// <summary>
		/// Uses the x axis origin option if it is set and lies within the y scale's minimum and
		/// maximum, where a missing bound counts as 0. Otherwise it returns the maximum if that is
		/// below 0, else the minimum if that is above 0, else 0. For example, minimum 5, maximum 20
		/// and no origin gives 5.
		/// </summary>
		public double _yOrigin()
		{
			IAxisView xAxisView = _xAxisView();
			IAxisView yAxisView = _yAxisView();
			double? origin = xAxisView._getDefinition()._option.origin;
			double? minimum = yAxisView._scaleModel._minimum;
			double zero = 0;
			double? maximum = yAxisView._scaleModel._maximum;
			return origin == null || origin.Value < (minimum ?? zero) || origin.Value > (maximum ?? zero) ? maximum != null && maximum.Value < zero ? maximum.Value : minimum != null && minimum.Value > zero ? minimum.Value : zero : origin.Value;
		}

		protected override void _layoutSeriesViews(IRender render, IRectangle rectangle, IRenderContext context)
		{
			IDataDomain valueRange = _yAxisView()._scaleModel._scale._valueRange();
			double? test1 = valueRange._min;
			double? test2 = _yOrigin();
			double check = Math.max(new double?[] { test1, test2, null });
			// Outside cartesian axis mode the origin is ignored and the base line sits at the
			// value range minimum.
			if (_getAxisMode() != Options.AxisMode.cartesian)
			{
				check = valueRange._min.Value;
			}
			// The base line is stored before the base layout runs.
			baseLine = new _BaseLine(this, check);
			base._layoutSeriesViews(render, rectangle, context);
		}
	}
}
