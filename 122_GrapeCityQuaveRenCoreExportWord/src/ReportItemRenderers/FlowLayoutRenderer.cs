/*
 * Renders the items of a flow layout from top to bottom as a lazy sequence of Word elements.
 * Vertical gaps between items become empty spacer paragraphs sized in twips. When two neighbouring
 * paragraphs have identical borders, a 1-twip spacer is placed between them so Word does not merge
 * them. Because the result is an iterator, rendering and the cancellation checks run only as the
 * caller enumerates it.
 */
using System.Collections.Generic;
using System.Globalization;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using D = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class FlowLayoutRenderer
	{
		public static IEnumerable<OpenXmlElement> Render(ILayoutItem layoutItem, DocxContext context)
		{
			var layout = (FlowLayout)layoutItem;
			return RenderItems(context, layout.Items);
		}

		/// <summary>
		/// Define if paragraphs have same borders.
		/// </summary>
		private static bool IsSimilarParagraphs(OpenXmlElement prevElement, OpenXmlElement element)
		{
			var prevParagraph = prevElement as D.Paragraph;
			if (prevParagraph?.ParagraphProperties == null)
				return false;

			var paragraph = element as D.Paragraph;
			if (paragraph?.ParagraphProperties == null)
				return false;

			var prevBorders = prevParagraph.ParagraphProperties.ParagraphBorders;
			var borders = paragraph.ParagraphProperties.ParagraphBorders;
			// The result is false if either paragraph has no borders element. Otherwise the top,
			// bottom, left and right borders must all match.
			return prevBorders != null && borders != null &&
				   BordersEquals(prevBorders.GetFirstChild<D.TopBorder>(), borders.GetFirstChild<D.TopBorder>()) &&
				   BordersEquals(prevBorders.GetFirstChild<D.BottomBorder>(), borders.GetFirstChild<D.BottomBorder>()) &&
				   BordersEquals(prevBorders.GetFirstChild<D.LeftBorder>(), borders.GetFirstChild<D.LeftBorder>()) &&
				   BordersEquals(prevBorders.GetFirstChild<D.RightBorder>(), borders.GetFirstChild<D.RightBorder>());
		}

		private static bool BordersEquals(D.BorderType border1, D.BorderType border2)
		{
			// When both borders are missing they count as equal; when only one is missing they do
			// not.
			if (border1 == null && border2 == null)
				return true;
			if (border1 == null || border2 == null)
				return false;
			// Borders match only when size, space, colour and style value are all equal.
			return
				border1.Size.Value == border2.Size.Value &&
				border1.Space.Value == border2.Space.Value &&
				border1.Color.Value == border2.Color.Value &&
				border1.Val.Value == border2.Val.Value;
		}

		private static IEnumerable<OpenXmlElement> RenderItems(DocxContext context, IEnumerable<ILayoutItem> items)
		{
			// The bottom starts at 0, so an item whose Top is above zero gets a leading spacer.
			var prevBottom = 0;
			OpenXmlElement prevElement = null;
			foreach (var item in items)
			{
				// For example, if the previous item ended at 1440 twips and this one starts at
				// 1800, a 360-twip spacer is emitted. Touching or overlapping items get no spacer.
				var emptyInterval = (int)(item.Top.ToTwips() - prevBottom);
				if (emptyInterval > 0)
					yield return OXml.EmptyParagraph(emptyInterval.ToString(CultureInfo.InvariantCulture));

				// Only the first element of each item is compared, and it is compared with the
				// last element emitted, which may belong to the previous item.
				var isFirst = true;
				foreach (var element in ReportItemRenderer.Render(item, context))
				{
					if (context.Cancel.IsCancellationRequested)
						throw new System.OperationCanceledException();

					// if two paragraphs have same borders,
					//    insert empty row between them
					//    to prevent merging paragraphs on word side.
					if (isFirst)
					{
						isFirst = false;
						if (IsSimilarParagraphs(prevElement, element))
							yield return OXml.EmptyParagraph("1");
					}
					prevElement = element;
					yield return element;
				}
				// The bottom is truncated to whole twips before the next gap is measured.
				prevBottom = (int)item.Bottom().ToTwips();
			}
		}
	}
}
