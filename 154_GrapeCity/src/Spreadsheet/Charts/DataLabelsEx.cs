/*
 * Data-label set for SeriesEx series, with its own element layout in place of the inherited dLbls
 * node handling. Import reads the pos attribute and then the child elements, building DataLabelEx
 * children for dataLabel and marking labels deleted for dataLabelHidden. Export writes the same
 * shape back: the pos attribute, numFmt, spPr, txPr, a visibility element with three flags, an
 * optional separator, and then the children. Defaults are reduced compared with DataLabels: no
 * default text document is created, Initialize only turns on the value flag, and styling touches
 * only shape or text properties that already exist.
 */
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DataLabelsEx : DataLabels
    {
        /// <summary>
        /// Own sentinel, returned through NoLabelInstance so that IsNoLabel and Clone recognise it
        /// instead of the DataLabels sentinel.
        /// </summary>
        internal static new readonly DataLabelsEx NoLabel = new DataLabelsEx { Deleted = true };

        public DataLabelsEx()
        {
            // Starts with the default linked number format and no explicit position, so Export
            // writes no pos attribute until one is set.
            _numFmt = LinkedNumberFormat.Default;
            _dLblPos = DataLabelPosition.Unspecified;
        }

        /// <summary>
        /// Changing the shape type is always refused for this label set.
        /// </summary>
        public override bool CanChangeShapeType
        {
            get
            {
                return false;
            }
        }

        private protected override DataLabels NoLabelInstance => NoLabel;

        /// <summary>
        /// True when the number format is linked to the source data.
        /// </summary>
        public bool IsSourceNumberFormat => _numFmt.SourceLinked;

        private protected override PaintableDataLabel CreateInstance()
        {
            return new DataLabelsEx();
        }

        private protected override BaseDataLabel CreateDataLabel(int idx)
        {
            return new DataLabelEx(idx);
        }

        private protected override void InitDefaultTxPr(ChartObject chartObject)
        {
            //note: for DataLabelEx , do nothing
        }

        /// <summary>
        /// Ignores all its arguments and replaces the visibility bits with just the value flag;
        /// _visibilitySet is left as it was.
        /// </summary>
        internal override void Initialize(ChartObject chartObject, Workbook workbook, bool initTxPr = true)
        {
            _visibility = DataLabelVisibilities.Value;
        }

        /// <summary>
        /// Unlike DataLabels, missing shape or text properties stay missing and child labels are
        /// not visited.
        /// </summary>
        internal override void ApplyChartStyle(ChartObject chartObject, Chart chart, BaseDataLabels dataLabels)
        {
            if (this.ShapeProperties != null)
            {
                this.ShapeProperties = chartObject.GetChartElementSpPr(ChartElement.DataLabel, chart, this.ShapeProperties);
            }

            if (_txPr != null)
            {
                _txPr = chartObject.GetChartElementTextDocument(ChartElement.DataLabel, null, _txPr);
            }
        }

        internal override void ResetLayout(Series series)
        {
            // series must be a SeriesEx for this cast. Layouts other than sunburst and waterfall
            // clear the position, so it is not exported.
            switch (((SeriesEx)series).SeriesLayout)
            {
                case SeriesLayout.Sunburst:
                    this.DataLabelPosition = DataLabelPosition.Center;
                    break;
                case SeriesLayout.Waterfall:
                    this.DataLabelPosition = DataLabelPosition.OutsideEnd;
                    break;
                default:
                    this.DataLabelPosition = DataLabelPosition.Unspecified;
                    break;
            }
        }

        /// <summary>
        /// Formats a value with this set's number format in the context of the given workbook.
        /// </summary>
        internal FormatResult GetValueText(Workbook workbook, double value)
        {
            return _numFmt.Format(workbook, value);
        }

        /// <summary>
        /// Replaces the inherited Import: attributes are read first, then child elements until this
        /// element's end tag.
        /// </summary>
        internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            // Captured before moving onto attributes, because IsEmptyElement no longer describes
            // the element once the reader sits on an attribute.
            var isEmpty = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "pos":
                            _dLblPos = reader.Value.ParseDataLabelPosition();
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            if (!isEmpty)
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "numFmt":
                                    _numFmt = reader.ReadNumberFormat(context);
                                    break;

                                case "spPr":
                                    ShapeProperties = new ShapeProperties(false);
                                    ShapeProperties.Import(reader, packagePart, context, null);
                                    break;

                                case "txPr":
                                    _txPr = new TextDocument(true);
                                    _txPr.ReadBody(reader, packagePart, context, context.Worksheet, true);
                                    break;

                                case "visibility":
                                    // Also records through _visibilitySet which of the three flags
                                    // were present in the file.
                                    _visibility = ReadDataLabelVisibilities(reader, out _visibilitySet);
                                    break;

                                case "separator":
                                    if (!reader.IsEmptyElement)
                                    {
                                        // An empty separator element leaves Separator unchanged.
                                        Separator = PaintableDataLabel.ReadSeparator(reader);
                                    }

                                    break;

                                case "dataLabel":
                                    var dataLabel = new DataLabelEx();
                                    dataLabel.Import(reader, packagePart, context);
                                    _dataLabels.Add(dataLabel.Index, dataLabel);
                                    break;

                                // Marks the label at idx as deleted. The idx attribute must parse
                                // as an invariant-culture integer, or int.Parse throws.
                                case "dataLabelHidden":
                                    // isEmpty is reused here only to decide whether the rest of
                                    // this child element must be skipped.
                                    isEmpty = reader.IsEmptyElement ;
                                    var idx = int.Parse(reader.GetAttribute("idx"), SpreadsheetHelper.InvariantCultureInfo);
                                    if (!TryGet(idx, out BaseDataLabel label))
                                    {
                                        // A hidden point with no label yet gets a plain DataLabel,
                                        // not a DataLabelEx.
                                        label = new DataLabel(idx);
                                        _dataLabels.Add(idx, label);
                                    }

                                    label.Deleted = true;
                                    if (!isEmpty)
                                    {
                                        reader.IgnoreReadingElement();
                                    }
                                  
                                    break;

                                default:
                                    reader.IgnoreReadingElement();
                                    break;
                            }

                            break;

                        // The first end tag reached is taken as this element's own, which relies
                        // on every case above consuming its whole child element.
                        case XmlNodeType.EndElement:
                            return;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the inherited export entirely; the base node and extension writers are not used
        /// here.
        /// </summary>
        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c", string name = "dLbls")
        {
            writer.WriteStartElement(prefix, name, null);
            // Position is written only when set; ResetLayout and import are what set it.
            if (_dLblPos != DataLabelPosition.Unspecified)
            {
                writer.WriteAttributeString("pos", this._dLblPos.GetDataLabelPosition());
            }

            _numFmt.Export(writer, prefix);
            ShapeProperties?.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
            _txPr?.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);

            // Only series name, category name and value are written, each always as 1 or 0, even
            // when they were never explicitly set.
            writer.WriteStartElement(prefix, "visibility", null);
            writer.WriteAttributeString("seriesName", (_visibility & DataLabelVisibilities.SeriesName) != 0 ? "1" : "0");
            writer.WriteAttributeString("categoryName", (_visibility & DataLabelVisibilities.CategoryName) != 0 ? "1" : "0");
            writer.WriteAttributeString("value", (_visibility & DataLabelVisibilities.Value) != 0 ? "1" : "0");
            writer.WriteEndElement(); //visibility

            if (Separator != null)
            {
                writer.WriteStartElement(prefix, "separator", null);
                writer.WriteString(Separator);
                writer.WriteEndElement();
            }

            // Children are written in point-index order after the collection's own settings.
            var count = _dataLabels.Length;
            for (var i = 0; i < count; i++)
            {
                _dataLabels._innerArray[i].Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);
            }

            writer.WriteEndElement(); //dLbls
        }

        /// <summary>
        /// Returns the flags that are shown, while visibilitySet receives every flag whose
        /// attribute was present, true or false. For example, seriesName="0" with value="1" returns
        /// Value and sets SeriesName and Value. Attributes other than these three are ignored.
        /// </summary>
        internal static DataLabelVisibilities ReadDataLabelVisibilities(XmlReader reader, out DataLabelVisibilities visibilitySet)
        {
            var visibility = DataLabelVisibilities.None;
            visibilitySet = DataLabelVisibilities.None;
            // Read before moving onto attributes, for the same reason as in Import.
            var isEmpty = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "seriesName":
                            if (reader.ReadAttributeAsBoolean())
                            {
                                visibility |= DataLabelVisibilities.SeriesName;
                            }

                            visibilitySet |= DataLabelVisibilities.SeriesName;
                            break;

                        case "categoryName":
                            if (reader.ReadAttributeAsBoolean())
                            {
                                visibility |= DataLabelVisibilities.CategoryName;
                            }

                            visibilitySet |= DataLabelVisibilities.CategoryName;
                            break;

                        case "value":
                            if (reader.ReadAttributeAsBoolean())
                            {
                                visibility |= DataLabelVisibilities.Value;
                            }

                            visibilitySet |= DataLabelVisibilities.Value;
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            if (!isEmpty)
            {
                // Skips any content so the reader ends at this element's end.
                reader.IgnoreReadingElement();
            }

            return visibility;
        }
    }
}
