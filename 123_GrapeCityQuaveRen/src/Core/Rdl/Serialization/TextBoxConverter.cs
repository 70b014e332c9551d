/*
 * Reads a text box from XML and decides which report item stands for it. After the base reader
 * fills the text box, its writing mode is remapped and each paragraph element is read, with its
 * text runs, into ParagraphSettings. Depending on the import options, the text box is either kept
 * or passed with those paragraphs to FormattedTextConverter2. The outcome is stored in
 * ConvertedItem.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class TextBoxConverter : TextBoxSerializer, IItemConverter
    {
        /// <summary>
        /// This is set once by the constructor and is read only when choosing the conversion. Null
        /// options make that choice throw.
        /// </summary>
        private TextBoxImportOptions importOptions;

        private ReportItem convertedItem;

        public ReportItem ConvertedItem
        {
            get
            {
                return convertedItem;
            }
            set
            {
                convertedItem = value;
            }
        }

        public TextBoxConverter(SerializationContext manager, TextBoxImportOptions options)
            : base(manager)
        {
            importOptions = options;
        }

        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, TextBox textBox)
        {
            // The base read must come first. It fills the text box whose writing mode is remapped
            // below and which the converter receives.
            base.ReadItemContent2(reader, textBox);
            switch (textBox.Style.WritingMode.ToString())
            {
                case "Vertical":
                    textBox.Style.WritingMode = "tb-rl";
                    break;
                // Rotate270 becomes lr-tb plus an angle of 90. Any other value, including an empty
                // one, falls to lr-tb.
                case "Rotate270":
                    textBox.Style.WritingMode = "lr-tb";
                    textBox.Style.Angle = "90";
                    break;
                default:
                    textBox.Style.WritingMode = "lr-tb";
                    break;
            }
            List<ParagraphSettings> list = new List<ParagraphSettings>();
            // With no paragraph elements the list stays empty, so SmartConvert keeps the text box.
            if (ParagraphElements != null)
            {
                foreach (XElement paragraphElement in ParagraphElements)
                {
                    ParagraphSettings paragraph = ReadParagraph(paragraphElement);
                    list.Add(paragraph);
                    // Each paragraph needs a TextRuns child. Otherwise Element returns null, and
                    // calling Elements on it throws.
                    IEnumerable<XElement> enumerable = paragraphElement.Element(DefaultNamespace + "TextRuns").Elements(DefaultNamespace + "TextRun");
                    // Run indexes restart at 0 for each paragraph, so three runs get 0, 1 and 2.
                    int num = 0;
                    foreach (XElement textRunElement in enumerable)
                    {
                        TextRunSettings textRun = ReadTextRun(textRunElement, num++);
                        paragraph.TextRuns.Add(textRun);
                    }
                }
            }
            switch (importOptions.CoversionType | importOptions.ConversionType)
            {
                case TextBoxConversionType.ConvertAll:
                    ConvertedItem = FormattedTextConverter2.ConvertToFormattedText(textBox, list);
                    break;
                // SmartConvert converts only text spread over several paragraphs or runs. Any
                // unlisted conversion type keeps the text box.
                case TextBoxConversionType.SmartConvert:
                    if (HasMultipleTextRuns(list))
                    {
                        ConvertedItem = FormattedTextConverter2.ConvertToFormattedText(textBox, list);
                    }
                    else
                    {
                        ConvertedItem = textBox;
                    }
                    break;
                default:
                    ConvertedItem = textBox;
                    break;
            }
        }

        /// <summary>
        /// Two or more paragraphs, or one paragraph with two or more runs, count as multiple. One
        /// paragraph with one run, or no paragraphs, returns false.
        /// </summary>
        private bool HasMultipleTextRuns(IEnumerable<ParagraphSettings> paragraphs)
        {
            if (paragraphs.Count() > 1)
            {
                return true;
            }
            if (paragraphs.Count() == 1 && paragraphs.FirstOrDefault().TextRuns.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing style element yields a fresh Style. Otherwise the serializer's result replaces
        /// it, and the as cast gives null if that result is not a Style.
        /// </summary>
        private Style ReadStyle(XElement styleElement)
        {
            Style result = new Style();
            if (styleElement != null)
            {
                StyleSerializer manager = new StyleSerializer(Manager2, result);
                using XmlReader reader = styleElement.CreateReader();
                using NamespaceMappingXmlReader mappingReader = new NamespaceMappingXmlReader(reader, Manager2);
                mappingReader.Read();
                result = (manager.Read(mappingReader) as Style);
            }

            return result;
        }

        private TextRunSettings ReadTextRun(XElement textRunElement, int index)
        {
            string label = textRunElement.Element(DefaultNamespace + "Label")?.Value;
            XElement xElement = textRunElement.Element(DefaultNamespace + "Value");
            // The flag checks only that an EvaluationMode attribute exists, not its value. Without
            // a Value element, value is null and evaluate is false.
            bool evaluate = xElement?.Attribute("EvaluationMode")?.Value != null;
            string value;
            if (xElement != null)
            {
                value = xElement.Value;
            }
            else
            {
                value = null;
            }

            return new TextRunSettings(value, label, evaluate, index)
            {
                Style = ReadStyle(textRunElement.Element(DefaultNamespace + "Style"))
            };
        }

        private ParagraphSettings ReadParagraph(XElement paragraphElement)
        {
            ParagraphSettings textCollection = new ParagraphSettings();
            XElement xElement = paragraphElement.Element(DefaultNamespace + "Style");
            textCollection.ListStyle = paragraphElement.Element(DefaultNamespace + "ListStyle")?.Value;
            // An absent ListLevel counts as 0, and non-integer text makes int.Parse throw.
            textCollection.ListLevel = int.Parse(paragraphElement.Element(DefaultNamespace + "ListLevel")?.Value ?? "0");
            // Line height comes from inside the paragraph's Style element, while indents and
            // spacing sit directly under the paragraph. Absent elements pass null to Length.
            textCollection.LineHeight = new Length(xElement?.Element(DefaultNamespace + "LineHeight")?.Value);
            textCollection.HangingIndent = new Length(paragraphElement.Element(DefaultNamespace + "HangingIndent")?.Value);
            textCollection.LeftIndent = new Length(paragraphElement.Element(DefaultNamespace + "LeftIndent")?.Value);
            textCollection.RightIndent = new Length(paragraphElement.Element(DefaultNamespace + "RightIndent")?.Value);
            textCollection.SpaceBefore = new Length(paragraphElement.Element(DefaultNamespace + "SpaceBefore")?.Value);
            textCollection.SpaceAfter = new Length(paragraphElement.Element(DefaultNamespace + "SpaceAfter")?.Value);
            textCollection.Style = ReadStyle(xElement);
            return textCollection;
        }
    }
}
