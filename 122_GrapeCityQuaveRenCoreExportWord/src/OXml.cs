/*
 * Builds ready-made paragraphs: a right-aligned red Arial banner for the license message, an empty
 * paragraph of exact height, and a paragraph holding only a page break.
 */
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	[ExcludeFromCodeCoverage]
	internal static class OXml
	{
		public static Paragraph LicenseBanner(string message)
		{
			// FontSize is in half-points, so "18" means 9pt. Arial is set for all four script
			// ranges, so the text keeps one font across scripts.
			return new Paragraph(
				new ParagraphProperties
				{
					Justification = new Justification {Val = JustificationValues.Right}
				},
				new Run(
					new RunProperties
					{
						RunFonts = new RunFonts
						{
							Ascii = "Arial",
							HighAnsi = "Arial",
							ComplexScript = "Arial",
							EastAsia = "Arial"
						},
						Color = new Color {Val = "FF0000"},
						FontSize = new FontSize {Val = "18"}
					},
					new Text(message)
				)
			);
		}

		/// <summary>
		/// Line spacing is fixed to exactly sizeTwips with no space after, so 240 gives a 12pt
		/// line.
		/// </summary>
		public static Paragraph EmptyParagraph(string sizeTwips)
		{
			return new Paragraph
			{
				ParagraphProperties = new ParagraphProperties
				{
					SpacingBetweenLines = new SpacingBetweenLines
					{
						After = "0",
						Line = sizeTwips,
						LineRule = LineSpacingRuleValues.Exact
					}
				}
			};
		}

		public static OpenXmlElement PageBreakParagraph()
		{
			return new Paragraph(new Run(new Break { Type = BreakValues.Page }));
		}
	}
}
