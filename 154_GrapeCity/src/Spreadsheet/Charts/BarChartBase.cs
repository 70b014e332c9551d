/*
 * Shared logic for bar and column chart groups. It holds the bar direction, the grouping, the
 * vary-colors flag and the ids of the category and value axes. It reads and writes these from Open
 * XML chart elements and turns series values into rectangles in unit plot-area coordinates.
 * Stacked groupings get their axis bounds from GetValueStackData, the same running totals Paint
 * uses to place stacked bars, so axis range and bar ends come from one computation. Paint walks
 * the visible series and builds a series shape per series plus label layers, error bars and
 * trendlines, calling protected virtual hooks that derived classes may override. The axis ids must
 * be set by import, SetCategoryAxis or SetValueAxis before painting or legend lookups, because
 * both fetch axis layouts by those ids.
 */
namespace GrapeCity.Spreadsheet.Charts;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

/// <summary>
/// Paint receives gap width and overlap from its caller rather than storing them, so this base
/// keeps only direction, grouping, the vary-colors flag and the two axis ids as its own state.
/// </summary>
internal abstract class BarChartBase : Chart<BarSeries>
{
    /// <summary>
    /// Both ids hold int.MinValue from construction until import or SetCategoryAxis/SetValueAxis
    /// assigns them; every layout lookup in Paint and the legend helpers goes through these two
    /// values.
    /// </summary>
    private protected int _catAxisId;
    private protected int _valAxisId;
    private protected BarDirection _barDir;
    private protected bool _varyColors;
    private protected BarGrouping _grouping;

    internal override bool PaintBeforeAxis => true;

    internal override bool IsSupportedMarker => false;

    internal override DataLabelVisibilities SupportedDataLabelVisibilities =>
        DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName |
        DataLabelVisibilities.Value | DataLabelVisibilities.LegendKey | DataLabelVisibilities.LeaderLines |
        DataLabelVisibilities.ValueFromCells;

    /// <summary>
    /// Error bars run along the value direction: horizontal bars measure values on X, columns on Y.
    /// </summary>
    internal override ErrorBarDirection DefaultErrBarDirection =>
        this._barDir == BarDirection.Bar ? ErrorBarDirection.X : ErrorBarDirection.Y;

    /// <summary>
    /// Only horizontal bars report width scaling, matching their value axis running across the
    /// plot.
    /// </summary>
    internal override bool IsWidthScaling() => this._barDir == BarDirection.Bar;

    protected BarChartBase() : base()
    {
        // Both ids start at the same marker value; the chained assignment sets the value id first
        // and then the category id.
        this._catAxisId = this._valAxisId = int.MinValue;
    }

    internal BarGrouping Grouping
    {
        get { return this._grouping; }
        set { this._grouping = value; }
    }

    internal BarDirection Direction
    {
        get { return this._barDir; }
        set
        {
            // Store the direction first, because DefaultErrBarDirection reads _barDir; each
            // existing series then has its error bars re-aimed so they keep following the value
            // axis after a switch between bars and columns.
            this._barDir = value;
            for (int i = 0, n = this.Count; i < n; ++i)
                this[i].ChangeErrorbarDirection(this.DefaultErrBarDirection);
        }
    }

    internal override void Initialize(ChartObject chartObject, ChartType chartType)
    {
        // Bar groups start with varying colors off; the reset happens before base initialization
        // runs.
        this._varyColors = false;
        base.Initialize(chartObject, chartType);
    }

    private protected override BarSeries CreateSeries() => new();

    internal override bool SupportCategoryDateAxis => true;

    /// <summary>
    /// One axis gives both ids: its own id becomes the category id and the axis it crosses becomes
    /// the value id. If SetValueAxis is called afterwards, that later call overwrites both ids
    /// again.
    /// </summary>
    internal override void SetCategoryAxis(Axis primaryCategoryAxis)
    {
        this._catAxisId = primaryCategoryAxis.Id;
        this._valAxisId = primaryCategoryAxis.CrossAx;
    }

    /// <summary>
    /// Mirror of SetCategoryAxis: the value axis id comes from the argument and the category id
    /// from the axis it crosses.
    /// </summary>
    internal override void SetValueAxis(IValueAxis primaryValueAxis)
    {
        this._valAxisId = primaryValueAxis.Id;
        this._catAxisId = primaryValueAxis.CrossAx;
    }

    /// <summary>
    /// Columns always line the data table up with the axis; horizontal bars do so only when a
    /// horizontal axis exists.
    /// </summary>
    internal override bool IsAxisAlignedDataTable(bool hasHorizontalAxis) =>
        this._barDir != BarDirection.Bar || hasHorizontalAxis;

    /// <summary>
    /// For columns the anchor is the middle of the left edge, and for bars the middle of the top
    /// edge. A column at X 0.2, Y 0.1 with height 0.4 anchors at (0.2, 0.3).
    /// </summary>
    internal override Point GetLabelCalloutAnchorPoint(Rectangle dataPointRect)
    {
        return this._barDir == BarDirection.Column ? new Point(dataPointRect.X, dataPointRect.Y + dataPointRect.Height / 2.0) : new Point(dataPointRect.X + dataPointRect.Width / 2.0, dataPointRect.Y);
    }

    internal override bool ShouldRevertSeriesOrder(ChartObject chartObject)
    {
        var revertSeriesOrder = false;
        // when barDir is Column and grouping is stacked/stacked100 and legend's position is left or right, revert series order
        // when barDir is Bar and grouping is clustered and category axis is not reversed, revert series order
        if (this._barDir == BarDirection.Column)
        {
            // Only the two stacked groupings reach the legend check; clustered and standard
            // columns keep the default order.
            if (this._grouping == BarGrouping.Stacked || this._grouping == BarGrouping.Stacked100)
            {
                // A chart with no legend never reverses here.
                revertSeriesOrder = chartObject.Legend != null ? chartObject.Legend.Position == Position.Right
                                                                 || chartObject.Legend.Position == Position.Left : false;
            }
        }
        else if (this._barDir == BarDirection.Bar && this._grouping == BarGrouping.Clustered)
        {
            // The category axis is found through the stored id, so this branch relies on
            // _catAxisId having been set. Standard grouping in either direction falls through with
            // false.
            Axis axis = chartObject.PlotArea.GetAxis(this._catAxisId);
            revertSeriesOrder = !axis.ReverseOrder;
        }

        return revertSeriesOrder;
    }

    internal override (Series Series, int Index) GetSeriesFromLegendEntryIndex(ChartObject chartObject, int legendEntryIndex)
    {
        // Legend entries list only visible series, so the index is counted against visible series
        // in the same order the legend uses.
        var revertSeriesOrder = this.ShouldRevertSeriesOrder(chartObject);
        if (revertSeriesOrder)
        {
            // Walk from the last series backwards, decrementing the entry index at each visible
            // one. With series A, B (hidden) and C, entry 0 is C and entry 1 skips B and returns A
            // with index 0.
            for (int i = this.Count - 1; i >= 0; --i)
            {
                var series = this[i];
                if (!series.Visible) // item includes only visible series
                    continue;

                if (legendEntryIndex == 0)
                    return (series, i);

                legendEntryIndex--;
            }
        }

        // Reached when there is no reversal, or when the index is past the visible series; in the
        // second case the base receives the index already reduced by the number of visible series
        // walked.
        return base.GetSeriesFromLegendEntryIndex(chartObject, legendEntryIndex);
    }

    internal override Size GetLegendSymbolSize(ChartPaintingContext context, IDrawingContext drawingContext, Series series, Size symbolSize, bool includeTrendline)
    {
        // If any series in the group has a trendline, every legend symbol of the group takes the
        // line-chart size, not only the symbol of the series that owns the trendline.
        if (includeTrendline)
        {
            for (int i = 0, n = this.Count; i < n; ++i)
            {
                if (this[i].TrendlineCount > 0)
                    return LineChart.GetLegendSymbolSizeInternal(drawingContext, symbolSize);
            }
        }

        return symbolSize;
    }

    internal override ShapeProperties GetDataLabelLegendEntrySpPr(ChartPaintingContext context, IDrawingContext drawingContext, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex)
    {
        // A data-label legend key always tries the inverted fill, so a negative bar's label key
        // matches the painted bar.
        if (series != null)
        {
            var invertSpPr = this.GetInvertPaintingShapeProp(context, legendEntrySpPr, series, dataPointIndex);
            return invertSpPr ?? legendEntrySpPr;
        }

        return legendEntrySpPr; // when series is null, return legendEntrySpPr.
    }

