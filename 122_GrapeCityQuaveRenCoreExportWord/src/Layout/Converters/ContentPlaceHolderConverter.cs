/*
 * Wraps a content placeholder as a Grid positioned at the placeholder's Left and Top. Its visible
 * report items are laid out inside it when it has any; otherwise the grid is an empty single cell
 * sized to the placeholder.
 */
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal static class ContentPlaceHolderConverter
	{
		public static Grid Convert(IContentPlaceHolder contentPlaceHolder, CancellationToken cancel)
		{
			// If every item is hidden, layout is skipped entirely and the placeholder keeps its
			// space as a blank cell.
			Grid res = (contentPlaceHolder.ReportItems.Any(x => x.Hidden == false)
						? LayoutManager.LayoutAsGrid(contentPlaceHolder.ReportItems, contentPlaceHolder.Width,
						 contentPlaceHolder.Height, cancel)
						: new Grid(
							new[] { contentPlaceHolder.Width }, new[] { contentPlaceHolder.Height }));

			res.Left = contentPlaceHolder.Left;
			res.Top = contentPlaceHolder.Top;
			res.ReportItem = contentPlaceHolder;
			return res;
		}
	}
}
