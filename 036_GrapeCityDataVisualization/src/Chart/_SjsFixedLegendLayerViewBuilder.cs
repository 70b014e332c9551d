using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Creates the Sjs fixed legend layer for a plot area, carrying the Sjs legend options into it.
	/// </summary>
	public class _SjsFixedLegendLayerViewBuilder : ILegendLayerViewBuilder
	{
		readonly ISjsLegendViewManagerOption _sjsOption;
		public _SjsFixedLegendLayerViewBuilder(ISjsLegendViewManagerOption option)
		{
			this._sjsOption = option;
		}
		public ILegendLayerView _buildLegendLayerView(IPlotAreaView plotAreaView, List<ILegendView> legendViews)
		{
			// No list view builders and no list view are passed, so the built layer has no extra
			// list view.
			return new _SjsFixedLegendLayerView(plotAreaView, this._sjsOption, legendViews, null, null, null, null, null);
		}
	}
}