    internal override ShapeProperties GetLegendEntrySpPr(ChartPaintingContext context, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex)
    {
        // Unlike data-label keys, a legend entry is recolored only when the legend lists
        // categories, since only then does an entry stand for a single data point.
        if (series != null && this.ShowCategoryInLegend(context.ChartObject))
        {
            var invertSpPr = this.GetInvertPaintingShapeProp(context, legendEntrySpPr, series, dataPointIndex);
            return invertSpPr ?? legendEntrySpPr;
        }

        return legendEntrySpPr;
    }

    /// <summary>
    /// Returns null when the original properties should stay, and otherwise a copy painted as an
    /// inverted bar. The result depends on the data point value falling below the category axis
    /// cross value, which matches the yRatio &lt; 0 test Paint uses for the bar itself.
    /// </summary>
    private ShapeProperties GetInvertPaintingShapeProp(ChartPaintingContext context, ShapeProperties legendEntrySpPr, Series series, int dataPointIndex)
    {
        var barSeries = (BarSeries)series;

        var numValues = series.GetNumberValues();
        if (numValues == null)
            return null;

        var dataPoint = series.GetDataPoint(dataPointIndex, false);
        // A per-point InvertIfNegative setting overrides the series setting; without a point entry
        // the series flag decides.
        var invertIfNegative = dataPoint?.InvertIfNegative ?? barSeries.InvertIfNegative;

        if (!invertIfNegative)
            return null;


        var catAxisLayout = context.GetAxisLayout(this.CategoryAxisId);
        var catAxis = catAxisLayout.Axis;

        var valNumCount = numValues.Count;

        // consider sort order by date of the date axis
        int[] dateIndexes;
        int[] sortedDataPointIndexes;
        int seriesCatIndex;
        // When the category axis sorts dates, the legend's data point index is a position in
        // sorted order and must be mapped back to the series value index before reading the value.
        if (ChartHelper.TryGetSortedDateData(catAxisLayout, this.GetAxisDataSource(context.ChartObject, catAxisLayout), context.Worksheet.Workbook, valNumCount,
                out dateIndexes, out sortedDataPointIndexes, this.TruncateCategoryDateAxisIndex))
        {
            // Sorting can yield fewer entries than there are values; indexes past the shorter
            // count have no bar and so no inverted key.
            valNumCount = Math.Min(valNumCount, sortedDataPointIndexes.Length);
            if (dataPointIndex >= valNumCount)
                return null;

            seriesCatIndex = sortedDataPointIndexes[dataPointIndex]; // seriesCatIndex is index of the category axes
        }
        else
        {
            seriesCatIndex = dataPointIndex;
        }

        // A NaN value fails the comparison below and leaves the key unchanged.
        var val = numValues.GetDoubleValue(seriesCatIndex);

        var valueAxisLayout = context.GetAxisLayout(this.ValueAxisId);
        var valueAxis = valueAxisLayout.Axis;
        // The threshold is where the category axis crosses the value axis, not zero; with the axis
        // crossing at 10, a value of 5 counts as negative.
        var crossPaintingValue = catAxis.GetCrossValue(context, valueAxisLayout.Min, valueAxisLayout.Max, valueAxis);
        if (val < crossPaintingValue)
        {
            // A point with its own shape properties inverts with the default background fill and
            // ignores the series InvertSolidFill, which is the same choice Paint makes for the
            // bar.
            if (dataPoint?.ShapeProperties != null)
                return GetInvertPaintingShapeProp(legendEntrySpPr, null, context.Worksheet.Workbook);

            return GetInvertPaintingShapeProp(legendEntrySpPr, barSeries.InvertSolidFill, context.Worksheet.Workbook);
        }

        return null;
    }

    internal override int GetSeriesVaryColorIndexFromLegendIndex(ChartPaintingContext context, Series series, int legendEntryIndex)
    {
        // With a known series, the color index is its display position across the whole plot area.
        // Without a series, the legend entry is resolved through the same reversal rules as
        // GetSeriesFromLegendEntryIndex.
        if (series != null)
            return context.ChartObject.PlotArea.GetSeriesDisplayIndex(this, series);

        (series, var index) = this.GetSeriesFromLegendEntryIndex(context.ChartObject, legendEntryIndex);
        return index;
    }

    internal override CompactAxis PreferCompactAxis
    {
        get
        {
            // Only 100% stacked bars ask for compact labels, on both axes.
            if (this._grouping != BarGrouping.Stacked100)
                return CompactAxis.None;

            return CompactAxis.Both;
        }
    }

    internal sealed override bool VaryColors
    {
        get { return this._varyColors; }
        set { this._varyColors = value; }
    }

    internal override int CategoryAxisId => this._catAxisId;

    internal override int ValueAxisId => this._valAxisId;

    /// <summary>
    /// The 100% grouping drives both the percent flag and starting the value axis at zero.
    /// </summary>
    internal override bool Is100PercentChart => this._grouping == BarGrouping.Stacked100;

    internal override bool ShowFromZero => this._grouping == BarGrouping.Stacked100;

    /// <summary>
    /// A value axis shows this group only when its id equals the stored value axis id.
    /// </summary>
    internal override bool IsShownInValueAxis(IValueAxis axis) => this.ValueAxisId == axis.Id;

    /// <summary>
    /// Returns a clone whose outline brush wraps the original gradient in an InheritedBrush, or
    /// null when no group treatment applies. Paint gathers the bars that received such a clone and
    /// afterwards sets each InheritedBrush's bounds to the union of those bars, so one outline
    /// gradient is laid over the whole group.
    /// </summary>
    protected ShapeProperties GetGroupShapeProperties(ShapeProperties shapeProperties, BarShape barShape)
    {
        if (shapeProperties == null)
            return null;

        var pen = shapeProperties._lineProperties;

        // From empirical study, only the group with gradient line will be affected.
        if (pen?.Brush is GradientBrush == false || barShape != BarShape.Unspecified)
            return null;

        // A missing pen makes the type test false, which also returns null; only a gradient
        // outline on a bar of unspecified shape goes on. Gradient or other fills also return null,
        // through usedFill staying false.
        var fill = shapeProperties._fill;
        var usedFill = fill is SolidColorBrush || fill is PatternBrush || shapeProperties._fill == Brush.Empty;

        ShapeProperties groupSpPr = null;
        if (usedFill)
        {
            groupSpPr = shapeProperties.Clone();
            groupSpPr._lineProperties.Brush = new InheritedBrush() { Brush = shapeProperties._lineProperties.Brush };
        }

        return groupSpPr;
    }

    internal static ShapeProperties GetInvertPaintingShapeProp(ShapeProperties sourceProps,
        ShapeProperties invertSolidFill, IWorkbook workbook)
    {
        // The source is cloned so the caller's properties stay unchanged, and the fill is then
        // replaced on the clone according to its brush type; fill types not listed keep the cloned
        // fill.
        var newSpPr = sourceProps.Clone();

        var invert = false;
        var useDefaultInvertSpPr = invertSolidFill == null;
        switch (newSpPr._fill)
        {
            case SolidColorBrush solidFill:
            {
                Brush invertFillBrush;
                // Without a supplied invert fill, the bar takes the window background brush and is
                // flagged for the default outline below.
                if (useDefaultInvertSpPr)
                {
                    invert = true;
                    invertFillBrush = Brushes.Window; // set invertFillBrush as 'bg1' : window background color
                }
                else
                {
                    // With a supplied fill, its color is resolved against the workbook palette and
                    // the outline flag is set only when GetUintColor returns -1.
                    invertFillBrush = invertSolidFill._fill;

                    var color = invertFillBrush.GetColor();
                    color.ResolveRgb(workbook);
                    invert = color.GetUintColor() == -1;
                }

                // set tint value of invertFillBrush
                var tintTransform = sourceProps._fill.GetColor().GetColorTransform(ColorTransformType.Tint);
                // The tint of the source fill carries over, so a tinted series keeps the same
                // lightening on its inverted bars.
                if (!tintTransform.IsEmpty())
                    invertFillBrush = invertFillBrush.ApplyColorTransform(tintTransform);

                newSpPr._fill = invertFillBrush;
                break;
            }

            case PatternBrush patternFill:
                // Pattern fills are rebuilt from the same preset and both colors rather than
                // swapped.
                newSpPr._fill = new PatternBrush(patternFill.Preset, patternFill.foregroundColor, patternFill.backgroundColor);
                break;

            case GradientBrush gradientFill:
            {
                var clone = (GradientBrush)gradientFill.Clone();
                // Gradients are mirrored by flipping each stop position: a stop at 0.2 moves to
                // 0.8, and one at 1.0 moves to 0.
                var stops = clone.Stops;
                for (var i = 0; i < stops.Length; i++)
                    stops[i].Position = 1.0 - stops[i].Position;

                newSpPr._fill = clone;
                break;
            }
        }

        // when invert == true, make draw line with 'tx1' : black color
        if (invert)
        {
            // The flag can only be set in the solid-fill branch. A missing or empty outline is
            // replaced by the supplied fill's outline, or by a one-unit WindowText pen when that
            // is also missing.
            Brush lineBrush = newSpPr._lineProperties?.Brush;
            if (lineBrush == null || lineBrush == Brush.Empty)
            {
                lineBrush = invertSolidFill?._lineProperties?.Brush;
                if (lineBrush == null || lineBrush == Brush.Empty)
                    newSpPr._lineProperties = new Pen(Brushes.WindowText, 1);
                else
                    newSpPr._lineProperties = invertSolidFill._lineProperties;
            }
        }

        return newSpPr;
    }

