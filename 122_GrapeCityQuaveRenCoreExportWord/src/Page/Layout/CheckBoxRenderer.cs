/*
 * Renders a check box report item as one Word paragraph. ParagraphRenderer builds the item's text
 * paragraph, and a separate run holding the check glyph is placed before or after its first run,
 * depending on alignment. Bookmark links are applied last.
 */
namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using System;
	using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Wordprocessing;
	using Extensibility.Rendering.Components;
	using PageReportModel;

	internal static class CheckBoxRenderer
	{
		public static List<OpenXmlElement> Render(LayoutItem2 item, PageContext context)
		{
			// Only ICheckBox items are accepted; any other report item throws ArgumentException.
			if (!(((ItemWrapper)item).ReportItem is ICheckBox cb))
			{
				throw new ArgumentException("ReportItem is not an ICheckBox");
			}

			// Takes the first rendered paragraph that contains a run; First throws if none does,
			// and any further paragraphs are dropped.
			var paragraph = ParagraphRenderer.Render(item, context).First(p => p.GetFirstChild<Run>() != null);
			var checkRun = new Run { RunProperties = GetCheckRunProperties(cb.Style) };
			// The Checked flag picks one of two glyph characters for the run's text.
			checkRun.Append(new Text(cb.Checked ? "\u2611" : "\u2610"));

			// The three right alignments put the glyph after the text's first run; every other
			// alignment puts it before.
			if (cb.CheckAlignment == CheckAlignment.TopRight ||
				cb.CheckAlignment == CheckAlignment.MiddleRight ||
				cb.CheckAlignment == CheckAlignment.BottomRight)
			{
				paragraph.GetFirstChild<Run>().InsertAfterSelf(checkRun);
			}
			else
			{
				paragraph.GetFirstChild<Run>().InsertBeforeSelf(checkRun);
			}

			UnderlineFactory.ApplyBookmarkLink(paragraph, context);

			return new List<OpenXmlElement> { paragraph };
		}

		private static RunProperties GetCheckRunProperties(IStyle style)
		{
			// A null or empty font family falls back to a fixed font name, so the glyph run always
			// has a font set.
			var fontFamily = style.FontFamily;
			if (String.IsNullOrEmpty(fontFamily))
			{
				fontFamily = "MS UI Gothic";
			}

			// Size 20 is in half-points, so the glyph is 10-point; italic, bold, strike and
			// spacing are forced off, while color and underline follow the item's style.
			var runProps = new RunProperties
			{
				RunFonts = new RunFonts
				{
					Ascii = fontFamily,
					HighAnsi = fontFamily,
					ComplexScript = fontFamily,
					EastAsia = fontFamily,
					Hint = FontTypeHintValues.Default

				},
				Color = new Color { Val = StyleConverter.HexColor(style.Color) },
				FontSize = new FontSize { Val = 20.ToString(CultureInfo.InvariantCulture) },
				Italic = new Italic() { Val = new OnOffValue(false) },
				Bold = new Bold() { Val = new OnOffValue(false) },
				Underline = UnderlineFactory.GetUnderline(style.TextDecoration),
				Strike = new Strike() { Val = new OnOffValue(false) },
				Spacing = new Spacing() { Val = 0 }
			};
			return runProps;
		}
	}
}
