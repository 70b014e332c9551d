/*
 * Models one series in a pie-style chart. It stores the explosion as a whole percentage, a sparse
 * list of per-point overrides kept sorted by point index, and its own data labels. These
 * round-trip through the explosion, dPt and dLbls elements, and unrecognised elements go to the
 * base series. Initialisation gives exploded chart types a 25% explosion, and picking up
 * formatting copies the explosion only between exploded types. Clone, delete, tooltip text and
 * system-colour label styling for vary-colour charts are handled here as well.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using System;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.CalcEngine;
    using System.Xml;
    using GrapeCity.IO.Packaging;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
    using GrapeCity.Spreadsheet.Localization;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Charts.Drawing;
    using Round = System.Math;

    internal class PieSeries : Category2DSeries
    {
        /// <summary>
        /// Whole percent as stored in the file; Explosion exposes it as a fraction.
        /// </summary>
        int _explosion;
        /// <summary>
        /// GetDataPoint binary-searches this list by point index and inserts new points at their
        /// sorted position, while AddDataPoint appends, so the order holds only if points are added
        /// in ascending index order.
        /// </summary>
        DynamicArray<DataPoint> _dataPoints;
        DataLabels _dLbls;

        public PieSeries()
        {
            _dataPoints = new DynamicArray<DataPoint>(0);
        }

        internal override void Delete(Chart owner = null)
        {
            _explosion = 0;
            _dLbls = null;
            _dataPoints.Clear();
            base.Delete(owner);
        }

        internal double Explosion
        {
            // 25 stored reads as 0.25.
            get { return _explosion * 0.01; }
            // Rounds to the nearest whole percent, with halves away from zero: 0.125 becomes 13
            // and 0.3333 becomes 33.
            set { _explosion = (int)Round.Round(value * 100, MidpointRounding.AwayFromZero); }
        }

        public override DataLabels DataLabels 
        { 
            get => _dLbls; 
            set => _dLbls = value;
        }
        internal override void ClearDataLabels()
        {
            // Clearing stores the NoLabel instance, whereas Delete resets the labels to null.
            _dLbls = DataLabels.NoLabel;
        }

        private protected override DataLabels CreateDataLabels()
        {
            // The created labels are stored as this series' labels as well as returned.
            return _dLbls = new DataLabels();
        }

        internal override void AddDataPoint(DataPoint dataPoint)
        {
            _dataPoints.Add(dataPoint);
        }

        internal override void ApplyDataLabels(ChartObject chartObject, PaintableDataLabel dataLabel, DataLabelVisibilities visible, string separator, ChartStyle oldStyle = null)
        {
            dataLabel.ApplyDataLabels(chartObject, visible, separator, oldStyle);
        }

        internal override DataLabels GetPickUpDataLabels(Series target)
        {
            DataLabels retVal = DataLabels;
            // Percentages only make sense on pie-type targets, so for any other series type a
            // percentage display is switched to value. The change is made on this series' own
            // DataLabels object, which is what gets returned.
            if (!((object)target is PieSeries) && retVal != null && retVal.ShowPercentage)
            {
                retVal.ShowPercentage = false;
                retVal.ShowValue = true;
            }
            return retVal;
        }

        internal override void ClearCustomDataPoints()
        {
            _dataPoints.Clear();
        }

        internal override DataPoint GetDataPoint(int index, bool create = false, Chart chart = null)
        {
            // A miss returns the complement of the insertion point: with indices [1, 4], looking
            // up 3 yields -2, and ~(-2) = 1 inserts it between them.
            int dataPointIndex = _dataPoints.BinarySearch(index);
            if (dataPointIndex < 0)
            {
                if (create)
                {
                    var dataPoint = new DataPoint();
                    dataPoint.Index = index;
                    _dataPoints.Insert(~dataPointIndex, dataPoint);
                    return dataPoint;
                }
                else
                {
                    return null;
                }
            }
            // A hit returns the stored override, so callers edit the existing entry.
            return _dataPoints._innerArray[dataPointIndex];
        }

        internal override int GetCustomDataPointCount()
        {
            return _dataPoints._size;
        }

        /// <summary>
        /// The index here is a position in the sorted override list, not a data point index.
        /// </summary>
        internal override DataPoint GetCustomDataPoint(int index)
        {
            return _dataPoints._innerArray[index];
        }

        internal override double EnsureDisplayDataLabelPercent(double value)
        {
            // Percent labels show magnitude only, so -0.2 is displayed as 0.2.
            return Round.Abs(value);
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            switch (reader.LocalName)
            {
                case "explosion":
                    // The explosion element holds an integer percent, stored without scaling.
                    _explosion = reader.GetValAttributeAsInt();
                    break;
                case "dPt":
                    {
                        var dataPointNode = new DataPoint();
                        dataPointNode.Import(reader, packagePart, context);
                        AddDataPoint(dataPointNode);
                    }
                    break;
                case "dLbls":
                    _dLbls = new DataLabels();
                    _dLbls.Import(reader, packagePart, context);
                    break;
                default:
                    base.ImportNode(reader, packagePart, context);
                    break;
            }
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
        {
            // Zero is left out of the output, so a series without explosion writes no element.
            if (_explosion != 0) OpenXmlHelper.WritePropertyWithVal(writer, "explosion", _explosion, prefix);

            // Writes the overrides, then the labels, then the base series elements.
            BarSeries.ExportDataPoints(_dataPoints, this, writer, packagePart, context, parent, ref rImageId, prefix);

            _dLbls?.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);

            base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
        }

        internal override void Initialize(int seriesIndex, ChartObject chartObject, Chart ownerChart, ChartType ownerChartType)
        {
            // Despite the variable name, the test is for the three exploded chart types, which
            // start with a 25% explosion before the base initialisation runs.
            var use3d = ownerChartType == ChartType.PieExploded || ownerChartType == ChartType.Pie3DExploded || ownerChartType == ChartType.DoughnutExploded;
            if (use3d)
            {
                _explosion = 25;
            }

            base.Initialize(seriesIndex, chartObject, ownerChart, ownerChartType);
        }

        internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
        {
            // Explosion is copied only when both this series and the source series belong to
            // exploded chart types; otherwise this series keeps its own value.
            if (series is PieSeries pieSeries)
            {
                Chart chart = chartObj.PlotArea.GetChartFromSeries(this);
                switch (chart.GetChartType(chartObj, this))
                {
                    case ChartType.PieExploded:
                    case ChartType.DoughnutExploded:
                    case ChartType.Pie3DExploded:
                        chart = chartObj.PlotArea.GetChartFromSeries(series);
                        switch (chart.GetChartType(chartObj, series))
                        {
                            case ChartType.PieExploded:
                            case ChartType.DoughnutExploded:
                            case ChartType.Pie3DExploded:
                                _explosion = pieSeries._explosion;
                                break;
                        }
                        break;
                }
            }
            base.PickUpFrom(chartObj, worksheet, series);
        }

        private void CopyFrom(PieSeries source, bool isExplosion)
        {
            if (isExplosion)
                _explosion = source._explosion;
            // The override list and the labels are cloned so the two series do not share them;
            // missing labels stay null.
            _dataPoints = source._dataPoints.Clone();
            _dLbls = (DataLabels)source._dLbls?.Clone(true, true);
        }

        private protected override Series CreateInstance()
        {
            return new PieSeries();
        }

        internal override Series Clone(ChartObject chartObject)
        {
            PieSeries series = (PieSeries)base.Clone(chartObject);
            // Pie-specific state, including explosion, is copied onto the base clone.
            series.CopyFrom(this, true);
            return series;
        }

        internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
        {
            var chartObject = chartHitTestResult.ChartObjectHit;
            Chart chart = chartObject.PlotArea.GetChartFromSeries(this);
            string seriesName = chartObject.GetSeriesDisplayName(chartHitTestResult);
            var index = chartHitTestResult.Index;
            var description = Localizer.Chart.GetLocalizedText("Tooltip.PieSeries.DataPoint");
            var localizedDataPointName = chartObject.GetPointDisplayName(chart, this, index);
            var pointShape = chartObject.FindChartShape(chartHitTestResult) as DataPointShape;
            // With no data point shape under the hit, there is no tooltip.
            if (pointShape == null)
                return null;
            var numFmt = GetValueSource(false).GetLinkedNumberFormat();
            var valueNumText = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, pointShape.Value, ref numFmt).Text;
            // The format receives the series name, point name, formatted value and percentage;
            // 0.256 shows as "26%".
            return string.Format(description, seriesName, localizedDataPointName, valueNumText, pointShape.PercentageValue.ToString("0%"));
        }

        internal override string GetDataPointTooltipText(ChartObject chartObject, int dataPointIndex)
        {
            return "0";
        }

        internal override void InitializeVaryColorDataLabels(ChartObject chartObject, bool keepCustomSettings = false)
        {
            DataLabels dLbls = _dLbls;
            // Nothing is restyled when the series has no labels or they are deleted.
            if (dLbls == null || dLbls.Deleted)
                return;

            var defaultStyle = chartObject.Style.GetDefaultTextFormat(
                ChartElement.DataLabel, chartObject.Worksheet.Workbook, chartObject, false);
            var defaultSpPr = chartObject.Style.GetChartElementSpPr(ChartElement.DataLabel, chartObject.Worksheet.Workbook.Theme);
            var txPrFill = defaultStyle[0].DefaultFormat.Fill;
            var spPrFill = defaultSpPr?._fill;
            var txPrOutlineFill = defaultSpPr?._lineProperties?.Brush;

            // Restyling runs only when the default text fill, label fill or label outline brush is
            // system-based.
            if (txPrFill?.IsSystemBased() == true || spPrFill?.IsSystemBased() == true || txPrOutlineFill?.IsSystemBased() == true)
            {
                TextDocument dataLabelsTextDocument = dLbls.TextDocument;
                var chart = chartObject.PlotArea.GetChartFromSeries(this);

                if (dataLabelsTextDocument != null)
                {
                    int displayIndex = chartObject.PlotArea.GetSeriesDisplayIndex(chart, this);
                    // Series labels that carry text formatting are merged with the scheme colour
                    // picked for this series' display index.
                    dataLabelsTextDocument = dataLabelsTextDocument.Clone().MergeWithScheme(chartObject, defaultStyle, chartObject.ColorStyle.GetSchemeColor(displayIndex, chart.Count), keepCustomSettings);
                    defaultStyle = chartObject.GetChartElementTextDocument(ChartElement.DataLabel, chartObject.Worksheet.Workbook, dataLabelsTextDocument, false);
                }
                if (defaultStyle.BodyProperties == null)
                {
                    defaultStyle.BodyProperties = DataLabels.GetDefaultBodyProperties();
                }
                var dataPointCount = chart.GetDataPointCount(this);
                bool first = true;
                for (int i = 0; i < dataPointCount; i++)
                {
                    BaseDataLabel dataLabel;
                    // With keepCustomSettings, an existing per-point label keeps its formatting
                    // and is only merged with the series settings below.
                    if (!keepCustomSettings || !dLbls.TryGet(i, out dataLabel))
                    {
                        dataLabel = dLbls.GetOrCreate(i);
                        // The first new label takes the style object itself and later ones take
                        // clones, so labels never share one instance.
                        dataLabel.TextDocument = first ? defaultStyle : defaultStyle?.Clone();
                        first = false;
                    }
                    dataLabel.Merge(dLbls, false);
                }
            }
        }
    }
}