    /// <summary>
    /// Builds the rectangle shape for one bar; overrides can change the shape. invertDir is true
    /// when the bar grows against the usual direction, i.e. the value lies below the cross XOR the
    /// value axis is reversed.
    /// </summary>
    protected virtual DataPointShape CreateShape(ChartPaintingContext context, BarShape barShape, ShapeProperties spPr, bool invertDir, int chartIndex, int seriesIndex, int dataPointIndex, int valueIndex, ChartAxisLayout valAxisLayout, double[][] valueStacks, double[] totalsPosArr, double[] totalsNegArr, Rectangle bounds, double[][] botRadiusScales)
    {
        var dataPointShape = new DataPointShape(spPr, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex);
        dataPointShape.AutoDetectAntiAlias = true;

        // align the overlapped bars so they don't overpaint each others to cause dark lines
        if (this._barDir == BarDirection.Column)
            dataPointShape.AliasAlignment = invertDir ? RectAlignment.Top : RectAlignment.Bottom;
        else
            dataPointShape.AliasAlignment = invertDir ? RectAlignment.Right : RectAlignment.Left;

        // Aligning the anti-aliased edge to the bar's base (bottom or left, or top or right when
        // inverted) keeps neighbouring stacked bars from both blending the shared edge.
        return dataPointShape;
    }

    private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
    {
        BarSeries series;
        // Each child element of the bar chart is dispatched by local name; unknown children are
        // skipped so the reader stays positioned for the next sibling.
        switch (reader.LocalName)
        {
            case "axId":
                // A single call reads the axis id element into whichever of the two ids is still
                // due, through the ref parameters.
                ImportAxId(reader, ref this._catAxisId, ref this._valAxisId);
                break;

            case "barDir":
                this._barDir = reader.ReadBarDirection();
                break;

            case "dLbls":
                (this._dLbls = new DataLabels()).Import(reader, packagePart, context);
                break;

            case "grouping":
                this._grouping = reader.ReadBarGrouping();
                break;

            case "ser":
                // Series are appended in document order, which is the order Paint, the legend and
                // export later use.
                series = new BarSeries();
                series.Import(reader, packagePart, context, chartObject);
                this.AddSeries(series);
                break;

            case "varyColors":
                // The boolean reader is given true as its default, used when the val attribute
                // yields no value.
                this._varyColors = reader.GetValAttributeAsBoolean(true);
                break;

            default:
                reader.IgnoreReadingElement();
                break;
        }
    }

    private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
    {
        // Elements are written in the order barDir, grouping, varyColors, ser, dLbls, the sequence
        // the Open XML bar chart element defines.
        OpenXmlHelper.WritePropertyWithVal(writer, "barDir", this._barDir == BarDirection.Column ? "col" : "bar", prefix);

        OpenXmlHelper.WritePropertyWithVal(writer, "grouping", this._grouping.GetBarGrouping(), prefix);

        if (!this._varyColors)
            OpenXmlHelper.WritePropertyWithVal(writer, "varyColors", "0", prefix); // only write when value is false

        // Series are exported in stored order, so an import followed by an export keeps their
        // order.
        for (int i = 0, n = this.Count; i < n; ++i)
            this[i].Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "ser");

