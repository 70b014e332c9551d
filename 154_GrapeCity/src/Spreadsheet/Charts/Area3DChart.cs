/*
 * Models a 3D area chart. On top of the shared area-chart state it keeps a gap depth and a third,
 * series-axis id. It reads and writes these as the area3DChart element of chart XML. Depth sizing
 * and painting go to the static 3D helpers on Line3DChart, passing this chart's grouping,
 * effective gap depth and series-axis id. Import sends axId and gapDepth children here and every
 * other node to the base reader. Export writes gapDepth before the base nodes and the third axId
 * after them. Clone copies the two extra fields onto the instance the base clone builds through
 * CreateInstance.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Xml;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Extensions;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class Area3DChart
        : AreaChartBase
    {
        /// <summary>
        /// int.MinValue marks that no gapDepth was given. The getter then reports 150, and export
        /// omits the element, so a chart read without one is written back without one.
        /// </summary>
        private const int INVALID_GAP_DEPTH = int.MinValue;
        private const int DEFAULT_GAP_DEPTH = 150;

        private int _axId3;
        /// <summary>
        /// Raw stored value, which may be the sentinel. Read GapDepth for the effective depth and
        /// this field only to decide whether to export it.
        /// </summary>
        private int _gapDepth;

        public Area3DChart()
        {
            this._gapDepth = INVALID_GAP_DEPTH;
            // The series-axis id starts at the same int.MinValue marker until SetSeriesAxis or an
            // imported axId element sets it.
            this._axId3 = INVALID_GAP_DEPTH;
        }

        internal override int GapDepth
        {
            get
            {
                // An imported gapDepth of 200 returns 200; a chart with none returns 150.
                if (this._gapDepth != INVALID_GAP_DEPTH)
                {
                    return this._gapDepth;
                }
                return DEFAULT_GAP_DEPTH;
            }
            set { this._gapDepth = value; }
        }

        internal override bool Is3D
        {
            get { return true; }
        }

        internal override void SetSeriesAxis(Axis seriesAxis)
        {
            this._axId3 = seriesAxis.Id;
        }

        internal override Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
        {
            // Anchors callouts at the left edge, halfway down the point's rectangle. For example,
            // X=10, Y=20, Height=40 gives (10, 40).
            return new Point(dataPointRect.X, dataPointRect.Y + dataPointRect.Height / 2);
        }

        internal override bool Is3DImplemented()
        {
            return true;
        }

        internal override bool IgnoreDuplicateIndex { get { return true; } }

        internal override bool FillableSeries { get { return true; } }

        internal override double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            // Standard grouping uses a depth factor of 1. Stacked and 100% stacked scale by gap
            // depth as a percentage, so the default 150 gives 1.5 and 250 gives 2.5.
            return Line3DChart.GetDepthSize(this, context, plotAreaRect, this._grouping, this._grouping == Charts.Grouping.Standard ? 1 : this.GapDepth / 100.0d);
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            // Passes GapDepth rather than the raw field, so a chart without an explicit gap depth
            // paints with 150.
            return Line3DChart.Paint3D(this, context, drawingContext, this._grouping, this.GapDepth, this._axId3, true);
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                case "axId":
                    // Each axId element goes to ImportAxId with the category, value and
                    // series-axis fields by reference, so the series-axis id that Paint uses can
                    // come from the file.
                    ImportAxId(reader, ref this._catAxId, ref this._valAxId, ref this._axId3);
                    break;
                case "gapDepth":
                    // The raw value is stored even when it equals 150, which makes export write it
                    // back because it is no longer the sentinel.
                    this._gapDepth = reader.GetValAttributeAsInt();
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "area3DChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Element order is gapDepth, then the base nodes, then the series axId last.
            if (this._gapDepth != INVALID_GAP_DEPTH)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "gapDepth", this._gapDepth, prefix);
            }
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", this._axId3, prefix);
        }

        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            switch (this._grouping)
            {
                case Grouping.Stacked:
                    return ChartType.Area3DStacked;
                case Grouping.Stacked100:
                    return ChartType.Area3DStacked100;
                default:
                    return ChartType.Area3D;
            }
        }

        private protected override Chart<AreaSeries> CreateInstance()
        {
            return new Area3DChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base clone builds its object through CreateInstance, so the cast holds; only the
            // two fields the base does not know about are copied here.
            var chart = (Area3DChart)base.Clone(chartObject, includeSeries);
            chart._axId3 = this._axId3;
            chart._gapDepth = this._gapDepth;
            return chart;
        }
    }
}
