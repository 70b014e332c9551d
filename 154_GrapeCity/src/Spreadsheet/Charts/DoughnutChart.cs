/*
 * Shows a pie chart variant with a hole and one concentric ring per series. It keeps the hole size
 * as an integer percent, 50 after Initialize, reads it from a holeSize child when importing and
 * writes it after the base nodes inside a doughnutChart element. HoleSize turns the percent into a
 * fraction that GetSeriesRadius uses to place each ring. Data labels default to centre and only
 * the centre position is reported as supported.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class DoughnutChart : PieChart
    {
        /// <summary>
        /// Hole size in percent; HoleSize divides by 100, so 50 becomes 0.5.
        /// </summary>
        private int _holeSize;

        #region Initialization

        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            _holeSize = 50;
            base.Initialize(chartObject, chartType);
        }
        #endregion

        internal int HoleSizeInternal
        {
            get
            {
                return _holeSize;
            }

            set
            {
                _holeSize = value;
            }
        }

        internal override double HoleSize
        {
            get
            {
                return _holeSize * 0.01;
            }
        }

        /// <summary>
        /// Every series is painted, each in its own ring.
        /// </summary>
        private protected override int PaintSeriesCount
        {
            get { return Count; }
        }

        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            // A null series or one without explosion counts as a plain doughnut; any nonzero
            // explosion makes it exploded.
            if (series == null || ((PieSeries)series).Explosion == 0)
                return ChartType.Doughnut;
            else
                return ChartType.DoughnutExploded;
        }

        private protected override bool ShowMultiSeries
        {
            get { return true; }
        }

        /// <summary>
        /// Categories appear in the legend only when the chart varies colours by category.
        /// </summary>
        public override bool ShowCategoryInLegend(ChartObject chartObject)
        {
            return VaryByCategories(chartObject);
        }

        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            // An unspecified position becomes centre; any other position is passed through
            // unchanged.
            if (dataLabelPosition == DataLabelPosition.Unspecified)
                return DataLabelPosition.Center;
            else
                return dataLabelPosition;
        }

        #region Reading and writing

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                case "holeSize":
                    _holeSize = reader.GetValAttributeAsInt();
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        /// <summary>
        /// The band outside the hole is split evenly among the series, and the result is half the
        /// mid-ring distance for the series, divided by 1 + explosion; e.g. hole 0.5 and two series
        /// give (0.5 + 0.25 - 0.125) / 2 = 0.3125 for series 0 and (0.5 + 0.5 - 0.125) / 2 = 0.4375
        /// for series 1.
        /// </summary>
        internal override double GetSeriesRadius(double radius, double holeSize, int seriesIndex, int seriesCount, double explosion)
        {
            return (holeSize + (1 - holeSize) / seriesCount * (seriesIndex + 1) - (1 - holeSize) / seriesCount / 2) / 2 / (1 + explosion);
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "doughnutChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
            // The hole size is written after everything the base class writes, as a plain percent.
            OpenXmlHelper.WritePropertyWithVal(writer, "holeSize", _holeSize, prefix);
        }
        #endregion

        private protected override Chart<PieSeries> CreateInstance()
        {
            return new DoughnutChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base Clone builds the copy through CreateInstance, so the cast holds; the hole
            // size is then copied across.
            DoughnutChart doughnut = (DoughnutChart)base.Clone(chartObject, includeSeries);
            doughnut._holeSize = _holeSize;
            return doughnut;
        }

        /// <summary>
        /// Only centre is reported as supported for data labels.
        /// </summary>
        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            return position == DataLabelPosition.Center;
        }

        /// <summary>
        /// False, so data label positions are not written for this chart type.
        /// </summary>
        internal override bool SupportExportDataLabelPosition()
        {
            return false;
        }
    }
}
