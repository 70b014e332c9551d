using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// Builds an `SjsLegendListView` only for the position that matches the configured
	/// `excelPosition`.
	/// </summary>
	public class _SjsFixedLegendListViewBuilder : ILegendListViewBuilder
	{
		readonly SjsLegendPosition _position;
		readonly bool _showList;
		public _SjsFixedLegendListViewBuilder(ISjsLegendViewManagerOption option, SjsLegendPosition position)
		{
			this._position = position;
			// An unset `excelPosition` counts as `Right`.
			var position1 = _NativeExtension._toNonNullEnum(option.excelPosition, SjsLegendPosition.Right);
			this._showList = position == position1;
		}
		public ILegendListView _buildLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews)
		{
			// Returns null when this builder's position is not the configured one or there are no
			// legend views.
			if (this._showList && legendViews.Count > 0)
			{
				return new SjsLegendListView(legendLayerView, legendViews, this._position);
			}
			return null;
		}
	}
}
