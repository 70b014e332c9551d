using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	/// <summary>
	/// The ListConverter converts a List into a Grid destined for placement into a parent grid.
	/// </summary>
	internal static class ListConverter
	{
		/// <summary>
		/// Function to Convert a List formatted object from the parent grid to a Grid
		/// </summary>
		/// <param name="list">List to be converted to a Grid</param>
		/// <returns>Grid that has the converted List as Report Item</returns>
		internal static Grid Convert(IList list) => Convert(list, CancellationToken.None);

		internal static Grid Convert(IList list, CancellationToken cancel)
		{
			var res = new Grid(list, new[] { list.Width }, new Length[0]);

			// NoRows yields one row holding the no-rows text box in place of any contents.
			if (list.NoRows)
			{
				res.AddRow(Length.Zero).Cells[0].SetReportItem(list.NoRowsTextBox, cancel);
			}
			else if (list.Contents != null)
			{
				var first = true;
				IListContent lastContent = null;
				foreach (var content in list.Contents)
				{
					if (content.Hidden)
					{
						continue;
					}
					lastContent = content;
					var row = res.AddRow(list.Height);
					// AllButFirst puts a break after every row; the last one is cleared after the
					// loop so no break trails the list.
					row.PageBreakAfter = content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.End ||
										 content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.StartAndEnd ||
										 content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.AllButFirst;
					row.PageBreakBefore =
						content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.Start ||
						content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.StartAndEnd ||
						(content.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.AllButFirst && !first);
					var flowLayout = LayoutManager.LayoutAsFlow(content.ReportItems, cancel);

					//set the cell's flowLayout as ReportItem of the cell
					row.Cells[0].Item = flowLayout;
					row.Cells[0].Action = content.Action;

					// The column widens to fit the widest flow content, so a list can end up wider
					// than its declared width.
					if (res.ColumnWidths[0] < flowLayout.ContentWidth)
					{
						res.ColumnWidths[0] = flowLayout.ContentWidth;
					}
					// Padding below the lowest item pads each row out to the list height; for a
					// height of 2in with items ending at 1.5in, the padding is 0.5in.
					if (flowLayout.Items.Any())
					{
						var maxBottom = flowLayout.Items.Max(x => x.Top + x.Height);
						if (maxBottom < list.Height)
						{
							row.Cells[0].Style = new CellStyle(null);
							row.Cells[0].Style.PaddingBottom = list.Height - maxBottom;
						}
					}
					first = false;
				}
				// Only the last visible content counts, so hidden trailing contents do not stop
				// the trailing break being removed.
				if (lastContent != null && lastContent.PageBreak == Extensibility.Rendering.Components.PageBreakLocation.AllButFirst)
				{
					res.Rows[res.RowCount - 1].PageBreakAfter = false;
				}
			}
			res.Left = list.Left;
			res.Top = list.Top;
			res.PageBreakAfter = list.PageBreakAtEnd;
			res.PageBreakBefore = list.PageBreakAtStart;
			res.Bookmark = list.Bookmark;
			res.Height = list.FixedHeight.IsUndefined ? list.Height : list.FixedHeight;
			return res;
		}
	}
}
