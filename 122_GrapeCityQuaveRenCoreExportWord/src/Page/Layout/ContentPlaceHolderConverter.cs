/*
 * Builds a LayoutTable for a content placeholder at the placeholder's position and linked back to
 * it.
 */
using System;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class ContentPlaceHolderConverter
	{
		public static LayoutTable Convert(IContentPlaceHolder contentPlaceHolder, CancellationToken cancel)
		{
			// If every item is hidden, the table is empty and only keeps the placeholder's width
			// and height.
			var result = contentPlaceHolder.ReportItems.Any(i => !i.Hidden) ?
				// the contentPlaceHolder must hold a visible item, otherwise - empty table
				PageLayout.LayoutFixedSize(contentPlaceHolder.ReportItems, contentPlaceHolder.Width, contentPlaceHolder.Height, cancel) :
				new LayoutTable(new[] { contentPlaceHolder.Width }, new[] { contentPlaceHolder.Height });

			result.Left = contentPlaceHolder.Left;
			result.Top = contentPlaceHolder.Top;
			result.ReportItem = contentPlaceHolder;
			return result;
		}
	}
}
