using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	/// <summary>
	/// Builds a grid that stands in for a container and takes the container's position and size, so
	/// its children are laid out relative to it.
	/// </summary>
	internal static class ContainerConverter
	{
		/// <summary>
		/// Converts report item with container to another layout item.
		/// </summary>
		public static Grid Convert(IReportItem item, IEnumerable<IReportItem> items, CancellationToken cancel)
		{
			var itemWidth = item.Width;

			// items will be rendered as absolute positioned layout with size equal to container size
			var grid = items.Any(x => !x.Hidden) ?
				LayoutManager.LayoutAsGrid(items, itemWidth, item.Height, cancel) :
				new Grid(new[] { itemWidth }, new[] { item.Height }); // empty list of items should be rendered as grid with one cell of container size
			// The grid takes the container's position because the layout above only sizes it; it
			// is never moved afterwards.
			grid.Left = item.Left;
			grid.Top = item.Top;
			grid.ReportItem = item;
			grid.InheritReportItemSize = true;
			return grid;
		}
	}
}
