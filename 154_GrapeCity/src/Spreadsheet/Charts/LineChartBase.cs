/*
 * Holds the settings shared by a line chart group (grouping, the vary-colors flag, drop lines and
 * a pair of axis ids) and moves them between the chart markup and the in-memory model. ImportNode
 * fills the fields one child element at a time and creates a LineSeries for each series element.
 * ExportNode writes them back in a fixed order that ends with the category and value axis ids. The
 * Stacked100 grouping turns on the percent, show-from-zero and compact-axis properties, and the
 * grouping also picks how UpdateAxisMinMaxValues widens the value range. Assigning either axis
 * sets both ids together, and Clone copies every field onto the base clone.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal abstract class LineChartBase : Chart<LineSeries>
    {
        /// <summary>
        /// Ids of the category and value axes this chart is plotted against. IsShownInCategoryAxis
        /// and IsShownInValueAxis compare axes against these ids, and both are written at the end
        /// of ExportNode.
        /// </summary>
        private protected int _catAxId;
        private protected int _valAxId;
        private protected Grouping _grouping;
        private protected bool _varyColors;
        private protected ShapeProperties _dropLines;

        internal override DataLabelVisibilities SupportedDataLabelVisibilities
        {
            get
            {
                return DataLabelVisibilities.SeriesName |
                    DataLabelVisibilities.CategoryName |
                    DataLabelVisibilities.Value |
                    DataLabelVisibilities.LegendKey |
                    DataLabelVisibilities.LeaderLines |
                    DataLabelVisibilities.ValueFromCells;
            }
        }

        internal Grouping Grouping
        {
            get { return _grouping; }
            set { _grouping = value; }
        }

        internal override int CategoryAxisId
        {
            get { return _catAxId; }
        }

        internal override int ValueAxisId
        {
            get { return _valAxId; }
        }

        internal sealed override bool VaryColors
        {
            get { return _varyColors; }
            set { _varyColors = value; }
        }

        /// <summary>
        /// Is100PercentChart, ShowFromZero and PreferCompactAxis all switch on Stacked100 alone, so
        /// Standard and Stacked behave the same for these three properties.
        /// </summary>
        internal override bool Is100PercentChart
        {
            get { return _grouping == Grouping.Stacked100; }
        }

        internal override bool ShowFromZero
        {
            get { return _grouping == Grouping.Stacked100; }
        }

        public LineChartBase()
        {
            // Both axis ids hold int.MinValue until ImportNode, SetCategoryAxis or SetValueAxis
            // assigns them, and ExportNode writes whatever value is held.
            _catAxId = _valAxId = int.MinValue;
        }

        /// <summary>
        /// Series created through the chart start unsmoothed. Series read in ImportNode use the
        /// default constructor instead, which starts smoothed until a smooth element says
        /// otherwise.
        /// </summary>
        private protected override LineSeries CreateSeries()
        {
            return new LineSeries(false);
        }

        internal override bool SupportCategoryDateAxis
        {
            get
            {
                return true;
            }
        }

        internal override ShapeProperties DropLines
        {
            get { return _dropLines; }
            set { _dropLines = value; }
        }

        internal override CompactAxis PreferCompactAxis
        {
            get
            {
                return _grouping == Grouping.Stacked100 ? CompactAxis.Both : CompactAxis.None;
            }
        }

        /// <summary>
        /// Only the axis id decides the result; plotArea is not consulted.
        /// </summary>
        internal override bool IsShownInCategoryAxis(PlotArea plotArea, Axis axis)
        {
            return CategoryAxisId == axis.Id;
        }

        internal override bool IsShownInValueAxis(IValueAxis axis)
        {
            return ValueAxisId == axis.Id;
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                // ImportAxId receives both ids by reference, so it decides which one the current
                // axId element fills.
                case Consts.axId:
                    ImportAxId(reader, ref _catAxId, ref _valAxId);
                    break;
                // Each dLbls element replaces any earlier labels object rather than merging into
                // it.
                case Consts.dLbls:
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                case Consts.dropLines:
                    _dropLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                    break;
                case Consts.grouping:
                    _grouping = reader.ReadGrouping();
                    break;
                // Series are appended in document order, which is the order ExportNode writes them
                // back.
                case Consts.ser:
                    LineSeries l = new LineSeries();
                    l.Import(reader, packagePart, context, chartObject);
                    AddSeries(l);
                    break;
                case Consts.varyColors:
                    _varyColors = OpenXmlHelper.ParseBoolean(reader.GetValAttributeAsText(), true);
                    break;
                default:
                    reader.IgnoreReadingElement();
                    break;
            }
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = Consts.c)
        {
            // Grouping and varyColors are written before the series, whether or not they were set.
            // Labels and drop lines follow the series, and each is written only when it is not
            // null.
            writer.WritePropertyWithVal(Consts.grouping, _grouping.GetGrouping(), prefix);
            // varyColors is always written with its value, so import reads back the same flag.
            writer.WritePropertyWithVal(Consts.varyColors, _varyColors ? "1" : "0", prefix);
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                this[i].Export(writer, packagePart, context, parent, this, ref rImageId, prefix);
            }
            if (_dLbls != null)
                _dLbls.Export(writer, packagePart, context, parent, this, ref rImageId, prefix, Consts.dLbls);
            // Drop lines are written as a dropLines element wrapping the shape properties, with
            // spPr passed as the child element name.
            if (_dropLines != null)
            {
                writer.WriteStartElement(prefix, Consts.dropLines, null);
                _dropLines.Export(writer, packagePart, context, ref rImageId, parent, false, Consts.spPr, prefix);
                writer.WriteEndElement();
            }
            // The category id is written before the value id. These are the same pair that
            // SetCategoryAxis and SetValueAxis keep together.
            writer.WritePropertyWithVal(Consts.axId, _catAxId, prefix);
            writer.WritePropertyWithVal(Consts.axId, _valAxId, prefix);
        }

        internal override void UpdateAxisMinMaxValues(ChartObject chartObject, ref double min, ref double max, IValueAxis axis, Size chartSize)
        {
            // A grouping other than these three leaves min and max unchanged.
            switch (_grouping)
            {
                case Grouping.Standard:
                    base.UpdateAxisMinMaxValues(chartObject, ref min, ref max, axis, chartSize);
                    break;
                case Grouping.Stacked:
                    UpdateMinMaxValuesStack(this, ref min, ref max, false, axis);
                    break;
                case Grouping.Stacked100:
                    UpdateMinMaxValuesStack(this, ref min, ref max, true, axis);
                    break;
            }
        }

        /// <summary>
        /// Widens min and max for stacked grouping. It uses the per-series values that
        /// BarChartBase.GetValueStackData produces, together with that method's per-category pos
        /// and neg arrays. When isPercentage is set, each value is divided by its category's pos
        /// minus neg, which turns it into a share of the whole stack before it is compared.
        /// </summary>
        internal static void UpdateMinMaxValuesStack<T>(Chart<T> chart, ref double min, ref double max, bool isPercentage, IValueAxis axis) where T : Series, ILineSeries
        {
            double[][] seriesValues;
            double[] neg, pos;
            BarChartBase.GetValueStackData(chart, out seriesValues, out neg, out pos);
            bool isLogarithmic = axis.ScaleType == ScaleType.Logarithmic;
            for (int i = 0, c = chart.Count; i < c; i++)
            {
                double[] serVal = seriesValues[i];
                // pos.Length supplies the category count and is used for every series.
                for (int j = 0; j < pos.Length; j++)
                {
                    // A series with no stack data is skipped at every category.
                    if (serVal == null)
                        continue;
                    double val = serVal[j];
                    // Zero and negative values cannot be placed on a logarithmic axis, so they
                    // never extend the range there.
                    if (val <= 0 && isLogarithmic)
                        continue;
                    if (isPercentage)
                    {
                        // Example: if pos[j] is 30 and neg[j] is -10, the divisor is 40, so a
                        // value of 20 becomes 0.5.
                        double maxStackVal = pos[j] - neg[j];
                        // A zero stack total would divide by zero. The value becomes 0 instead, or
                        // is skipped on a logarithmic axis, where 0 cannot be shown.
                        if (maxStackVal == 0)
                        {
                            if (isLogarithmic)
                                continue;
                            val = 0;
                        }
                        else
                            val = val / maxStackVal;
                    }
                    min = Math.Min(val, min);
                    max = Math.Max(val, max);
                }
            }
            // A second pass lets each series' error bars adjust the range, using that series'
            // stack values and the same pos and neg totals.
            for (int i = 0, c = chart.Count; i < c; ++i)
            {
                var series = chart[i];
                // _size and _innerArray are read directly, and only the first _size slots hold
                // error bars.
                var errorbarCount = series.ErrorBarsList._size;
                if (errorbarCount > 0)
                {
                    for (int j = 0; j < errorbarCount; j++)
                    {
                        var errorbar = series.ErrorBarsList._innerArray[j];
                        errorbar.UpdateAxisMinMaxValues(series.GetNumberValues(), seriesValues[i], pos, neg, ref min, ref max, isPercentage, false, isLogarithmic);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning either axis sets both ids: the given axis and the axis it crosses. For
        /// example, a category axis with Id 10 and CrossAx 20 gives _catAxId 10 and _valAxId 20.
        /// </summary>
        internal override void SetCategoryAxis(Axis catAxis)
        {
            _catAxId = catAxis.Id;
            _valAxId = catAxis.CrossAx;
        }

        internal override void SetValueAxis(IValueAxis valAxis)
        {
            _valAxId = valAxis.Id;
            _catAxId = valAxis.CrossAx;
        }

        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            // varyColors is cleared before base.Initialize runs.
            _varyColors = false;
            base.Initialize(chartObject, chartType);
        }

        /// <summary>
        /// base.Clone builds the new chart, then CopyTo copies the line-specific fields onto it.
        /// </summary>
        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var lineChart = (LineChartBase)base.Clone(chartObject, includeSeries);
            CopyTo(lineChart);
            return lineChart;
        }

        private protected void CopyTo(LineChartBase lineChart)
        {
            lineChart._valAxId = _valAxId;
            lineChart._catAxId = _catAxId;
            lineChart._grouping = _grouping;
            // Drop lines are cloned, not shared. When the source has none, the copy keeps whatever
            // base.Clone left in that field.
            if (_dropLines != null) lineChart._dropLines = _dropLines.Clone(_dropLines.Mutable);
            lineChart._varyColors = _varyColors;
        }
    }
}