        this._dLbls?.Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "dLbls");
    }

    internal override void UpdateAxisMinMaxValues(ChartObject chartObject, ref double min, ref double max, IValueAxis axis, Size chartSize)
    {
        // Clustered and standard bars scale to the individual values through the base; stacked
        // groupings must scale to running totals instead.
        switch (this._grouping)
        {
            case BarGrouping.Clustered:
            case BarGrouping.Standard:
                base.UpdateAxisMinMaxValues(chartObject, ref min, ref max, axis, chartSize);
                break;

            case BarGrouping.Stacked:
                this.UpdateMinMaxValuesStack(ref min, ref max, false, axis);
                break;

            case BarGrouping.Stacked100:
                this.UpdateMinMaxValuesStack(ref min, ref max, true, axis);
                break;
        }
    }

    /// <summary>
    /// Widens min and max so each stack end (or percentage share) and each series' error bars fit
    /// on the axis.
    /// </summary>
    private void UpdateMinMaxValuesStack(ref double min, ref double max, bool isPercentage, IValueAxis axis)
    {
        // revise min & max value for stack chart
        this.GetValueStackData(out var stackValues, out var totalsPosArr, out var totalsNegArr);
        // Log axes cannot show zero or negative values, so the log branches below only consider
        // positive stack values.
        var useLogarithmic = axis.ScaleType == ScaleType.Logarithmic;

        if (isPercentage)
        {
            // The out arguments were passed in reverse name order: the local totalsPosArr holds
            // the negative totals and totalsNegArr the positive ones, which is why posVal reads
            // totalsNegArr.
            var seriesCount = stackValues.Length;
            for (var i = 0; i < totalsNegArr.Length; ++i)
            {
                var posVal = totalsNegArr[i];
                var negVal = totalsPosArr[i];
                // Total is the spread of the category, positive sum minus negative sum. With
                // positives 6 and negatives -2 the total is 8, so the axis must reach down to
                // -0.25 and up to 0.75.
                var total = posVal - negVal;

                if (useLogarithmic)
                {
                    // A category whose values sum to zero adds nothing on a log axis, because
                    // there is no share to compute.
                    if (total != 0.0)
                    {
                        for (var j = 0; j < seriesCount; ++j)
                        {
                            var val = stackValues[j][i];
                            if (val > 0)
                            {
                                min = Math.Min(min, val / total);
                                max = Math.Max(max, val / total);
                            }
                        }
                    }
                }
                else if (total == 0.0)
                {
                    // On a linear axis an all-zero category still keeps zero inside the range.
                    min = Math.Min(0, min);
                    max = Math.Max(0, max);
                }
                else
                {
                    min = Math.Min(min, negVal / total);
                    max = Math.Max(max, posVal / total);
                }
            }
        }
        else // _grouping == BarGrouping.Stacked
        {
            if (useLogarithmic)
            {
                var seriesCount = stackValues.Length;
                for (int i = 0; i < totalsNegArr.Length; ++i)
                {
                    for (var j = 0; j < seriesCount; ++j)
                    {
                        var val = stackValues[j][i];
                        if (val > 0)
                        {
                            min = Math.Min(min, val);
                            max = Math.Max(max, val);
                        }
                    }
                }
            }
            else
            {
                // The local names are again reversed: min follows the negative running totals and
                // max the positive ones, so the axis covers the deepest negative stack and the
                // tallest positive stack.
                for (var i = 0; i < totalsNegArr.Length; ++i)
                {
                    min = Math.Min(min, totalsPosArr[i]);
                    max = Math.Max(max, totalsNegArr[i]);
                }
            }
        }

        // Error bars can reach past the stack ends, so each one may widen the range further using
        // its series' stack values and both total arrays.
        for (int i = 0, n = this.Count; i < n; ++i)
        {
            var series = this[i];
            var numberValues = series.GetNumberValues();

            var errorBarsCount = series.ErrorBarsList.Length;
            if (errorBarsCount > 0)
            {
                for (var j = 0; j < errorBarsCount; ++j)
                {
                    var errorBars = series.ErrorBarsList[j];
                    errorBars.UpdateAxisMinMaxValues(numberValues, stackValues[i], totalsNegArr, totalsPosArr, ref min,
                        ref max, isPercentage, true, useLogarithmic);
                }
            }
        }
    }

    private protected void GetValueStackData(out double[][] stackValues, out double[] totalsNegArr, out double[] totalsPosArr)
    {
        GetValueStackData(this, out stackValues, out totalsNegArr, out totalsPosArr);
    }

    /// <summary>
    /// Computes per-series stack ends and per-category positive and negative totals. Arrays are
    /// sized to the longest series; shorter or missing series leave zeros, and NaN or infinite
    /// values add nothing and leave their slot at 0.
    /// </summary>
    internal static void GetValueStackData<T>(Chart<T> chart, out double[][] stackValues,
        out double[] totalsNegArr, out double[] totalsPosArr) where T : Series
    {
        var chartCount = chart.Count;

        stackValues = new double[chartCount][];
        // Bar groups stack positives and negatives separately. For values 3, -2 and 4 in one
        // category the bar rule gives stack ends 3, -2 and 7, while other chart types get the net
        // running sum 3, 1 and 5.
        var forBarRule = chart is BarChartBase;

        double[] totalsPos = null, totalsNeg = null;
        INumericValues[] numValuesArr = new INumericValues[chartCount];
        int maxValueCount = 0;
        // A first pass finds the longest series so that every series array and both total arrays
        // share one length.
        for (int chartIdx = 0; chartIdx < chartCount; chartIdx++)
        {
            INumericValues numValues = chart[chartIdx].GetNumberValues();
            if (numValues != null)
            {
                maxValueCount = Math.Max(maxValueCount, numValues.Count);
            }
            numValuesArr[chartIdx] = numValues;
        }

        totalsPos = new double[maxValueCount];
        totalsNeg = new double[maxValueCount];

        for (int chartIdx = 0; chartIdx < chartCount; chartIdx++)
        {
            INumericValues numValues = numValuesArr[chartIdx];
            var array = new double[maxValueCount];
            if (numValues != null)
            {
                var count = numValues.Count;
                for (int valueIndex = 0; valueIndex != count; ++valueIndex)
                {
                    double value = numValues.GetDoubleValue(valueIndex);
                    if (!CoreRT.IsInfinityOrNaN(value))
                    {
                        if (value >= 0.0)
                            totalsPos[valueIndex] += value;
                        else
                            totalsNeg[valueIndex] += value;

                        // The running totals are read after adding the current value, so each
                        // entry is where that series' bar ends. The bar's start is the end minus
                        // its own value, which Paint uses for the offset.
                        if (forBarRule)
                            array[valueIndex] = value >= 0 ? totalsPos[valueIndex] : totalsNeg[valueIndex];
                        else
                            array[valueIndex] = totalsPos[valueIndex] + totalsNeg[valueIndex];
                    }
                }
            }
            stackValues[chartIdx] = array;
        }

        totalsNegArr = totalsNeg;
        totalsPosArr = totalsPos;
    }

    internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
    {
        // An unspecified label position becomes Center for stacked bars and OutsideEnd for
        // clustered or standard bars; any explicit position passes through unchanged.
        if (dataLabelPosition == DataLabelPosition.Unspecified)
        {
            switch (this._grouping)
            {
                case BarGrouping.Stacked:
                case BarGrouping.Stacked100:
                    return DataLabelPosition.Center;

                case BarGrouping.Clustered:
                case BarGrouping.Standard:
                    return DataLabelPosition.OutsideEnd;

                default:
                    break;
            }
        }
        return dataLabelPosition;
    }

    internal override bool SupportDataLabelPosition(DataLabelPosition position)
    {
        // Each known grouping reports one supported position here, the same one
        // GetDataLabelPosition picks by default; other grouping values defer to the base.
        switch (this._grouping)
        {
            case BarGrouping.Stacked:
            case BarGrouping.Stacked100:
                return position == DataLabelPosition.Center;

            case BarGrouping.Clustered:
            case BarGrouping.Standard:
                return position == DataLabelPosition.OutsideEnd;

            default:
                break;
        }
        return base.SupportDataLabelPosition(position);
    }

    /// <summary>
    /// Gives Paint the layout of the category slots: whether bars center on tick marks, the
    /// category span, the tick count and where the value axis crosses. A deleted crossing axis or a
    /// deleted secondary category axis makes the values come from other axes.
    /// </summary>
    internal static void GetCategoryAxisPaintSettings(ChartPaintingContext context, ChartAxisLayout categoryAxisLayout, out bool onTickMark, out int majorTickCount, out double catDelta, out double crossPosition)
    {
        var chartObject = context.ChartObject;
        var plotArea = chartObject.PlotArea;
        var axis = categoryAxisLayout.Axis;
        var workbook = context.Worksheet.Workbook;
        var primaryCategoryAxis = plotArea.PrimaryCategoryAxis;
        crossPosition = categoryAxisLayout.CrossPosition;
        var primaryCategoryAxisLayout = context.GetAxisLayout(primaryCategoryAxis.Id);
        var crossAxis = plotArea.GetAxis(axis.CrossAx);

        var isPrimaryAxis = axis == primaryCategoryAxis;
        // A null crossing axis fails this pattern, and the axis's own cross position stays.
        if (crossAxis is { Deleted: true })
        {
            // With a deleted crossing axis on a four-axis plot, the primary category axis looks
            // for the secondary pair instead. The scan runs from index 3 down, skips this axis and
            // its crossing axis, and stops at the first deleted one.
            if (isPrimaryAxis && plotArea.GetAxisCount() == 4)
            {
                // find second primary value axis
                Axis secondPrimaryValueAxis = null;
                for (var i = 3; i >= 0; --i)
                {
                    Axis dupAxis = plotArea.GetAxisByIndex(i);
                    if (dupAxis != axis && dupAxis != crossAxis)
                    {
                        if (dupAxis.Deleted)
                            break;
                        // The first axis kept is taken as the candidate. A later axis that the
                        // candidate crosses supplies the cross position, taken from its own layout
                        // when its chart shows it as a category axis and otherwise from the layout
                        // of the axis it crosses.
                        if (secondPrimaryValueAxis == null)
                            secondPrimaryValueAxis = dupAxis;
                        else if (secondPrimaryValueAxis.CrossAx == dupAxis.Id)
                        {
                            var chart = plotArea.GetChartFromAxis(dupAxis);
                            var isShownInCategoryAxis = chart.IsShownInCategoryAxis(plotArea, dupAxis);
                            crossPosition = isShownInCategoryAxis ? context.GetAxisLayout(dupAxis.Id).CrossPosition
                                : context.GetAxisLayout(dupAxis.CrossAx).CrossPosition;
                        }
                    }
                }
            }
            else
            {
                // A secondary category axis, or a plot without four axes, uses the primary
                // category axis's cross position.
                crossPosition = primaryCategoryAxisLayout.CrossPosition;
            }
        }

        // A deleted secondary category axis has no layout of its own worth using, so slot settings
        // come from the primary category axis.
        if (axis.Deleted && !isPrimaryAxis)
        {
            // Bars sit on tick marks only when the axis crosses at midpoint and has a single label
            // level; multi-level labels keep the between layout.
            onTickMark = chartObject.GetCrossBetween(primaryCategoryAxis) == CrossBetween.Midpoint && !(primaryCategoryAxisLayout.LabelLevelCount > 1);
            catDelta = primaryCategoryAxisLayout.Delta(workbook);
            majorTickCount = (int)catDelta + (!onTickMark ? 1 : 0);
        }
        else
        {
            onTickMark = chartObject.GetCrossBetween(axis) == CrossBetween.Midpoint && !(categoryAxisLayout.LabelLevelCount > 1);
            catDelta = categoryAxisLayout.Delta(workbook);
        }


        // The between layout needs one more slot than the delta. A delta of 5 not on tick marks
        // gives 6 slots, and Paint then makes each category slot 1/6 of the plot.
        majorTickCount = (int)catDelta + (!onTickMark ? 1 : 0);
    }

    /// <summary>
    /// Lays out every visible bar in unit coordinates, where 0 to 1 spans the plot area on both
    /// axes. Labels, error bars and trendlines are built per series, with the trendlines placed on
    /// the same slot geometry. gapWidth and overlap set the slot layout: gapWidth counts in bar
    /// widths and overlap is a percentage.
    /// </summary>
    protected internal ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext, double gapWidth, double overlap)
    {
        int visibleSeriesCount = this.VisibleCount;
        // With nothing visible no shape is produced; with an invalid value axis an empty
        // unit-square chart shape is returned.
        if (visibleSeriesCount == 0)
            return null;

        var chartShape = new ChartElementShape(ChartElement.Chart);
        chartShape.BoundsCore = Rectangle.UnitSquare;

        var valueAxisLayout = context.GetAxisLayout(this.ValueAxisId);
        if (!valueAxisLayout.IsValid())
            return chartShape;

        var chartObject = context.ChartObject;
        var plotArea = chartObject.PlotArea;

        // accumulatesNegPos marks 100% stacking, where values become shares of the category total;
        // accumulates covers both stacked groupings.
        var accumulatesNegPos = this._grouping == BarGrouping.Stacked100;
        var accumulates = this._grouping == BarGrouping.Stacked || accumulatesNegPos;

        ChartElementShape linesShape = null;
        ChartElementShape trendlineLabelLinesShape = null;
        var workbook = context.Worksheet.Workbook;
        var valueAxis = valueAxisLayout.Axis;
        var catAxisLayout = context.GetAxisLayout(this.CategoryAxisId);
        var catAxis = catAxisLayout.Axis;
        double valueMinValue = valueAxisLayout.Min, valueMaxValue = valueAxisLayout.Max;
        // Stacked bars grow from zero, or from the axis minimum when it is above zero; other
        // groupings grow from where the crossing axis meets the value axis.
        double crossValue = accumulates ? Math.Max(valueMinValue, 0) : plotArea.GetAxis(valueAxis.CrossAx).GetCrossValue(context, valueMinValue, valueMaxValue, valueAxis);

        // prepare value paint
        GetCategoryAxisPaintSettings(context, catAxisLayout, out var onTickMark, out var majorTickCount, out var catDelta, out var cross);

        // The axis data source is also used on date axes to drop points whose category has no
        // source entry.
        var axisDataSource = this.GetAxisDataSource(chartObject, catAxisLayout);
        var hasAxisDataSource = axisDataSource != null;

        // invertCats is one category slot. Bars per cluster use stack = slot / (gapWidth + n -
        // (n-1)*overlap). With 4 slots, 2 series, gapWidth 1.5 and overlap 0, the slot is 0.25 and
        // each bar about 0.0714 wide; overlap 50 makes bars 0.0833 wide with the next series
        // starting half a bar later.
        var invertCats = 1.0 / Math.Max(1, majorTickCount);
        var isDateAxis = catAxisLayout.IsDateAxis;
        var barWidth = overlap / 100.0;
        var stack = invertCats / (gapWidth + visibleSeriesCount - (visibleSeriesCount - 1) * barWidth);
        var wide = (1 - barWidth) * stack;
        var isColumn = this._barDir == BarDirection.Column;

        var valueReverseOrder = valueAxisLayout.ReverseOrder;
        // For columns this is true when the category axis is reversed, and for horizontal bars
        // when it is not. When true, the first category sits at the end of the unit range and
        // later ones step back toward 0.
        var catReverseOrder = catAxisLayout.ReverseOrder == isColumn;
        // Min, max and cross move to scaled units, e.g. logarithms on a log axis, so ratios below
        // are linear in painted space.
        valueMinValue = valueAxis.GetScaleValue(valueMinValue);
        valueMaxValue = valueAxis.GetScaleValue(valueMaxValue);
        var range = valueMaxValue - valueMinValue;
        crossValue = valueAxis.GetScaleValue(crossValue);

        if (accumulates)
        {
            // adjust cross position by reversed order
            cross = valueReverseOrder == isColumn ? (crossValue - valueMinValue) / range : 1.0 - (crossValue - valueMinValue) / range;
        }

        // Before the next line, cross is the unit position of the crossing value along the value
        // direction. Columns measure from the bottom: on an axis 0 to 100 crossing at 0, a
        // non-reversed column cross is 1.0 and a bar cross is 0.
        var forwardDirection = valueReverseOrder ? -1 : 1;
        var forwardCatDirection = isColumn ? -1 : 1;
        var forwardOrderDirection = catReverseOrder ? -1 : 1;

        // Reversed categories start the first cluster at 1 - stack.
        var clusterStart2 = catReverseOrder ? 1 - stack : 0;
        // On tick marks the cluster is shifted back by half its own width, n bars less the
        // overlapped parts, so its middle lands on the tick. Otherwise half a gap is added so the
        // cluster is centered in its slot.
        if (onTickMark) // align category axis labels and bars
            clusterStart2 += -(stack * visibleSeriesCount - barWidth * (visibleSeriesCount - 1) * stack) * 0.5 *
                             forwardOrderDirection;
        else // add top gap to align category axis labels and bars
            clusterStart2 += stack * gapWidth * 0.5 * forwardOrderDirection;

        double[][] stackValues = null;
        double[] totalsPosArr = null, totalsNegArr = null;
        if (accumulates)
            this.GetValueStackData(out stackValues, out totalsNegArr, out totalsPosArr);

        // Values are indexed by the full series index, while visibleSeriesIndex places visible
        // bars next to each other inside a cluster.
        var totalSeriesCount = this.Count;
        var botRadiusScales = new double[totalSeriesCount][];
        var eltShapeArrayForOverFlowValueBar = new List<ChartElementShape>();
        var labelLayerShapesArr = new List<DataLabelLayerShape>();
        DataLabelLayerShape labelLayerShape = null;
        var labelShapeIndex = 0;
        var chartIndex = plotArea.GetChartIndex(this);
        var visibleSeriesIndex = -1;
        // One flag per category marks that the previous stacked series drew a bar collapsed to the
        // minimum thickness, so the next bar in that category is nudged by the same tiny amount.
        BitArray lastArray = null;
        for (var seriesIndex = 0; seriesIndex < totalSeriesCount; ++seriesIndex)
        {
            var series = this.GetGenericSeries(seriesIndex);
            if (!series.Visible)
                continue;

            ++visibleSeriesIndex;

            var numValues = series.GetNumberValues();
            DataPointShape lastValueBar = null;
            var lastOverFlow = false;

            var numberDatas = (NumberData)numValues;
            int valueCount = numValues.Count;
            var seriesShape = this.CreateSeriesShape(context, chartIndex, seriesIndex, series.ShapeProperties);
            seriesShape.BoundsCore = Rectangle.UnitSquare;
            seriesShape.CanRotate = false;
            seriesShape.ClipToBounds = true; // clip each series so the bars won't exceed plot area

            var errorBars = series.ErrorBarsList.Length > 0 ? series.ErrorBarsList[0] : null;
            var hasErrorBars = errorBars != null;
            // Series labels win over the group's labels, and labels that cannot be displayed are
            // treated as absent.
            var dataLabels = series.DataLabels ?? this._dLbls;
            if (dataLabels != null && !dataLabels.Displayable)
                dataLabels = null;

            if (dataLabels != null)
            {
                // A label layer is reused across series until it receives children; it then moves
                // to the output list and a new one starts.
                if (labelLayerShape == null)
                    labelLayerShape = new DataLabelLayerShape(chartIndex, seriesIndex);
                else
                    labelLayerShape.SeriesIndex = seriesIndex;
            }

            // The outline-group handling further down only runs when the series has its own shape
            // properties.
            var invertIfNegative = series.ShapeProperties != null;
            var sum = 0.0;
            var sum2 = 0.0;
            var errorBarsVisibleCount = 0;

            // outerDirArr keeps each stacked point's own plot value for error bars. stackEndArr
            // keeps 100% stack ends, because totals are divided in place below.
            var outerDirArr = accumulates ? new double[valueCount] : null;
            var points = hasErrorBars ? new double[valueCount] : null;
            double[] stackEndArr = accumulatesNegPos ? new double[valueCount] : null;

            var overFlowContainerRect = Rectangle.Empty;
            var overFlowShapes = new List<Shape>();

            if (accumulates)
            {
                // The flag array grows to the longest series seen so far and keeps flags already
                // set for earlier categories.
                if (lastArray == null || valueCount > lastArray.Length)
                {
                    var newArray = new BitArray(valueCount, false);
                    if (lastArray != null)
                        for (var i = 0; i < lastArray.Length; ++i)
                            newArray[i] = lastArray[i];

                    lastArray = newArray;
                }
            }

            Func<int, double> dni;
            int[] dateIndexes;
            int[] sortedDataPointIndexes;
            // dni maps a painted point index to its date position, with NaN for positions reported
            // as int.MaxValue; it is passed on to trendline painting.
            if (ChartHelper.TryGetSortedDateData(catAxisLayout, axisDataSource, workbook, valueCount, out dateIndexes, out sortedDataPointIndexes, this.TruncateCategoryDateAxisIndex))
            {
                valueCount = Math.Min(valueCount, sortedDataPointIndexes.Length);
                dni = index =>
                {
                    var positionAt = dateIndexes[sortedDataPointIndexes[index]];
                    return positionAt == int.MaxValue ? double.NaN : positionAt;
                };
            }
            else
            {
                dni = null;
            }

            for (var valueIndex = 0; valueIndex != valueCount; ++valueIndex)
            {
                if (botRadiusScales[seriesIndex] == null)
                    botRadiusScales[seriesIndex] = new double[valueCount];

                if (hasErrorBars)
                    points[valueIndex] = double.NaN;

                // On a date axis, painted order follows the sorted dates, so the value is read
                // through the sorted index.
                var usedBarIndex = isDateAxis ? sortedDataPointIndexes[valueIndex] : valueIndex;
                var yRawValue = numValues.GetDoubleValue(usedBarIndex);

                // NaN values leave no bar, label or error bar point.
                if (double.IsNaN(yRawValue))
                    continue;

                double barValue = yRawValue, valueForErr = yRawValue;
                double yValue;
                var isNegativeInfinity = double.IsNegativeInfinity(yRawValue);
                // Negative infinity produces no bar shape, yet the label code below still runs
                // with a zero ratio; a scaled value of negative infinity takes the same path.
                if (isNegativeInfinity)
                {
                    yValue = double.NegativeInfinity;
                }
                else
                {
                    if (accumulates)
                    {
                        // totalsPos is this series' stack end in this category, not a positive
                        // total.
                        var totalsPos = stackValues[seriesIndex][valueIndex];
                        if (this._grouping == BarGrouping.Stacked100)
                        {
                            // The 100% divisor is the sum of magnitudes, positives minus
                            // negatives. Values 30 and -10 give 40, so the share is 0.75 and the
                            // stack end 0.75; a zero total puts both at 0.
                            var totalVal = totalsPosArr[valueIndex] - totalsNegArr[valueIndex];
                            if (totalVal == 0.0)
                                yRawValue = totalsPos = 0.0;
                            else
                            {
                                yRawValue /= totalVal;
                                totalsPos /= totalVal;
                            }
                            valueForErr = yRawValue;
                            stackEndArr[valueIndex] = totalsPos;
                        }

                        // From here yRawValue is the stack end, while valueForErr keeps the
                        // series' own contribution; their difference is where the bar starts.
                        yRawValue = totalsPos;
                    }

                    if (hasErrorBars)
                    {
                        // Error bar statistics take the painted value: stack ends for stacked
                        // charts and raw values otherwise, together with a running sum, sum of
                        // squares and count.
                        if (outerDirArr != null)
                            outerDirArr[valueIndex] = valueForErr; //Save plot value for error bar calculation

                        ++errorBarsVisibleCount;
                        sum += yRawValue;
                        sum2 += yRawValue * yRawValue;
                    }

                    yValue = this.GetScalePaintingValue(valueAxisLayout, yRawValue);

                    if (double.IsNaN(yValue))
                        continue;

                    isNegativeInfinity = double.IsNegativeInfinity(yValue);
                }

                int seriesCatIndex;
                if (catAxisLayout.IsDateAxis)
                {
                    // Date axis points whose category source index or date position is negative
                    // get no bar or label.
                    if (axisDataSource.GetNumberValue(valueIndex)._idx < 0)
                        continue;

                    var catArrayPos = dateIndexes[usedBarIndex];
                    if (catArrayPos < 0)
                        continue;

                    seriesCatIndex = catArrayPos;
                }
                else
                {
                    var catArrayPos = valueIndex;
                    seriesCatIndex = catArrayPos;
                }

                var yRatio = 0.0;
                double outerSpace = 0;
                var paintSpPr = (ShapeProperties)null;
                var useBarGroupImage = false;

                // The painted index is mapped back to the source data point, so per-point
                // formatting and InvertIfNegative settings are read for the right point.
                var barValInPaintedCnt = numberDatas.GetSourceValueCount();
                var sourceDataPointIndex = numberDatas.GetSourceDataPointIndex(valueIndex);

                if (!isNegativeInfinity)
                {
                    // yRatio is the signed length from the cross as a fraction of the scaled
                    // range; negative means below the cross.
                    yRatio = (yValue - crossValue) / range;

                    var sourceDataPoint = series.GetDataPoint(sourceDataPointIndex, false);
                    paintSpPr = this.GetDataPointSpPr(context, series, null, sourceDataPointIndex, barValInPaintedCnt);

                    if (invertIfNegative)
                    {
                        if (sourceDataPoint?.ShapeProperties == null)
                        {
                            var shapeProp = this.GetGroupShapeProperties(paintSpPr, series.BarShape);
                            if (shapeProp != null)
                            {
                                paintSpPr = shapeProp;
                                useBarGroupImage = true;
                            }
                        }
                    }

                    var invertIfNeg = sourceDataPoint?.InvertIfNegative ?? series.InvertIfNegative;

                    // A bar below the cross with inversion on is recolored. Points with their own
                    // shape properties get the default inversion, which ignores the series
                    // InvertSolidFill, the same rule as the legend keys.
                    if (yRatio < 0.0 && invertIfNeg)
                    {
                        paintSpPr = sourceDataPoint?.ShapeProperties == null
                            ? GetInvertPaintingShapeProp(paintSpPr, series.InvertSolidFill, drawingContext.Workbook)
                            : GetInvertPaintingShapeProp(paintSpPr, null, drawingContext.Workbook);
                    }

                    if (accumulates)
                    {
                        // For stacked series the bar is offset by where the stack stood before it.
                        // With values 30 then 20 on a 0 to 100 column axis, the second bar has
                        // outerSpace 0.3, its yRatio shrinks to 0.2 and it spans unit Y 0.5 to
                        // 0.7, i.e. values 30 to 50.
                        if (seriesIndex != 0)
                        {
                            var beforeSeriesYVal = valueAxis.GetScaleValue(yRawValue - valueForErr);
                            if (!double.IsNaN(beforeSeriesYVal))
                                outerSpace = (valueAxis.GetScaleValue(yRawValue - valueForErr) - crossValue) / range;
                        }

                        yRatio -= outerSpace;
                        // The offset is turned into painted direction; columns and reversed value
                        // axes run toward smaller unit coordinates.
                        outerSpace *= forwardDirection * forwardCatDirection;
                    }
                }

                // The far end of the bar lies |yRatio| from the cross in the painted direction. A
                // non-reversed column at cross 1.0 with yRatio 0.4 ends at 0.6.
                var crossPos = cross + Math.Abs(yRatio) * forwardDirection * forwardCatDirection *
                               (yRatio < 0.0 ? -1 : 1);
                var start1 = Math.Min(cross, crossPos) + outerSpace; // bar start
                var end1 = Math.Max(cross, crossPos) + outerSpace; // bar end
                // The slot position advances by one category slot per category and by the
                // overlap-reduced step per visible series, in the direction set by category order.
                var start2 = clusterStart2 + (seriesCatIndex * invertCats + visibleSeriesIndex * wide) * forwardOrderDirection;
                var paintWidth = stack;

                // Hook that derived classes can override to change the slot position and width;
                // the base leaves both unchanged.
                this.ClampBarBounds(ref start2, ref paintWidth);

                Rectangle barRect;
                // The rectangle takes left, top, right and bottom. Columns use the slot on X and
                // the value on Y, and horizontal bars swap them.
                if (isColumn)
                    barRect = new Rectangle(start2, start1, start2 + paintWidth, end1);
                else
                    barRect = new Rectangle(start1, start2, end1, start2 + paintWidth);

                if (accumulates)
                {
                    // After a collapsed bar in this category, the current bar is moved by 1E-05
                    // toward or away from it, depending on stack order and value axis direction,
                    // so the two overlap slightly.
                    if (lastArray[valueIndex])
                    {
                        var bfy = stackValues[seriesIndex - 1][valueIndex];
                        var yRaw = stackValues[seriesIndex][valueIndex];
                        var overFlowDir = yRaw < bfy || valueReverseOrder;

                        if (isColumn)
                        {
                            if (overFlowDir)
                                barRect.Y += 1E-05; // add a little overlap to prevent overflow alias
                            else
                                barRect.Y -= 1E-05;
                        }
                        else
                        {
                            if (overFlowDir)
                                barRect.X -= 1E-05;
                            else
                                barRect.X += 1E-05;
                        }
                    }

                    // Bars thinner than 1E-05 are grown to that size and flagged for the next
                    // series; any other thickness clears the flag.
                    if (isColumn && barRect.Height < 1E-05 || !isColumn && barRect.Width < 1E-05)
                    {
                        if (isColumn)
                            barRect.Height = 1E-05;
                        else
                            barRect.Width = 1E-05;

                        lastArray[valueIndex] = true;
                    }
                    else
                        lastArray[valueIndex] = false;
                }

                if (!isNegativeInfinity)
                {
                    // Error bars attach at the bar's center across the slot.
                    if (hasErrorBars)
                        points[valueIndex] = isColumn ? barRect.CenterX : barRect.CenterY;

                    // Outline widths are adjusted for the current zoom and DPI before the shape is
                    // built.
                    paintSpPr = ShapeProperties.GetLineAdjustedSpPr(paintSpPr, Utils.ZoomScaleIncludeDpi(drawingContext));
                    var dataPointShape =
                        this.CreateShape(context, series.BarShape, paintSpPr, yRatio < 0.0 ^ valueReverseOrder, chartIndex, seriesIndex, usedBarIndex, valueIndex, valueAxisLayout, stackValues, totalsPosArr, totalsNegArr, barRect, botRadiusScales);

                    this.SetDataPointBoundsCore(dataPointShape, ref barRect);

                    // Bars are placed by layout only: moving, rotating and sizing are disabled and
                    // connection sites removed.
                    dataPointShape.CanMove = Moving.None;
                    dataPointShape.CanRotate = false;
                    dataPointShape.CanSize = Sizing.None;
                    dataPointShape._shapeProperties._connectionSites.Clear();

                    seriesShape.AddChild(dataPointShape);

                    // Bars that got the group outline are collected, and their union rectangle
                    // later sets the InheritedBrush bounds.
                    if (useBarGroupImage)
                    {
                        if (overFlowContainerRect.IsEmpty)
                            overFlowContainerRect = barRect;
                        else
                            overFlowContainerRect.Union(barRect);

                        overFlowShapes.Add(dataPointShape);
                    }

                    // Hook called after each painted bar; it receives the previous bar and its
                    // sign by reference so overrides can link consecutive bars. The base does
                    // nothing.
                    this.OnPaintedValueBar(context, seriesShape, chartIndex, seriesIndex, dataPointShape, yRawValue < 0,
                        context.PlotAreaRect, ref lastValueBar, ref lastOverFlow);
                }

                if (dataLabels != null)
                {
                    var catName = this.GetCategoryName(context, drawingContext, seriesIndex, seriesCatIndex,
                        usedBarIndex, true);

                    PaintableDataLabel paintableDataLabel;
                    BaseDataLabel dataLabel;
                    // A point-specific label is merged with the group settings; otherwise the
                    // default label of the collection is used.
                    if (dataLabels.TryGet(valueIndex, out dataLabel))
                    {
                        paintableDataLabel = dataLabel.MergePaintingData(context, drawingContext, this, series,
                            catAxis, (ValueAxis)valueAxis, numValues, barValue, double.NaN, null, catName,
                            valueIndex, dataLabels);
                    }
                    else
                    {
                        paintableDataLabel = dataLabels.GetDefaultPaintableDataLabel();
                    }

                    // Each continue here ends the work for this data point only, since labels are
                    // the last step of the value loop.
                    if (paintableDataLabel == null || !this.ShowLabels(paintableDataLabel))
                        continue;

                    if (dataLabel != null && dataLabel.Deleted)
                        continue;

                    if (barRect.Left > 1.0 || barRect.Right < 0.0) // overflowed data points are dropped if label shown
                        continue;

                    if (!paintableDataLabel.ShowCategoryName && !paintableDataLabel.HasCategoryName())
                        catName = null;

                    DataLabelShape labelShape = null;
                    var point = isColumn ? new Point(barRect.X + stack / 2.0, barRect.Y) : new Point(barRect.Right, barRect.Y + stack / 2.0);

                    // A bar longer than the whole unit range spills past the plot area. Length 1.2
                    // gives 1 - 1.2 = -0.2 and counts as overflowed; rounding to 10 decimals keeps
                    // lengths that differ from 1.0 only by floating-point noise from counting.
                    var overFlowValueBar = Math.Round(1.0 - Math.Abs(start1 - end1), 10, MidpointRounding.AwayFromZero) < 0.0; // overflowed data point not painted

                    if (this.CanPaintDataLabel(overFlowValueBar))
                    {
                        labelShape = paintableDataLabel.Paint(context, drawingContext, this, series, catAxis, (ValueAxis)valueAxis, numValues, seriesIndex, null, catName, usedBarIndex,
                            barValue, double.NaN, null);
                        if (labelShape != null)
                        {
                            var labelShapeProperties = paintableDataLabel.ShapeProperties;
                            var curShapeType = labelShapeProperties != null ? labelShapeProperties._autoShapeType : AutoShapeType.Unspecified;
                            DataLabelPosition labelPos = this.GetDataLabelPosition(paintableDataLabel.DataLabelPosition, curShapeType);
                            Position position;
                            // Stacked labels use no side when centered and otherwise sit at the
                            // growth end of the value axis. Unstacked labels pick a side from
                            // whether the bar's far end lies after, at or before the cross.
                            if (accumulates)
                            {
                                if (labelPos == DataLabelPosition.Center)
                                    position = Position.None;
                                else if (isColumn)
                                    position = valueReverseOrder ? Position.Bottom : Position.Top;
                                else
                                    position = valueReverseOrder ? Position.Left : Position.Right;
                            }
                            else
                            {
                                if (cross < crossPos)
                                    position = isColumn ? Position.Bottom : Position.Right;
                                else if (cross == crossPos)
                                    position = isColumn ? Position.Top : Position.Right;
                                else
                                    position = isColumn ? Position.Top : Position.Left;
                            }

                            var plotAreaRect = context.PlotAreaRect;
                            var absoluteBarRect = plotAreaRect.ApplyRelative(barRect); // absolute coordinates
                            // The rotation passed to layout is 2 for an inverted column, 1 for an
                            // inverted bar or a non-inverted column with reversed categories, and
                            // 0 otherwise.
                            var rotation = yRatio < 0.0 ^ valueReverseOrder
                                ? (isColumn ? 2 : 1) : catReverseOrder && isColumn ? 1 : 0;
                            labelShape.Layout(context, drawingContext, this, labelPos,
                                absoluteBarRect, position, new Size(DataLabel.GetLimitWidth(context.ChartSize.Width), 0),
                                dataLabel?.Layout, 0, rotation);
                            labelLayerShape.AddChild(labelShape);

                            if (dataLabels.ShowLeaderLines && dataLabel?.Layout != null && !overFlowValueBar)
                            {
                                // Moving the plot rectangle to the origin makes the leader line
                                // geometry relative to the plot area's corner.
                                plotAreaRect.Location = default;
                                var absoluteDataPointRect = plotAreaRect.ApplyRelative(barRect); // absolute location
                                var absoluteLabelRect = plotAreaRect.ApplyRelative(labelShape.BoundsCore); // absolute position

                                // With a legend key in the label, its symbol width and both left
                                // insets widen the label rectangle to the left so the line meets
                                // the whole label box.
                                if (dataLabels.ShowLegendKey)
                                {
                                    absoluteLabelRect.Left -=
                                        (labelShape.TextShape.TextDocument.BodyProperties.InsetLeft * 2.0) + labelShape.SymbolWidth;
                                }

                                var labelSidePosition = absoluteDataPointRect;

                                if (!isColumn)
                                {
                                    if (labelSidePosition.Bottom <= start1)
                                        labelSidePosition.Bottom = start1; // near cross from right.
                                    else
                                        labelSidePosition.Top = start1; // near cross from left.
                                }
                                else
                                {
                                    if (labelSidePosition.Right <= start1)
                                        labelSidePosition.Right = start1; // near cross from right.
                                    else
                                        labelSidePosition.Left = start1;
                                }

                                point = LeaderLineShape.CalculateAnchorPoint(absoluteDataPointRect,
                                    absoluteLabelRect, labelSidePosition);

                                if (point.IsFinite())
                                {
                                    var leaderLine = dataLabels.PaintLeaderLine(context, absoluteDataPointRect,
                                        absoluteLabelRect, point, context.ChartObject.PlotArea.GetChartIndex(this),
                                        seriesIndex, valueIndex);
                                    if (leaderLine != null)
                                    {
                                        // labelShapeIndex counts leader lines added to the current
                                        // layer and is reset whenever the layer is handed off.
                                        labelLayerShape.AddChild(leaderLine, labelShapeIndex++);
                                        labelShape.LeaderLineShape = leaderLine;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Each grouped bar's InheritedBrush gets the union rectangle expressed relative to
            // that bar. With the union starting at X 10 and a bar at X 30, the bounds start at
            // -20. The loop stops at the first shape without such a brush.
            var usedValueBarRect = context.PlotAreaRect.ApplyRelative(overFlowContainerRect);
            foreach (var overFlowShape in overFlowShapes)
            {
                var shapeRect = context.PlotAreaRect.ApplyRelative(overFlowShape.Bounds);
                var shapeProperties = overFlowShape._shapeProperties;
                if (shapeProperties._lineProperties == null)
                    break;

                var inherited = shapeProperties._lineProperties.Brush as InheritedBrush;
                if (inherited == null)
                    break;

                var errBorderX = usedValueBarRect.X - shapeRect.X;
                var errBorderY = usedValueBarRect.Y - shapeRect.Y;
                inherited.Bounds = new Rectangle(errBorderX, errBorderY, errBorderX + usedValueBarRect.Width,
                    errBorderY + usedValueBarRect.Height);
            }

            chartShape.AddChild(seriesShape);
            // Only a layer that received labels is kept; an empty one stays in use for the next
            // series that has labels.
            if (labelLayerShape?.ChildCount > 0)
            {
                labelLayerShapesArr.Add(labelLayerShape);
                labelLayerShape = null;
                labelShapeIndex = 0;
            }

            if (hasErrorBars)
            {
                var errorBarShapes = new ErrorBarShapes(plotArea.GetChartIndex(this), seriesIndex, 0);
                for (var ptNum = 0; ptNum != valueCount; ++ptNum)
                {
                    if (!double.IsNaN(points[ptNum]))
                    {
                        double coefficient = 1;
                        double errVal, errVal2;
                        if (accumulates)
                        {
                            // 100% error bars are scaled by 1 / |total| like the values
                            // themselves. A zero total uses the scaled maximum as the coefficient
                            // instead.
                            if (accumulatesNegPos)
                            {
                                var totalVal = totalsPosArr[ptNum] - totalsNegArr[ptNum];
                                if (totalVal != 0)
                                    coefficient = Math.Abs(1 / totalVal);
                                else
                                    coefficient = valueMaxValue;

                                errVal2 = stackEndArr[ptNum];
                            }
                            else
                            {
                                errVal2 = stackValues[seriesIndex][ptNum];
                            }

                            errVal = outerDirArr[ptNum];
                        }
                        else
                        {
                            errVal = errVal2 = numValues.GetDoubleValue(ptNum);
                        }

                        // A NaN plot value draws the error bar from the cross with a zero value.
                        if (double.IsNaN(errVal))
                        {
                            errVal = 0.0;
                            errVal2 = crossValue;
                        }

                        var errorBarShape = errorBars.CreateShape(context, drawingContext, ptNum, valueAxis, errVal2, errVal,
                            sum, sum2, errorBarsVisibleCount, points[ptNum], range, valueReverseOrder,
                            valueMinValue, coefficient, isColumn);
                        if (errorBarShape != null)
                            errorBarShapes.AddChild(errorBarShape);
                    }
                }

                if (errorBarShapes.ChildCount > 0)
                    eltShapeArrayForOverFlowValueBar.Add(errorBarShapes);
            }

            // Trendlines receive the bar width and slot size so their points match cluster
            // positions.
            if (series.TrendlineCount > 0)
            {
                // Bar chart paint trendline take the middle point of the cluster as categories instead of real categories axis index
                var trendlineLinesShape = series.PaintTrendline(context, drawingContext, seriesIndex, totalSeriesCount,
                    this._catAxisId, this._valAxisId, stack, invertCats, !isColumn, dni,
                    sortedDataPointIndexes, out var trendlineLabelLine);

                if (trendlineLinesShape != null)
                {
                    if (linesShape == null)
                        linesShape = trendlineLinesShape;
                    else
                        linesShape.AppendChilds(trendlineLinesShape);

                    if (trendlineLabelLine != null)
                    {
                        if (trendlineLabelLinesShape == null)
                            trendlineLabelLinesShape = trendlineLabelLine;
                        else
                            trendlineLabelLinesShape.AppendChilds(trendlineLabelLine);
                    }
                }
            }
        }

        // Error bars, labels and trendlines are added after all series shapes, so they come after
        // every bar in child order.
        foreach (var shape in eltShapeArrayForOverFlowValueBar)
            chartShape.AddChild(shape);

        foreach (var shape in labelLayerShapesArr)
            chartShape.AddChild(shape);

        if (linesShape != null)
            chartShape.AppendChilds(linesShape);
        if (trendlineLabelLinesShape != null)
            chartShape.AppendChilds(trendlineLabelLinesShape);

        return chartShape;
    }

    protected virtual SeriesShape CreateSeriesShape(ChartPaintingContext context, int chartIndex, int seriesIndex, ShapeProperties shapeProperties)
        => new(chartIndex, seriesIndex, shapeProperties);

    /// <summary>
    /// By default no label is painted for a bar that overflows the plot area; overrides can allow
    /// it.
    /// </summary>
    private protected virtual bool CanPaintDataLabel(bool overFlowValueBar) => !overFlowValueBar;

    /// <summary>
    /// Hook for overrides to adjust the stored bounds; the base stores the rectangle as computed.
    /// </summary>
    protected virtual void SetDataPointBoundsCore(DataPointShape dataPointShape, ref Rectangle dataPointBoundsImpl)
    {
        dataPointShape.BoundsCore = dataPointBoundsImpl;
    }

    protected virtual void ClampBarBounds(ref double start2, ref double paintWidth)
    {
    }

    /// <summary>
    /// Hook for overrides to map a value onto the painted scale; the base uses the axis scale
    /// directly.
    /// </summary>
    private protected virtual double GetScalePaintingValue(ChartAxisLayout valueAxisLayout, double value)
        => valueAxisLayout.Axis.GetScaleValue(value);

    private protected virtual void OnPaintedValueBar(ChartPaintingContext context, ChartElementShape barShape, int chartIndex, int seriesIndex, DataPointShape valueBar, bool valueNeg, Rectangle plotAreaRect, ref DataPointShape prevValueBar, ref bool prevValueNeg)
    {
    }

    internal override int GetDefaultAxisTitleRotation(ChartObject chartObject, Axis axis) => ChartHelper.GetDefaultAxisTitleRotation(axis is IValueAxis, this._barDir == BarDirection.Bar);

    /// <summary>
    /// Trendlines are offered only for clustered and standard bars, not for either stacked
    /// grouping.
    /// </summary>
    internal override bool SupportTrendline()
        => this._grouping != BarGrouping.Stacked && this._grouping != BarGrouping.Stacked100;

    internal override Chart Clone(ChartObject chartObject, bool includeSeries)
    {
        // The base clone covers the shared chart state; the bar-specific fields are copied here so
        // the clone keeps its axes, layout and colors.
        var clone = (BarChartBase)base.Clone(chartObject, includeSeries);
        clone._catAxisId = this._catAxisId;
        clone._valAxisId = this._valAxisId;
        clone._grouping = this._grouping;
        clone._barDir = this._barDir;
        clone._varyColors = this._varyColors;
        return clone;
    }

    internal override bool ShouldPickUpDataPoint(ChartType newChartType, ChartObject oldChartObject, Chart oldChart)
    {
        // Switching between any two bar-based chart types keeps per-point formatting.
        if (oldChart is BarChartBase)
            return true;

        return base.ShouldPickUpDataPoint(newChartType, oldChartObject, oldChart);
    }

    internal override Position GetDefaultAxisPosition(AxisType axisType, bool primary, bool reverseOrder)
    {
        if (this._barDir == BarDirection.Column)
            return base.GetDefaultAxisPosition(axisType, primary, reverseOrder);

        // Horizontal bars swap the usual axis sides. The value axis goes on top when primary
        // equals reverseOrder (primary and reversed, or secondary and not reversed), otherwise on
        // the bottom. The category axis likewise goes to the right in those cases and to the left
        // otherwise.
        if (axisType == AxisType.Value)
        {
            if (!(primary ^ reverseOrder))
                return Position.Top;

            return Position.Bottom;
        }

        if (!(primary ^ reverseOrder))
            return Position.Right;

        return Position.Left;
    }
}
