/*
 * Describes a bubble chart: its settings, how it reads and writes them as Open XML, and how it
 * paints, labels and scales its series. Bubble-specific state (3D look, size scale,
 * negative-bubble display, size mode) sits in four fields; series created, imported or restyled
 * here receive the 3D flag from them. Before painting, the largest bubble size across all series
 * is stored in the painting context; axis ranges are then widened so bubbles at the edges fit.
 * Data-range reporting merges each series' value and bubble-size ranges, and returns three empty
 * references as soon as any merge fails.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;

using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class BubbleChart : XYChart<BubbleSeries>
    {
        /// <summary>
        /// Chart-wide 3D look; new series copy it in CreateSeries, and UpdateStyle pushes it to
        /// existing series.
        /// </summary>
        private bool _bubble3D;
        /// <summary>
        /// Bubble size as a percentage, 100 by default; export omits it at 100, and
        /// GetBubbleBasedSize uses its square root as a multiplier.
        /// </summary>
        private int _bubbleScale;
        /// <summary>
        /// When false, negative bubble sizes get no data label and are excluded from the maximum
        /// passed to the size-values Max call.
        /// </summary>
        private bool _showNegBubbles;
        /// <summary>
        /// Written out as "w" when Width and as "area" for every other value.
        /// </summary>
        private SizeRepresents _sizeRepresents;

        internal override bool IsSupportedMarker => false;

        internal override DataLabelVisibilities SupportedDataLabelVisibilities => DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.LegendKey | DataLabelVisibilities.SeriesName | DataLabelVisibilities.Value | DataLabelVisibilities.BubbleSize | DataLabelVisibilities.ValueFromCells;

        /// <summary>
        /// Adds BubbleSize to the base defaults only for callout labels; non-callout labels keep
        /// the base set unchanged.
        /// </summary>
        internal override DataLabelVisibilities GetDefaultDataLabelVisibilitites(bool isCallout)
        {
            var result = base.GetDefaultDataLabelVisibilitites(isCallout);
            if (isCallout)
                result |= DataLabelVisibilities.BubbleSize;
            return result;
        }

        /// <summary>
        /// Colors vary by point on a bare instance, and the scale starts at 100 so a chart with no
        /// imported bubbleScale exports none.
        /// </summary>
        public BubbleChart()
        {
            VaryColors = true;
            _bubbleScale = 100;
        }

        public BubbleChart(bool bubble3D) : this()
        {
            _bubble3D = bubble3D;
        }

        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            // Reset before the base initialization runs, so a chart set up through Initialize does
            // not vary colors by point, unlike the constructor default.
            VaryColors = false;
            base.Initialize(chartObject, chartType);
        }

        internal SizeRepresents SizeRepresents
        {
            get { return _sizeRepresents; }
            set { _sizeRepresents = value; }
        }

        internal bool ShowNegativeBubbles
        {
            get { return _showNegBubbles; }
            set { _showNegBubbles = value; }
        }

        internal int BubbleScale
        {
            get { return _bubbleScale; }
            set { _bubbleScale = value; }
        }

        private protected override BubbleSeries CreateSeries()
        {
            var series = new BubbleSeries();
            series.SetBubble3D(_bubble3D);
            return series;
        }

        internal bool Bubble3D
        {
            get
            {
                return _bubble3D;
            }
            set
            {
                _bubble3D = value;
            }
        }

        /// <summary>
        /// After the base copies state from the old chart, the chart's 3D flag is pushed back onto
        /// every series so they all match it.
        /// </summary>
        internal override void PickUpFrom(ChartObject oldChartObject, ChartObject chartObject, Worksheet worksheet, Chart chart, bool pickUpDataPoint, ChartType chartType, ChartType oldType = ChartType.Unspecified)
        {
            base.PickUpFrom(oldChartObject, chartObject, worksheet, chart, pickUpDataPoint, chartType, oldType);
            UpdateStyle(Bubble3D);
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingSurface)
        {
            // Must be set before PaintChart runs so the shared line-chart painting code can read
            // the largest size from the context; it stays NaN when no series has size values.
            context.MaxBubbleSize = GetMaxBubbleSize();
            ChartElementShape shape = LineChart.PaintChart<BubbleSeries>(context, drawingSurface, this, ValueAxisId, CategoryAxisId, false, true, true, Grouping.Standard, out var errorBars, true);
            // Error bars returned by the shared painter are attached to the front of the shape.
            LineChart.AddErrorBarsAtBegin(shape, errorBars);
            return shape;
        }

        /// <summary>
        /// For example, 150 gives 1.5; GetBubbleBasedSize takes the square root of this value.
        /// </summary>
        internal double BubbleScalePercent
        {
            get
            {
                return _bubbleScale / 100.0d;
            }
        }

        /// <summary>
        /// Legend keys on data labels use the bubble's painted marker properties for that point, so
        /// they match the bubble; the given properties are used only when there is no series.
        /// </summary>
        internal override ShapeProperties GetDataLabelLegendEntrySpPr(ChartPaintingContext context, IDrawingContext drawingContext, ShapeProperties legendEntrySpPr, Series series, int index)
        {
            if (series != null)
                return ((BubbleSeries)series).GetPaintingMarkerSpPr(context, this, index, true);
            return legendEntrySpPr;
        }

        internal override ChartElementShape PaintLegendSymbol(ChartPaintingContext context, IDrawingContext drawingContext, Series series, int dataPointIndex, ShapeProperties spPr, Rectangle legendEntryRect)
        {
            return Legend.PaintLegendSymbol(context, drawingContext, series, dataPointIndex, spPr, legendEntryRect, false);
        }

        internal override ShapeProperties GetLegendEntrySpPr(ChartPaintingContext context, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex)
        {
            if (series != null)
                return ((BubbleSeries)series).GetPaintingMarkerSpPr(context, this, dataPointIndex, true);
            return legendEntrySpPr;
        }

        /// <summary>
        /// Widens the value-axis range by the largest bubble radius so edge bubbles are not
        /// clipped. It first computes the auto-layout plot rectangle, stores it in the context, and
        /// uses it to set the bubble-to-plot ratio.
        /// </summary>
        internal override void UpdateAxisMinMaxExtra(ChartPaintingContext context, IDrawingContext drawingContext, IValueAxis valueAxis, ref double min, ref double max, double dataMin, double dataMax)
        {
            // The rotated size of the chart's title shape and of its legend are what the plot-area
            // calculation is given; a missing shape counts as an empty size.
            var plotAreaShape = context.ChartShape.TitleShape;
            var plotAreaDecendantsSize = plotAreaShape != null ? plotAreaShape.RotatedBoundsImpl.Size : new Size();
            var legendShape = context.ChartShape.LegendShape;
            var legendSize = legendShape != null ? legendShape.RotatedBoundsImpl.Size : new Size();

            var plotRectangle = context.AutoLayoutPlotRect = context.ChartObject.CalculatePlotAreaRect(
                context, plotAreaDecendantsSize, legendSize, Utils.DeviceScaleFactor(drawingContext));
            var plotRect      = plotRectangle;
            var bubbleSize    = GetBubbleBasedSize(plotRect.Size);
            // Example: a 400x300 plot at scale 100 gives a bubble size of 60, so the ratio is 60 /
            // 300 = 0.2.
            var ratio         = bubbleSize / Math.Min(plotRect.Width, plotRect.Height);
            if (valueAxis.ScaleType == ScaleType.Linear)
            {
                // Linear axis: with min 0 and max 10, a ratio of 0.2 adds 2 on each side. The data
                // bounds become dataMin - 2 and dataMax + 2, and the range grows only where these
                // pass the current bounds.
                var dataExtra = (max - min) * ratio;
                dataMin -= dataExtra;
                dataMax += dataExtra;
                min = Math.Min(min, dataMin);
                max = Math.Max(max, dataMax);
            }
            else
            {
                // Non-linear axis: the padding is a factor rather than an offset, dividing the
                // lower bound and multiplying the upper bound. A new bound is taken only if it is
                // positive and widens the range.
                var dataRatio = (max / min) * ratio;
                dataMin /= dataRatio;
                dataMax *= dataRatio;

                if (dataMax > 0 && dataMax > max)
                    max = dataMax;
                if (dataMin > 0 && dataMin < min)
                    min = dataMin;
            }
        }

        /// <summary>
        /// Returns NaN when no series has bubble-size data; otherwise it returns the largest
        /// per-series maximum.
        /// </summary>
        private double GetMaxBubbleSize()
        {
            double maxSize = double.NaN;
            var negative = ShowNegativeBubbles;
            for (var index = 0; index < Count; index++)
            {
                var series = GetGenericSeries(index);
                var sizeData = series.GetBubbleSizeSource(false);
                if (sizeData == null)
                    continue;
                var sizeValues = sizeData.Data;
                if (sizeValues == null)
                    continue;
                var max = sizeValues.Max(negative, true);
                if (double.IsNaN(maxSize) || max > maxSize)
                    maxSize = max;
            }
            return maxSize;
        }

        internal override bool ShouldPaintDataLabel(Series series, int dataPointIndex)
        {
            var bubbleSize = ((BubbleSeries)series).GetBubbleSizeValue(dataPointIndex);
            // Labels are skipped for NaN or infinite sizes, for zero, and for negative sizes
            // unless negative bubbles are shown.
            if (CoreRT.IsInfinityOrNaN(bubbleSize) || (bubbleSize < 0 && !ShowNegativeBubbles) || bubbleSize == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Builds one combined range for categories, values and series names across all series, or
        /// three empty references if the series do not line up.
        /// </summary>
        internal override (WorksheetReference, WorksheetReference, WorksheetReference) GetDataRange(ref Direction direction)
        {
            var resultCats        = WorksheetReference.Empty;
            var resultNumVals     = WorksheetReference.Empty;
            var resultSeriesNames = WorksheetReference.Empty;
            for (var index = 0; index < Count; index++)
            {
                var    series       = GetGenericSeries(index);
                var    dataRanges   = series.GetDataRange(ref direction);
                var    cats         = dataRanges.Item1;
                var    numVals      = dataRanges.Item2;
                var    seriesName   = dataRanges.Item3;
                // Every series with a name must share the same name reference, or the whole result
                // is empty.
                if (!seriesName.IsEmpty)
                {
                    if (resultSeriesNames.IsEmpty)
                        resultSeriesNames = seriesName;
                    else if (!resultSeriesNames.Equals(seriesName))
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
                // The bubble-size range is merged with the Y values so both count as the numeric
                // block; a series with no size range uses its values alone.
                var size = series.GetBubbleSizeRange();
                if (size.IsEmpty)
                    size = numVals;
                else
                {
                    size = SpreadsheetHelper.CombineReferences(numVals, size, ref direction);
                    if (size.IsEmpty)
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
                if (resultNumVals.IsEmpty)
                    resultNumVals = size;
                else
                {
                    resultNumVals = SpreadsheetHelper.CombineReferences(resultNumVals, size, ref direction);
                    if (resultNumVals.IsEmpty)
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }

                // When categories start on the same row as the values, their last row is stretched
                // to the size block's last row, so both cover the same rows before merging.
                if (cats.Row == numVals.Row)
                    cats.Row2 = size.Row2;

                if (resultCats.IsEmpty)
                    resultCats = cats;
                else
                {
                    resultCats = SpreadsheetHelper.CombineReferences(resultCats, cats, ref direction);
                    if (resultCats.IsEmpty)
                        return (WorksheetReference.Empty, WorksheetReference.Empty, WorksheetReference.Empty);
                }
            }
            return (resultCats, resultNumVals, resultSeriesNames);
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            // Elements named here are bubble-specific; all others, shared chart settings included,
            // go to the base reader.
            switch (reader.LocalName)
            {
                case "bubbleScale":
                    _bubbleScale = reader.GetValAttributeAsInt();
                    break;
                case "ser":
                    // Each ser element becomes a new series, read in full before it is added.
                    var series = new BubbleSeries();
                    series.Import(reader, packagePart, context, chartObject);
                    AddSeries(series);
                    break;
                case "showNegBubbles":
                    _showNegBubbles = reader.GetValAttributeAsBoolean(false);
                    break;
                case "sizeRepresents":
                    _sizeRepresents = reader.ReadSizeRepresents();
                    break;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            ExportCore(writer, packagePart, context, parent, ref rImageId, "bubbleChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);

            // Written only when it differs from the default of 100, while showNegBubbles and
            // sizeRepresents are always written after the base nodes.
            if (_bubbleScale != 100)
                OpenXmlHelper.WritePropertyWithVal(writer, "bubbleScale", _bubbleScale, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "showNegBubbles", _showNegBubbles, prefix);
            switch (_sizeRepresents)
            {
                case SizeRepresents.Width:
                    OpenXmlHelper.WritePropertyWithVal(writer, "sizeRepresents", "w", prefix);
                    break;
                default:
                    OpenXmlHelper.WritePropertyWithVal(writer, "sizeRepresents", "area", prefix);
                    break;
            }
        }

        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            // With a series, its own 3D state decides the type; with no series, the chart-wide
            // flag decides.
            var bubble3D = series == null ? Bubble3D : ((BubbleSeries)series).IsBubble3D(this);
            if (!bubble3D)
                return ChartType.Bubble;
            else
                return ChartType.Bubble3DEffect;
        }

        private protected override Chart<BubbleSeries> CreateInstance()
        {
            return new BubbleChart();
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base clone copies shared state and series; the four bubble fields are copied
            // here as well.
            var clone = (BubbleChart)base.Clone(chartObject, includeSeries);
            clone._bubble3D = _bubble3D;
            clone._bubbleScale = _bubbleScale;
            clone._showNegBubbles = _showNegBubbles;
            clone._sizeRepresents = _sizeRepresents;
            return clone;
        }

        /// <summary>
        /// Callout anchors sit at the bubble's center, not at an edge.
        /// </summary>
        internal override Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
        {
            return dataPointRect.Center;
        }

        /// <summary>
        /// Sets the chart flag and applies it to every current series, overriding any 3D setting a
        /// series held before.
        /// </summary>
        internal void UpdateStyle(bool is3DBubble)
        {
            _bubble3D = is3DBubble;
            for (var index = 0; index < Count; ++index)
            {
                var genericSeries = GetGenericSeries(index);
                genericSeries.ApplyBubble3D(is3DBubble);
            }
        }

        internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
        {
            // An unspecified position falls back to Right; any explicit position is resolved by
            // the base.
            if (dataLabelPosition != DataLabelPosition.Unspecified)
                return base.GetDataLabelPosition(dataLabelPosition, shapeType);
            return DataLabelPosition.Right;
        }

        internal override bool SupportDataLabelPosition(DataLabelPosition position)
        {
            // Only the five side and center placements are accepted; every other position is
            // rejected.
            switch (position)
            {
                case DataLabelPosition.Bottom:
                case DataLabelPosition.Center:
                case DataLabelPosition.Left:
                case DataLabelPosition.Right:
                case DataLabelPosition.Top:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// One fifth of the shorter side, times the square root of the scale fraction: a 400x300
        /// size at scale 400 gives 300 / 5 * 2 = 120.
        /// </summary>
        internal double GetBubbleBasedSize(Size chartSize)
        {
            return Math.Min(chartSize.Width, chartSize.Height) / 5.0 * Math.Sqrt(BubbleScalePercent);
        }

        internal override bool ShowLabels(PaintableDataLabel dataLabel)
        {
            var visiblity = dataLabel.Visibility;
            // True when any flag from the supported set is on, so a label with none of them is not
            // shown.
            return ((visiblity & (DataLabelVisibilities.CategoryName | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.LegendKey | DataLabelVisibilities.SeriesName | DataLabelVisibilities.Value | DataLabelVisibilities.BubbleSize | DataLabelVisibilities.ValueFromCells)) != 0);
        }

        internal override bool SupportChartElementStyle(ChartElement element)
        {
			// Every element supports styling except data-point lines.
			return !(element == ChartElement.DataPointLine);
        }
    }
}
