/*
 * Holds a chart data table's display settings: four on/off flags packed into one integer, plus
 * optional shape and text formatting. Import reads the flags and formatting from a chart XML
 * element's children, and Export writes them back as a dTable element. Paint, Initialize,
 * ApplyChartStyle and ClearToMatchStyle each take the formatting from the owning chart object's
 * style, combining it with or replacing the table's own _spPr and _txPr. As an IChartFormatOwner
 * the table has no parent and a fixed shape type, and it takes its automatic formatting from the
 * chart style's data-table element.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class DataTable : IChartFormatOwner
    {
        /// <summary>
        /// Bit set behind the four Show* properties; each constant below is a single bit, so each
        /// flag can change without touching the others.
        /// </summary>
        private int _attributes;
        private const int _SHOW_VERTICAL_BORDER = 0X1;
        private const int _SHOW_HORIZONTAL_BORDER = 0X2;
        private const int _SHOW_OUTLINE = 0X4;
        private const int _SHOW_KEYS = 0X8;

        internal TextDocument _txPr;
        internal ShapeProperties _spPr;

        public DataTable()
        {
            // All four bits are set (0X1 | 0X2 | 0X4 | 0X8 = 15), so a new table shows both
            // borders, the outline and the keys until told otherwise.
            _attributes = 0X1 | 0X2 | 0X4 | 0X8;
        }

        public bool ShowVerticalBorder
        {
            get
            {
                // A nonzero AND means the bit is set, e.g. 15 & 0X1 = 1 gives true and 14 & 0X1 =
                // 0 gives false.
                return (_attributes & _SHOW_VERTICAL_BORDER) != 0;
            }
            set
            {
                // Setting ORs in only this bit and clearing ANDs with its complement, e.g. 15 &
                // ~0X1 = 14, so the other three flags keep their values; the other setters work
                // the same way.
                if (value)
                    _attributes |= _SHOW_VERTICAL_BORDER;
                else
                    _attributes &= ~_SHOW_VERTICAL_BORDER;
            }
        }

        public bool ShowHorizontalBorder
        {
            get
            {
                return (_attributes & _SHOW_HORIZONTAL_BORDER) != 0;
            }
            set
            {
                if (value)
                    _attributes |= _SHOW_HORIZONTAL_BORDER;
                else
                    _attributes &= ~_SHOW_HORIZONTAL_BORDER;
            }
        }

        public bool ShowOutline
        {
            get
            {
                return (_attributes & _SHOW_OUTLINE) != 0;
            }
            set
            {
                if (value)
                    _attributes |= _SHOW_OUTLINE;
                else
                    _attributes &= ~_SHOW_OUTLINE;
            }
        }

        public bool ShowKeys
        {
            get
            {
                return (_attributes & _SHOW_KEYS) != 0;
            }
            set
            {
                if (value)
                    _attributes |= _SHOW_KEYS;
                else
                    _attributes &= ~_SHOW_KEYS;
            }
        }

        /// <summary>
        /// Null, so the table has no format owner above it.
        /// </summary>
        public IChartFormatOwner Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Derives the automatic shape formatting from the chart object's style for the data-table
        /// element, using the theme of the workbook that holds the chart's worksheet.
        /// </summary>
        public ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
        {
            return chartObject.Style.GetChartElementSpPr(ChartElement.DataTable, chartObject.Worksheet._workbook.Theme, true);
        }

        public ShapeProperties ShapeProperties
        {
            get
            {
                return _spPr;
            }
            set
            {
                _spPr = value;
            }
        }

        public TextDocument TextDocument
        {
            get { return _txPr; }
            set
            {
                _txPr = value;
            }
        }

        /// <summary>
        /// False here, and the explicit ChangeShapeType below has an empty body, so the table's
        /// shape type can't be changed through the format-owner interface.
        /// </summary>
        public bool CanChangeShapeType
        {
            get { return false; }
        }

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
        {
        }

        /// <summary>
        /// Reads forward from the current element, handling each child element by its local name
        /// and skipping unknown ones with IgnoreReadingElement; the first EndElement the loop
        /// itself reads is taken as the end of the table and returns.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "showHorzBorder":
                                // Each flag element overwrites only its own bit, so flags absent
                                // from the XML keep their current value, which is on for a new
                                // instance.
                                ShowHorizontalBorder = reader.GetValAttributeAsBoolean(true);
                                break;
                            case "showVertBorder":
                                ShowVerticalBorder = reader.GetValAttributeAsBoolean(true);
                                break;
                            case "showOutline":
                                ShowOutline = reader.GetValAttributeAsBoolean(true);
                                break;
                            case "showKeys":
                                ShowKeys = reader.GetValAttributeAsBoolean(true);
                                break;
                            case "spPr":
                                // A formatting child replaces any formatting already held rather
                                // than merging with it.
                                _spPr = new ShapeProperties(false);
                                _spPr.Import(reader, packagePart, context, null);
                                break;
                            case "txPr":
                                _txPr = new TextDocument(true);
                                _txPr.ReadBody(reader, packagePart, context, context.Worksheet, false);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "dTable", null);
            // Only flags that are off are written, as val "0"; flags that are on are omitted,
            // which Import on a new instance reads back as on, matching the constructor default.
            if (!ShowHorizontalBorder)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showHorzBorder", "0", prefix);
            }
            if (!ShowVerticalBorder)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showVertBorder", "0", prefix);
            }
            if (!ShowOutline)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showOutline", "0", prefix);
            }
            if (!ShowKeys)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "showKeys", "0", prefix);
            }

            // A fresh id is requested from the export context before each formatting block that is
            // written, and passed by reference to that block's writer.
            int levelRelIdx = 0;

            if (_spPr != null)
            {
                levelRelIdx = context.RequestExportedBlipId();
                _spPr.Export(writer, packagePart, context, ref levelRelIdx, parent, false,
                    "spPr", prefix);
            }

            if (_txPr != null)
            {
                levelRelIdx = context.RequestExportedBlipId();
                _txPr.WriteBody(writer, packagePart, context, false, ref levelRelIdx,
                    "txPr", prefix, false);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds the effective shape properties from the chart object for the data-table element,
        /// passing in the table's own _spPr, applies the chart's colour style, then adjusts them by
        /// the zoom scale including DPI before the shape is created and its labels painted.
        /// </summary>
        internal Drawing.DataTableShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            ChartStyle style = context.ChartObject.Style;
            ShapeProperties spPr = context.ChartObject.GetChartElementSpPr(ChartElement.DataTable, null, _spPr);
            spPr = spPr.ApplyChartStyleColor(context.ChartObject.ColorStyle);

            ShapeProperties sPr = ShapeProperties.GetLineAdjustedSpPr(spPr, Utils.ZoomScaleIncludeDpi(drawingContext));

            Drawing.DataTableShape shape = new Drawing.DataTableShape(context, sPr);
            shape.PaintLabels(context, drawingContext);
            return shape;
        }

        /// <summary>
        /// Replaces both formatting objects with the chart style's ones; the text document is
        /// dereferenced at once, so the chart object must return one here.
        /// </summary>
        internal void Initialize(ChartObject chartObject)
        {
            _spPr = chartObject.GetChartElementSpPr(ChartElement.DataTable);
            _txPr = chartObject.GetChartElementTextDocument(ChartElement.DataTable);
            _txPr.EditInPlace = false;
        }

        /// <summary>
        /// The flags are copied as one integer; each formatting object is copied through its own
        /// Clone, and a null one stays null.
        /// </summary>
        internal DataTable Clone()
        {
            DataTable clone = new DataTable();
            clone._attributes = _attributes;
            clone._txPr = _txPr?.Clone();
            clone._spPr = _spPr?.Clone(_spPr.Mutable);
            return clone;
        }

        /// <summary>
        /// Both formatting objects are passed to the chart object with keepCustomSettingsOnly and
        /// replaced with whatever it returns.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            _spPr = chartObject.ClearToMatchStyle(_spPr, ChartElement.DataTable, keepCustomSettingsOnly);
            _txPr = chartObject.ClearToMatchStyle(_txPr, ChartElement.DataTable, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Shape formatting goes through ApplyChartStyle, while the text formatting is rebuilt from
        /// the style's data-table text document with the current _txPr passed in.
        /// </summary>
        internal void ApplyChartStyle(ChartObject chartObject)
        {
            _spPr = chartObject.ApplyChartStyle(_spPr, ChartElement.DataTable);
            _txPr = chartObject.GetChartElementTextDocument(ChartElement.DataTable, null, _txPr);
        }

        /// <summary>
        /// _txPr must already be set, by Initialize, Import or the TextDocument setter, or this
        /// throws a NullReferenceException.
        /// </summary>
        public void SetText(string text, ChartObject chartObject)
        {
            _txPr.Text = text;
        }

        /// <summary>
        /// The default scheme colour is returned whatever the chart object is.
        /// </summary>
        public GrapeCity.Core.SchemeColor GetAutoColor(ChartObject chartObject)
        {
            return GrapeCity.Core.SchemeColor.Default;
        }

        /// <summary>
        /// Starts from the style's default text format for the data-table element, then lets the
        /// chart object prepare it before returning.
        /// </summary>
        public TextDocument GetAutoTextDocument(ChartObject chartObject)
        {
            TextDocument td = chartObject.Style.GetDefaultTextFormat(ChartElement.DataTable,
                chartObject.Worksheet.Workbook, chartObject);
            chartObject.PrepareAutoTextDocument(td);
            return td;
        }

        public void OnUpdatedText()
        {
        }

        /// <summary>
        /// Builds fresh body settings each call: horizontal, unrotated, wrapped text anchored and
        /// centred vertically, with vertical overflow shown as an ellipsis.
        /// </summary>
        internal static TextBodyProperties GetDefaultBodyProperties()
        {
            TextBodyProperties bodyTextPr = new TextBodyProperties();
            bodyTextPr.Rotation = 0;
            bodyTextPr.SpaceFirstLastParagraph = true;
            bodyTextPr.VerticalOverflowValue = TextOverflowType.Ellipsis;
            bodyTextPr.VerticalText = TextOrientation.Horizontal;
            bodyTextPr.WrapText = true;
            bodyTextPr.AnchorCentered = true;
            bodyTextPr.AnchorAlignment = VerticalAlignment.Center;
            return bodyTextPr;
        }

        /// <summary>
        /// Only existing formatting is touched: shape formatting is matched against the style's
        /// data-table shape properties and the chart's colour style, and text fill colours are
        /// applied from the style's data-table text document.
        /// </summary>
        internal virtual void ReplaceChartStyleColor(ChartObject chartObject)
        {
            if (_spPr != null)
            {
                ChartHelper.ReplaceChartStyleColor(_spPr, chartObject.GetChartElementSpPr(ChartElement.DataTable), chartObject.ColorStyle);
            }

            _txPr?.ApplyFillColors(chartObject, chartObject.GetChartElementTextDocument(ChartElement.DataTable, chartObject.Worksheet.Workbook), 0, 1);
        }
    }
}
