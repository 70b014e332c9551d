/*
 * Creates ready-made paragraph elements: a centered red license banner, a fixed-height empty
 * spacer paragraph and a paragraph that forces a page break.
 */
using System;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;
    internal static class ParagraphFactory
    {
        public static Paragraph LicenseBanner(string message)
        {

            // The paragraph properties go first because WordprocessingML requires pPr to come
            // before the paragraph's runs.
            OpenXmlElement[] lElement = new OpenXmlElement[2];


            lElement[0] = new ParagraphProperties { Justification = new Justification { Val = JustificationValues.Center } };

            lElement[1] =
                   new Run(new OpenXmlElement[]
                   {
                           new RunProperties
                           {
                                 // The same font is set for every script slot, so the banner
                                 // renders in one face whatever characters the message holds.
                                 RunFonts = new RunFonts {Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial", EastAsia = "Arial"},
                                            Color = new Color {Val = "FF0000"},
                                            FontSize = new FontSize {Val = "18"}
                           },
                           new Text {Text = message}
                   }
                   );

            return new Paragraph(lElement);
        }

        /// <summary>
        /// Creates new empty Paragraph
        /// </summary>
        /// <param name="sizeTwips">Paragraph size specified in World document twips format</param>
        /// <returns>Newly created paragraph</returns>
        public static Paragraph EmptyParagraph(string sizeTwips)
        {
            // With no space after and an exact line rule, the empty paragraph's height is exactly
            // sizeTwips; for example "240" gives a 12-point line (240 / 20 twips per point).
            return new Paragraph
            {
                ParagraphProperties = new ParagraphProperties
                {
                    SpacingBetweenLines = new SpacingBetweenLines()
                    {
                        After = "0",
                        Line = sizeTwips,
                        LineRule = LineSpacingRuleValues.Exact
                    }
                }
            };
        }

        /// <summary>
        /// A paragraph holding one page break, placed between body blocks (the body's trailing one
        /// is dropped by SectionRenderer).
        /// </summary>
        public static OpenXmlElement PageBreakParagraph()
        {
            return new Paragraph(
                new Run(new OpenXmlElement[]
                {
                        new Break
                        {
                            Type = BreakValues.Page
                        }
                }));
        }
    }
}
