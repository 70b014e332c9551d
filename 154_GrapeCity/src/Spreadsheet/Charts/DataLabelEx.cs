/*
 * Models a chart point's data label in the extended chart XML, where the index and position are
 * attributes and the visibility flags sit in a visibility child element. Import reads the
 * attributes first and then lets the base class walk the children, with ImportNode taking txPr and
 * visibility. Export picks a dataLabel or dataLabelHidden element and writes the attributes before
 * handing the content to the base class; ExportNode writes visibility ahead of the base children.
 * Unlike the standard label, this label's shape type cannot be changed, and styling uses only the
 * plain label element.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DataLabelEx : BaseDataLabel
    {
        public DataLabelEx()
        {
            // A new label starts with no visibility flags and no position, so export writes
            // neither until they are set.
            _visibility = DataLabelVisibilities.None;
            _dLblPos = DataLabelPosition.Unspecified;
        }

        public DataLabelEx(int idx)
            : this()
        {
            _idx = idx;
        }

        public override bool CanChangeShapeType
        {
            // Labels of this kind keep a fixed shape type.
            get { return false; }
        }

        private protected override PaintableDataLabel CreateInstance()
        {
            // The new instance receives only the point index from this label.
            return new DataLabelEx(_idx);
        }

        internal override void ApplyChartStyle(ChartObject chartObject, Chart chart, BaseDataLabels dataLabels)
        {
            // Only properties the label already has are resolved against the style; absent ones
            // stay null, and callouts get no separate element here.
            if (this.ShapeProperties != null)
            {
                this.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.DataLabel, chart, this.ShapeProperties);
            }

            if (_txPr != null)
            {
                _txPr = chartObject.GetChartElementTextDocument(ChartElement.DataLabel, null, _txPr);
            }
        }

        #region Import XML

        /// <summary>
        /// Import data label from xml.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // This is read before moving to the attributes, because once the reader sits on an
            // attribute, IsEmptyElement reports false.
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "idx": 
                            // Invariant culture keeps the number parse independent of the
                            // machine's locale.
                            _idx = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case "pos":
                            _dLblPos = reader.Value.ParseDataLabelPosition();
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            // An empty element has no children, so the base child walk is skipped and the
            // attributes above are all it holds.
            if (!isEmptyElement)
            {
                base.Import(reader, packagePart, context);
            }
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            string name = reader.LocalName;
            switch (name)
            {
                case "txPr":
                    // Reads the text properties and stores them on the label.
                    ChartText _tx1 = new ChartText();
                    _tx1.TextDocument = new TextDocument(true);
                    _tx1.TextDocument.ReadBody(reader, packagePart, context, context.Worksheet, false);
                    // Only the text document is kept; the ChartText wrapper is dropped after
                    // reading.
                    _txPr = _tx1.TextDocument;
                    break;
                case "visibility":
                    // The out parameter records which flags the element actually named, and
                    // ExportNode later uses it to decide whether to write visibility at all.
                    _visibility = DataLabelsEx.ReadDataLabelVisibilities(reader, out _visibilitySet);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }

        #endregion

        #region Export XML

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            // A hidden label is written as an empty dataLabelHidden element with its index but no
            // position or children.
            if (Deleted)
            {
                writer.WriteStartElement(prefix, "dataLabelHidden", null);
                if (_idx != -1)
                {
                    writer.WriteAttributeString("idx", _idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
                }
            }
            else
            {
                // Attributes must be written before base.Export adds child elements, since
                // XmlWriter cannot add attributes once element content has started.
                writer.WriteStartElement(prefix, "dataLabel", null);
                if (_idx != -1)
                {
                    writer.WriteAttributeString("idx", _idx.ToString(SpreadsheetHelper.InvariantCultureInfo));
                }
                if (_dLblPos != DataLabelPosition.Unspecified)
                {
                    writer.WriteAttributeString("pos", _dLblPos.GetDataLabelPosition());
                }

                base.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            }
            // Closes whichever of the two elements was opened above.
            writer.WriteEndElement();
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            // The element appears only if at least one flag was given; for example, ShowValue
            // alone set to true writes visibility with value="1" and no other attributes.
            if (_visibilitySet != DataLabelVisibilities.None)
            {
                writer.WriteStartElement(prefix, "visibility", null);
                // Only the series name, category name and value flags are written in this element.
                if (IsSet(DataLabelVisibilities.SeriesName))
                {
                    writer.WriteAttributeString("seriesName", this.ShowSeriesName ? "1" : "0");
                }
                if (IsSet(DataLabelVisibilities.CategoryName))
                {
                    writer.WriteAttributeString("categoryName", this.ShowCategoryName ? "1" : "0");
                }
                if (IsSet(DataLabelVisibilities.Value))
                {
                    writer.WriteAttributeString("value", this.ShowValue ? "1" : "0");
                }
                writer.WriteEndElement();
            }

            // The remaining children come from the base class, after visibility.
            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
        }
        #endregion
    }
}
