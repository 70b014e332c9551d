/*
 * Converts a canvas group's child items into a flat, lazily produced sequence of Word elements and
 * emulates vertical positions with spacer paragraphs. RenderItems tracks the previous item's
 * bottom in twips and inserts an empty paragraph for any gap. BorderCompare and BordersEqual
 * detect neighbouring paragraphs with identical borders, so that a thin separator can keep them
 * apart.
 */
namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using System;
	using System.Collections.Generic;
    using System.Globalization;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Wordprocessing;

	internal static class LayoutRenderer
	{
		public static IEnumerable<OpenXmlElement> Render(LayoutItem2 layoutItem, PageContext context)
		{
			var group = (CanvasGroup)layoutItem;
			return RenderItems(context, group.Items);
		}

		/// <summary>
		/// Returns false unless both elements are paragraphs with border settings; after that, all
		/// four sides must match.
		/// </summary>
		private static bool BorderCompare(OpenXmlElement p1, OpenXmlElement p2)
		{
			var par1 = p1 as Paragraph;
			if (par1?.ParagraphProperties == null)
				return false;
			var par2 = p2 as Paragraph;
			if (par2?.ParagraphProperties == null)
				return false;

			var border1 = par1.ParagraphProperties.ParagraphBorders;
			var border2 = par2.ParagraphProperties.ParagraphBorders;
			if (border1 == null || border2 == null)
				return false;

			return BordersEqual(border1.GetFirstChild<TopBorder>(), border2.GetFirstChild<TopBorder>()) &&
				BordersEqual(border1.GetFirstChild<BottomBorder>(), border2.GetFirstChild<BottomBorder>()) &&
				BordersEqual(border1.GetFirstChild<LeftBorder>(), border2.GetFirstChild<LeftBorder>()) &&
				BordersEqual(border1.GetFirstChild<RightBorder>(), border2.GetFirstChild<RightBorder>());
		}

		private static bool BordersEqual(BorderType b1, BorderType b2)
		{
			// A side missing on both paragraphs counts as equal; a side missing on only one does
			// not.
			if (b1 == null && b2 == null)
				return true;
			if (b1 == null || b2 == null)
				return false;
			return b1.Size.Value == b2.Size.Value && b1.Space.Value == b2.Space.Value &&
				b1.Color.Value == b2.Color.Value && b1.Val.Value == b2.Val.Value;
		}

		private static IEnumerable<OpenXmlElement> RenderItems(PageContext context, IEnumerable<LayoutItem2> items)
		{
			var bottom = 0;
			OpenXmlElement lastItemRendered = null;
			foreach (var layoutItem in items)
			{
				// This is the gap from the previous item's bottom: for example, Top at 2000 twips
				// after a bottom of 1400 yields a 600 spacer. Overlapping items give zero or a
				// negative value and get no spacer.
				var offset = (int)(layoutItem.Top.ToTwips() - bottom);
				if (offset > 0)
				{
					yield return ParagraphFactory.EmptyParagraph(offset.ToString(CultureInfo.InvariantCulture));
				}

				var isFirstElement = true;
				foreach (var openXmlItem in ItemRenderer.Render(layoutItem, context))
				{
					// Cancellation is checked for each produced element, and only while the caller
					// enumerates, since this method is an iterator.
					if (context.Cancel.IsCancellationRequested)
					{
						throw new OperationCanceledException();
					}

					if (isFirstElement)
					{
						isFirstElement = false;
						// Word draws adjacent paragraphs with identical borders as one box, so a
						// size 1 spacer goes between them. Only each item's first element is
						// compared with the last element output.
						if (BorderCompare(lastItemRendered, openXmlItem))
						{
							yield return ParagraphFactory.EmptyParagraph("1");
						}
					}

					lastItemRendered = openXmlItem;
					yield return openXmlItem;
				}

				// Updated after the item's elements are output, so the next item's offset is
				// measured from this bottom.
				bottom = (int)LayoutGeometry.Bottom(layoutItem).ToTwips();
			}
		}
	}
}
