using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// A stock chart group (c:stockChart): three (high, low, close) or four (open, high, low,
    /// close) line series drawn without lines, with hi-low lines and, for four series, up/down
    /// bars. With a volume bar group beside it the plot area makes the VHLC and VOHLC types.
    /// </summary>
    internal sealed class StockChart : LineChartBase
    {
        private ShapeProperties _hiLowLines;
        private UpDownBars _upDownBars;

        public StockChart()
        {
            _grouping = Grouping.Standard;
        }

        internal override ShapeProperties HiLowLines
        {
            get { return _hiLowLines; }
            set { _hiLowLines = value; }
        }

        internal override bool HasHiLowLines
        {
            get { return _hiLowLines != null; }
            set
            {
                if (value == HasHiLowLines)
                    return;
                _hiLowLines = value ? new ShapeProperties(false) : null;
            }
        }

        internal override UpDownBars UpDownBars
        {
            get { return _upDownBars; }
            set { _upDownBars = value; }
        }

        internal override bool IsSupportedUpDownBar()
        {
            return true;
        }

        internal override int GetGapWidth(ChartObject chartObject, int defaultValue = -1)
        {
            if (_upDownBars != null)
                return _upDownBars.GetGapWidth();
            return -1;
        }

        internal override void SetGapWidth(ChartObject chartObject, int value)
        {
            if (_upDownBars != null)
                _upDownBars.SetGapWidth(value);
        }

        internal override ChartType GetChartType(ChartObject chartObject = null, Series series = null)
        {
            var plotArea = chartObject?.PlotArea;
            if (plotArea != null && plotArea.IsStockVolumeChart())
                return Count == 4 ? ChartType.StockVOHLC : ChartType.StockVHLC;
            return Count == 4 ? ChartType.StockOHLC : ChartType.StockHLC;
        }

        /// <summary>
        /// The series of a stock chart (and its volume bars) start without lines: only markers,
        /// hi-low lines and up/down bars show the prices.
        /// </summary>
        internal static ShapeProperties GetDefaultDataPointSpPr(ShapeProperties spPr)
        {
            spPr = spPr.Mutable ? spPr : spPr.Clone(true);
            spPr._lineProperties = Pen.NoPen;
            return spPr;
        }

        internal override ShapeProperties GetDefaultDataPointSpPr(ChartObject chartObject, Series series, bool mutable)
        {
            var spPr = base.GetDefaultDataPointSpPr(chartObject, series, mutable);
            if (mutable)
                return GetDefaultDataPointSpPr(spPr);
            return spPr;
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var chartShape = LineChart.PaintChart(context, drawingContext, this, ValueAxisId, CategoryAxisId, false, true, true, Grouping.Standard, out var lstErrorBars);
            for (var i = lstErrorBars._size - 1; i >= 0; i--)
                chartShape.AddChild(lstErrorBars._innerArray[i], 0);
            return chartShape;
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                case "hiLowLines":
                    _hiLowLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context) ?? new ShapeProperties(false);
                    break;
                case "upDownBars":
                    _upDownBars = new UpDownBars();
                    _upDownBars.Import(reader, packagePart, context);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "stockChart", prefix);
        }

        /// <summary>
        /// Children in the order of the chart schema: series, dLbls, dropLines, hiLowLines,
        /// upDownBars and the two axis ids (a stock chart has no grouping or varyColors).
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            for (int i = 0, count = Count; i < count; ++i)
            {
                this[i].Export(writer, packagePart, context, parent, this, ref rImageId, prefix);
            }
            if (_dLbls != null)
                _dLbls.Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "dLbls");
            if (_dropLines != null)
            {
                writer.WriteStartElement(prefix, "dropLines", null);
                _dropLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }
            if (_hiLowLines != null)
            {
                writer.WriteStartElement(prefix, "hiLowLines", null);
                _hiLowLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }
            _upDownBars?.Export(writer, packagePart, context, parent, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxId, prefix);
        }

        private protected override Chart<LineSeries> CreateInstance()
        {
            return new StockChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var clone = (StockChart)base.Clone(chartObject, includeSeries);
            clone._hiLowLines = _hiLowLines?.Clone(_hiLowLines.Mutable);
            clone._upDownBars = _upDownBars?.Clone();
            return clone;
        }
    }
}
