/*
 * Reads an RDL TextBox through the base surrogate, then normalizes its writing mode and rebuilds
 * its paragraphs and text runs from the TextBoxParagraphs XML. Each paragraph and run gets its own
 * Style, read by running a StyleSurrogate over that element. The import options then decide
 * whether ConvertedItem becomes formatted text produced by TextBoxConverter or stays the original
 * textbox. ConvertedItem is only meaningful after ReadElement has run.
 */
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Import.Converters;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Import.Surrogates
{
    internal class RdlTextBoxSurrogate : TextBoxSurrogate, IImportSurrogate
    {
        /// <summary>
        /// Set at the end of each ReadElement call, either to the textbox itself or to the
        /// TextBoxConverter result.
        /// </summary>
        public ReportItem ConvertedItem { get; set; }

        private TextBoxImportOptions importOptions;
        public RdlTextBoxSurrogate(Manager manager, TextBoxImportOptions options) : base(manager)
        {
            importOptions = options;
        }

        protected override void ReadElement(ManagedXmlReader reader, TextBox textbox)
        {
            // Runs first because the writing-mode switch below reads textbox.Style after the base
            // surrogate has read the element.
            base.ReadElement(reader, textbox);

            // "Vertical" maps to "tb-rl". "Rotate270" maps to "lr-tb" with Angle "90". Every other
            // value maps to "lr-tb".
            switch (textbox.Style.WritingMode.ToString())
            {
                case "Vertical":
                    textbox.Style.WritingMode = "tb-rl";
                    break;
                case "Rotate270":
                    textbox.Style.WritingMode = "lr-tb";
                    textbox.Style.Angle = "90";
                    break;
                default:
                    textbox.Style.WritingMode = "lr-tb";
                    break;
            }

            var paragraphs = new List<Rdl.Import.Models.Paragraph>();
            // When TextBoxParagraphs is null the list stays empty, which under SmartConvert means
            // the textbox is kept as is.
            if (this.TextBoxParagraphs != null)
            {
                foreach (XElement paragraph in this.TextBoxParagraphs)
                {
                    var importParagraph = ReadParagraphSettings(paragraph);
                    paragraphs.Add(importParagraph);
                    var textRuns = paragraph.Element(this.NameSpace + "TextRuns").Elements(this.NameSpace + "TextRun");
                    // The index restarts at zero for each paragraph, so three runs in one
                    // paragraph get 0, 1 and 2.
                    var index = 0;
                    foreach (XElement textRun in textRuns)
                    {
                        var importTextRun = ReadTextRunSettings(textRun, index++);
                        importParagraph.TextRuns.Add(importTextRun);
                    }
                }
            }

            // ConvertAll always converts. SmartConvert converts only when IsConversionRequired
            // agrees. Any other option keeps the original textbox.
            switch (importOptions.CoversionType)
            {
                case TextBoxConversionType.ConvertAll:
                    ConvertedItem = TextBoxConverter.ConvertToFormattedText(textbox, paragraphs);
                    break;
                case TextBoxConversionType.SmartConvert:
                    if (IsConversionRequired(paragraphs))
                    {
                        ConvertedItem = TextBoxConverter.ConvertToFormattedText(textbox, paragraphs);
                    }
                    else
                    {
                        ConvertedItem = textbox;
                    }
                    break;
                default:
                    ConvertedItem = textbox;
                    break;
            }
        }

        /// <summary>
        /// True for more than one paragraph, or for a single paragraph holding more than one text
        /// run. One paragraph with one run, or no paragraphs at all, returns false.
        /// </summary>
        private bool IsConversionRequired(IEnumerable<Rdl.Import.Models.Paragraph> paragraphs)
        {
            if (paragraphs.Count() > 1)
            {
                return true;
            }
            else if (paragraphs.Count() == 1 && paragraphs.FirstOrDefault().TextRuns.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no Style element this returns a fresh default Style. Otherwise the first Read moves
        /// the inner reader onto the Style element before StyleSurrogate reads it.
        /// </summary>
        private Style ReadStyle(XElement xmlStyle)
        {
            Style style = new Style();
            if (xmlStyle != null)
            {
                StyleSurrogate styleReader = new StyleSurrogate(this.Manager, style);
                using (XmlReader innerReader = xmlStyle.CreateReader())
                {
                    using (var inner = new ManagedXmlReader(innerReader, this.Manager))
                    {
                        inner.Read();
                        style = styleReader.Read(inner) as Style;
                    }
                }
            }

            return style;
        }

        private Rdl.Import.Models.TextRun ReadTextRunSettings(XElement textRun, int index)
        {
            var label = textRun.Element(this.NameSpace + "Label")?.Value;
            var value = textRun.Element(this.NameSpace + "Value");
            // True whenever the Value element has an EvaluationMode attribute, whatever its value.
            // A missing Value element gives null text and false.
            var referenceTextRun = value?.Attribute("EvaluationMode")?.Value != null;
            var importTextbox = new Rdl.Import.Models.TextRun(value?.Value, label, referenceTextRun, index);
            importTextbox.Style = ReadStyle(textRun.Element(this.NameSpace + "Style"));
            return importTextbox;
        }

        private Rdl.Import.Models.Paragraph ReadParagraphSettings(XElement paragraph)
        {
            Rdl.Import.Models.Paragraph importParagraph = new Rdl.Import.Models.Paragraph();
            var style = paragraph.Element(this.NameSpace + "Style");
            importParagraph.ListStyle = paragraph.Element(this.NameSpace + "ListStyle")?.Value;
            // A missing ListLevel counts as "0"; Int32.Parse throws on text that is not an
            // integer.
            importParagraph.ListLevel = Int32.Parse(paragraph.Element(this.NameSpace + "ListLevel")?.Value ?? "0");
            // LineHeight comes from the paragraph's Style element, while the indents and spacing
            // come from the paragraph itself; missing elements pass null to Length.
            importParagraph.LineHeight = new Length(style?.Element(this.NameSpace + "LineHeight")?.Value);
            importParagraph.HangingIndent = new Length(paragraph.Element(this.NameSpace + "HangingIndent")?.Value);
            importParagraph.LeftIndent = new Length(paragraph.Element(this.NameSpace + "LeftIndent")?.Value);
            importParagraph.RightIndent = new Length(paragraph.Element(this.NameSpace + "RightIndent")?.Value);
            importParagraph.SpaceBefore = new Length(paragraph.Element(this.NameSpace + "SpaceBefore")?.Value);
            importParagraph.SpaceAfter = new Length(paragraph.Element(this.NameSpace + "SpaceAfter")?.Value);
            importParagraph.Style = ReadStyle(style);
            return importParagraph;
        }
    }
}
