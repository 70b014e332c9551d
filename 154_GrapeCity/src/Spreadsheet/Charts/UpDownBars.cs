/*
 * Holds the formatting of up/down bars: shape properties for the up bars and the down bars, plus
 * an integer gap width whose default is 150. It reads and writes the upDownBars element, omitting
 * the gap width when it equals 150. Chart style operations (create defaults, apply, clear and
 * replace colors) use the UpBar and DownBar chart elements through ChartObject. The results of
 * those helpers are stored back into the fields.
 */
using System.Xml;

using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents UpDownBars' format.
    /// </summary>
    internal class UpDownBars
    {
        #region Fields

        /// <summary>
        /// Null means no explicit format for the down bars, so nothing is exported for them.
        /// </summary>
        private ShapeProperties _downBars;

        /// <summary>
        /// Null means no explicit format for the up bars, so nothing is exported for them.
        /// </summary>
        private ShapeProperties _upBars;

        /// <summary>
        /// Stored as an integer. The GapWidth property scales it by 0.01, so 150 becomes 1.5.
        /// </summary>
        private int _gapWidth;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpDownBars"/> class.
        /// </summary>
        public UpDownBars() : this(150) { }

        /// <summary>
        /// The parameterless constructor chains here with 150, the value that Export treats as
        /// default.
        /// </summary>
        internal UpDownBars(int gapWidth) { _gapWidth = gapWidth; }
        #endregion

        #region Properties

        /// <summary>
        /// Represents the union of lines and fills. 
        /// </summary>
        internal ShapeProperties DownBarSpPr
        {
            get { return _downBars; }
            set { _downBars = value; }
        }

        /// <summary>
        /// Represents the union of lines and fills. 
        /// </summary>
        internal ShapeProperties UpBarSpPr
        {
            get { return _upBars; }
            set { _upBars = value; }
        }

        /// <summary>
        /// Specifies the gap width of the chart object.
        /// </summary>
        internal double GapWidth { get { return _gapWidth * 0.01; } }

        /// <summary>
        /// Returns the raw integer without the 0.01 scaling that GapWidth applies.
        /// </summary>
        internal int GetGapWidth()
        {
            return _gapWidth;
        }
        internal void SetGapWidth(int value)
        {
            _gapWidth = value;
        }
        #endregion

        /// <summary>
        /// Reads child elements until the first EndElement, which closes upDownBars. A gapWidth
        /// that is absent leaves the constructor's value, 150 for the default constructor.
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
                            case "gapWidth":
                                _gapWidth = reader.GetValAttributeAsInt();
                                break;
                            case "upBars":
                                // Both bar kinds read their shape properties from the spPr child
                                // of their element.
                                _upBars = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                                break;
                            case "downBars":
                                _downBars = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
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
            writer.WriteStartElement(prefix, "upDownBars", null);

            // 150 is omitted because it is the default. On re-import that relies on the reading
            // instance also starting at 150.
            if (_gapWidth != 150)
                OpenXmlHelper.WritePropertyWithVal(writer, "gapWidth", _gapWidth, prefix);

            // Each bar requests a fresh blip id from the export context right before exporting.
            // The id is passed by reference so its shape properties can use it.
            int rImageId = 0;
            if (_upBars != null)
            {
                rImageId = context.RequestExportedBlipId();
                writer.WriteStartElement(prefix, "upBars", null);
                _upBars.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }

            // Down bars are always written after up bars, and each one only when its properties
            // exist.
            if (_downBars != null)
            {
                rImageId = context.RequestExportedBlipId();
                writer.WriteStartElement(prefix, "downBars", null);
                _downBars.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The copy starts from the default constructor, and the gap width is then overwritten, so
        /// the source value is kept. Each shape is cloned with its own Mutable flag.
        /// </summary>
        internal UpDownBars Clone()
        {
            var ren = new UpDownBars();
            ren._upBars = _upBars == null ? null : _upBars.Clone(_upBars.Mutable);
            ren._downBars = _downBars == null ? null : _downBars.Clone(_downBars.Mutable);
            ren._gapWidth = _gapWidth;
            return ren;
        }

        /// <summary>
        /// Builds bars with the default gap width of 150 and style-derived shape properties for the
        /// UpBar and DownBar elements of the given chart.
        /// </summary>
        internal static UpDownBars CreateDefault(ChartObject chartObject, Chart chart)
        {
            var upDownBars = new UpDownBars();
            upDownBars.UpBarSpPr = chartObject.GetChartElementSpPr(ChartElement.UpBar, chart, null);
            upDownBars.DownBarSpPr = chartObject.GetChartElementSpPr(ChartElement.DownBar, chart, null);
            return upDownBars;
        }

        internal void ClearToMatchStyle(ChartObject chartObject, bool keepCustomSettingsOnly)
        {
            // Both calls pass the same options and differ only in the chart element. The results
            // replace the fields.
            _upBars = chartObject.ClearToMatchStyle(_upBars, ChartElement.UpBar, keepCustomSettingsOnly, true, null, false);
            _downBars = chartObject.ClearToMatchStyle(_downBars, ChartElement.DownBar, keepCustomSettingsOnly, true, null, false);
        }

        internal void ApplyChartStyle(ChartObject chartObject, Chart chart)
        {
            // EnsureInitEffectLst runs only on non-null results, so a style that yields no shape
            // properties leaves the field null.
            _upBars = chartObject.ApplyChartStyle(_upBars, ChartElement.UpBar, chart);
            _upBars?.EnsureInitEffectLst();
            _downBars = chartObject.ApplyChartStyle(_downBars, ChartElement.DownBar, chart);
            _downBars?.EnsureInitEffectLst();
        }

        internal void ReplaceChartStyleColor(ChartObject chartObject, Chart chart)
        {
            // Only bars that already have properties are processed. Each is passed with the
            // style's properties for its element and the chart's color style.
            if (_downBars != null)
                ChartHelper.ReplaceChartStyleColor(_downBars, chartObject.GetChartElementSpPr(ChartElement.DownBar, chart), chartObject.ColorStyle);
            if (_upBars != null)
                ChartHelper.ReplaceChartStyleColor(_upBars, chartObject.GetChartElementSpPr(ChartElement.UpBar, chart), chartObject.ColorStyle);
        }
    }
}
