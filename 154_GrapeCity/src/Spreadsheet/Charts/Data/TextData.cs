/*
 * Holds a chart text that comes either from a literal string or from a cell formula, stored in a
 * tx element of chart XML that can also carry rich text. Text returns the stored literal unless
 * the source is attached to the calc engine, in which case it returns the evaluated value; setting
 * Text drops the formula binding first. Import fills the formula, the literal and the rich
 * document from txData and rich children. Export writes back whichever of them are present.
 */
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal class TextData : ChartText
    {
        public TextData(): base()
        {

        }
        public TextData(string refersTo): base (refersTo) { }
        internal override string? Text
        {
            get
            {
                // A detached source, or one whose formula was never bound, reports the literal,
                // which may be the cached v value read on import.
                if (!IsAttachedToCalcEngine())
                    return _text;

                var value = CombinedValue;
                return value.Text;
            }
            set
            {
                // The formula binding is dropped before the literal is stored.
                if (IsAttachedToCalcEngine())
                    DeleteInternal(false);

                _text = value;
            }
        }

        internal override void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, bool isFilterred = false)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "txData":
                                // Reads txData's children until its end tag, after which the outer
                                // loop continues at tx level.
                                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    if (reader.NodeType != XmlNodeType.Element)
                                        continue;

                                    switch (reader.LocalName)
                                    {
                                        case "f":
                                            _refersTo = OpenXmlHelper.ReadContentText(reader);
                                            break;
                                        case "v":
                                            // The cached value from the file fills the literal,
                                            // which Text reports until a formula is attached.
                                            _text = OpenXmlHelper.ReadContentText(reader);
                                            break;
                                        default:
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                            break;
                                    }
                                }
                                break;
                            case "rich":
                                (TextDocument = new TextDocument(true)).ReadBody(reader, packagePart, context, context.Worksheet, false);
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal override void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            string? refersTo = GetRefersTo(0, 0, context);
            // tx is skipped only when there is no literal, no formula and no rich document.
            bool hasContent = !string.IsNullOrEmpty(_text) || !string.IsNullOrEmpty(refersTo);
            if (!hasContent && TextDocument == null)
                return;
            writer.WriteStartElement(prefix, "tx", null);
            if (hasContent)
            {
                writer.WriteStartElement(prefix, "txData", null);
                if (!string.IsNullOrEmpty(refersTo))
                {
                    writer.WriteStartElement(prefix, "f", null);
                    writer.WriteString(refersTo);
                    writer.WriteEndElement();
                }
                if (!string.IsNullOrEmpty(_text))
                {
                    writer.WriteStartElement(prefix, "v", null);
                    writer.WriteString(_text);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (TextDocument != null)
            {
                TextDocument.WriteBody(writer, packagePart, context, false, ref rImageId, "rich", prefix, false);
            }
            writer.WriteEndElement();
        }

        private protected override CellRangeDataSource<StringValue> CreateInstance() => new TextData();

        /// <summary>
        /// The formula and the literal are copied only when non-empty, so empty values never
        /// overwrite what base.Clone produced.
        /// </summary>
        internal override CellRangeDataSource<StringValue> Clone(bool cloneFormula)
        {
            var dataSource = (TextData)base.Clone(cloneFormula);
            if (!string.IsNullOrEmpty(_refersTo))
                dataSource._refersTo = _refersTo;
            if (!string.IsNullOrEmpty(_text))
                dataSource._text = _text;

            return dataSource;
        }
    }
}
