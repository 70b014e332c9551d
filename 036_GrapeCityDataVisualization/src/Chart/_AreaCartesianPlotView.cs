/*
 * Area plot on cartesian axes whose group views are area group views and whose data labels use the
 * cartesian symbol renderer; stacking and whether symbols are shown change how it treats gaps and
 * padding.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _AreaCartesianPlotView<TOwnerView, TGroupView> : _BaseCartesianPlotView<TOwnerView, IAreaCartesianGroupView, ICartesianSeriesView, ICartesianPointView>, IAreaCartesianPlotView where TOwnerView : IPlotListLayoutView where TGroupView : IAreaCartesianGroupView
	{
		public _AreaCartesianPlotView(TOwnerView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
		{
		}

		protected override IAreaCartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
		{
			return new _AreaCartesianGroupView<IAreaCartesianPlotView>(this, data);
		}

		public override IDataLabelsRender _getDataLabelsRender()
		{
			return new _CartesianSymbolDataLabelsRender(this);
		}

		public override Options.ShowNulls _showNulls()
		{
			// Stacked areas always connect across null and NaN points, whatever the plot's own
			// option says.
			if (_isStack())
			{
				return Options.ShowNulls.connect;
			}
			return base._showNulls();
		}

		public override Options.ShowNulls _showNaNs()
		{
			if (_isStack())
			{
				return Options.ShowNulls.connect;
			}
			return base._showNaNs();
		}

		protected override void _analysisFitRangePadding()
		{
			// Range padding and the outline rectangle are adjusted only when symbols are shown;
			// otherwise the outline rectangle is returned unchanged.
			if (showSymbol())
			{
				base._analysisFitRangePadding();
			}
		}

		protected override IRectangle _getModifiedOutlineRectangle(IRectangle outlineRect)
		{
			if (showSymbol())
			{
				return base._getModifiedOutlineRectangle(outlineRect);
			}
			return outlineRect;
		}
	}
}
