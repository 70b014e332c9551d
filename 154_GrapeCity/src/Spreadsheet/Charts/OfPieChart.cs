/*
 * Draws an Open XML "of pie" chart, which is a primary pie whose last slice gathers a chosen set
 * of points, plus a second pie or a stacked bar that breaks that slice out.
 * GenerateOfPieDataSource turns the split settings into an OfPieNumberData view for the primary
 * plot and, for value, percentage or custom splits, a sorted array of split indexes. Paint,
 * GetPaintDataCount and ResetDataLabelsLayout each build the secondary view from those results, as
 * CustomNumberData or SplitNumberData. Paint lays out both plots inside the plot area, merges
 * their labels and draws the two connecting series lines. The split settings are also read from
 * and written to chart XML, and are changed per point through SetSecondaryPlot.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using System;
    using System.Xml;

    using GrapeCity.CalcEngine;
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.IO.Packaging;
    using GrapeCity.Spreadsheet.Charts.Drawing;
    using GrapeCity.Spreadsheet.Charts.Data;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

    /// <summary>
    /// Represents an of pie chart.
    /// </summary>
    internal sealed class OfPieChart : PieChartBase
    {
        /// <summary>
        /// Chooses the secondary plot. Paint draws a second pie only for OfPieType.Pie and a
        /// stacked bar otherwise; GetChartType and export map every value other than Bar to the pie
        /// form.
        /// </summary>
        private OfPieType _ofPieType;
        /// <summary>
        /// Gap between the two plots as a percentage of the primary pie's diameter. It defaults to
        /// 150 and is not exported while it still equals 150.
        /// </summary>
        private int _gapWidth;
        private SplitType _splitType;
        /// <summary>
        /// Split threshold, whose meaning depends on _splitType. NaN means not set; for a Position
        /// split GetSplitPosition then derives a count from the number of points.
        /// </summary>
        private double _splitPos;
        /// <summary>
        /// Source point indexes shown in the secondary plot under a Custom split. SetSecondaryPlot
        /// inserts at the binary-search position, and the BinarySearch lookups here and in
        /// OfPieCustomNumberData depend on that ascending order. Import appends indexes in document
        /// order.
        /// </summary>
        private DynamicArray<int> _custSplit;
        /// <summary>
        /// Size of the secondary plot as a percentage of the primary pie; 75 gives Paint a ratio of
        /// 0.75.
        /// </summary>
        private int _secondPieSize;
        /// <summary>
        /// Style of the lines joining the two plots. When it is null, Paint draws no series lines.
        /// </summary>
        private ShapeProperties _serLines;

        internal override bool Use3DPlotArea { get { return this.Is3D; } }

        public OfPieChart()
        {
            _gapWidth = 150;
            _secondPieSize = 75;
            _splitType = SplitType.Position;
            _splitPos = double.NaN;
            _custSplit = new DynamicArray<int>();
        }

        /// <summary>
        /// Counts labels in the same way as painting does, so the extra aggregate slice gets a
        /// label slot only when a split is actually drawn.
        /// </summary>
        internal override int GetDataLabelCount(Series series)
        {
            return this.GetPaintDataCount((PieSeries)series);
        }

        /// <summary>
        /// Builds the primary and secondary data views for each series in the same way Paint does,
        /// so that label layouts are reset for the points of both plots, aggregate slice included.
        /// Series without number values are skipped.
        /// </summary>
        internal override void ResetDataLabelsLayout()
        {
            for (int i = this.Count, seriesIndex = 0; seriesIndex < i; seriesIndex++)
            {
                PieSeries pieSeries = this.GetGenericSeries(seriesIndex);
                NumberData pieData = (NumberData)pieSeries.GetNumberValues();
                if (pieData != null)
                {
                    int originDataCount = pieData.Count;
                    // Only the contents of _custSplit are read here; the reference is passed
                    // through and GenerateOfPieDataSource never reassigns it.
                    int[]? customSplitPositions = GenerateOfPieDataSource(_splitType, _splitPos, ref _custSplit, pieData, originDataCount,
                        out OfPieNumberData plot1Data, out int splitCount, out SplitType paintSplitType);
                    double sum = pieData.CalculateAbsSum();
                    // Cumulative absolute value of the split points, which the secondary view
                    // receives as its sum argument.
                    double angle0 = plot1Data.SplitCumulativeValue;

                    NumberData plot2Data;
                    // Custom is reported for a custom list and also for value or percentage splits
                    // that matched at least one point, so the second plot lists exactly those
                    // indexes.
                    if (paintSplitType == SplitType.Custom)
                    {
                        plot2Data = new CustomNumberData(pieData, customSplitPositions!, angle0);
                    }
                    else
                    {
                        // A position split puts the trailing points in the second plot. For
                        // example, 6 points with a split count of 2 start the second plot at index
                        // 4, covering points 4 and 5.
                        plot2Data = new SplitNumberData(pieData, originDataCount - splitCount, angle0);
                    }

                    this.ResetDataLabels(plot1Data, pieSeries);
                    this.ResetDataLabels(plot2Data, pieSeries);
                }
            }
        }

        /// <summary>
        /// When every value is zero, only the first label is reset. The method returns early when
        /// neither the series nor the chart has a labels collection; otherwise the collection
        /// layout is reset before the per-point layouts.
        /// </summary>
        private void ResetDataLabels(NumberData data, PieSeries pieSeries)
        {
            int valueCount = data.Count;
            double sum = data.CalculateAbsSum();
            if (sum == 0)
            {
                valueCount = 1;
            }

            DataLabels? labels = (pieSeries.DataLabels ?? this.DataLabels);
            if (labels == null)
            {
                return;
            }

            labels.ResetLayout(pieSeries);

            for (int valueIndex = 0; valueIndex < valueCount; valueIndex++)
            {
                // Maps a view index to its source point. The aggregate slice maps to the source
                // count, for example 6 for six points, so its label is keyed one past the last
                // real point.
                int dataPointIndex = data.GetSourceDataPointIndex(valueIndex);
                // Since Pie series may have custom datapoint label layouts, we need to 
                // reset only the ones that were actually layed out, hence the TryGet here.
                if (labels.TryGet(dataPointIndex, out BaseDataLabel? label))
                {
                    label.ResetLayout(pieSeries);
                }
            }
        }

        /// <summary>
        /// Series lines accept only a line style and no fill; every other element falls back to the
        /// base rules.
        /// </summary>
        internal override (bool fill, bool line) GetSupportedChartElementStyles(ChartElement element)
        {
            if (element == ChartElement.SeriesLine)
            {
                return (false, true);
            }

            return base.GetSupportedChartElementStyles(element);
        }

        internal int SecondPieSize
        {
            get { return _secondPieSize; }
            set { _secondPieSize = value; }
        }

        /// <summary>
        /// Both parameters are ignored; the chart-level gap width is the only value.
        /// </summary>
        internal override int GetGapWidth(ChartObject chartObject, int defaultValue)
        {
            return _gapWidth;
        }

        internal override void SetGapWidth(ChartObject chartObject, int value)
        {
            _gapWidth = value;
        }

        internal override ShapeProperties? SeriesLine
        {
            get { return _serLines; }
            set
            {
                _serLines = value;
            }
        }

        internal OfPieType OfPieType
        {
            get { return _ofPieType; }
            set { _ofPieType = value; }
        }

        internal SplitType SplitType
        {
            get { return _splitType; }
            set { _splitType = value; }
        }

        internal double SplitPos
        {
            get { return _splitPos; }
            set { _splitPos = value; }
        }

        /// <summary>
        /// The series-line properties are fetched and their effect list prepared before the base
        /// initialization runs.
        /// </summary>
        internal override void Initialize(ChartObject chartObject, ChartType chartType)
        {
            _serLines = chartObject.GetChartElementSpPr(ChartElement.SeriesLine, this, null);
            _serLines?.EnsureInitEffectLst();
            base.Initialize(chartObject, chartType);
        }

        /// <summary>
        /// Builds the placeholder drawn in the secondary slot when the split holds no numeric
        /// value. Its style starts from the aggregate point's data-point style, or from new
        /// properties when there is none. The outline becomes black at width 4, and the shape
        /// cannot be rotated, sized or moved. It is also left out of series selection.
        /// </summary>
        private ChartElementShape? GetNoDataPointShape(
            ChartPaintingContext context, AutoShapeType autoShapeType, PieSeries series, OfPieNumberData data, int chartIndex, int seriesIndex, int dataPointIndex)
        {
            // The aggregate point's source index also serves as the color index, so the
            // placeholder takes the style of the "Other" slice.
            int colorIndex = data.GetSourceDataPointIndex(dataPointIndex);
            int seriesValueCount = data.GetSourceValueCount();

            ShapeProperties? sp = GetDataPointSpPr(context, series, null, colorIndex, seriesValueCount, -1, true);
            if (sp == null)
            {
                sp = new ShapeProperties(true);
            }
            else
            {
                // A mutable form is taken before the fill and outline are overwritten below.
                sp = sp.GetMutableSpPr();
            }

            // Painting gray shape.
            sp._fill = new SolidColorBrush(SchemeColor.CreateArgbColor(unchecked((int)0xFF404040)));
            var linePen = sp._lineProperties;
            // A missing or empty outline is replaced by a new black pen of width 4. An existing
            // one keeps its brush, recolored with the chart color style.
            if (linePen == null || linePen.Brush == null || linePen.Brush == Brush.Empty)
            {
                sp._lineProperties = new Pen(new SolidColorBrush(SchemeColor.CreateArgbColor(unchecked((int)0xFF000000))), 4);
            }
            else
            {
                if (!linePen.IsMutable)
                {
                    // An immutable pen is cloned first, and the clone is stored on the properties
                    // before its brush and width change.
                    sp._lineProperties = linePen = linePen.Clone(false, false, true);
                }

                SchemeColor pen = SchemeColor.CreateArgbColor(unchecked((int)0xFF000000));
                linePen.Brush =
                    linePen.Brush.ApplyColorStyle(
                        context.ChartObject.ColorStyle, pen);
                linePen.Width = 4;
            }

            // An ellipse stands in for a missing second pie and a rectangle for a missing bar.
            DataPointShape newShape = autoShapeType == AutoShapeType.Ellipse ?
                new EllipseDataPointShape(sp, autoShapeType, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint)
                : new DataPointShape(sp, autoShapeType, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint);
            newShape.CanRotate = false;
            newShape.CanSize = Sizing.None;
            newShape.CanMove = Moving.None;

            newShape.ExcludeFromSeriesSelection = true;
            return newShape;
        }

        /// <summary>
        /// The aggregate slice reports the source point count as its index, so that index returns
        /// the localized "Other" text instead of a category from the data.
        /// </summary>
        internal override string? GetCategoryName(
            ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext, int seriesIndex, int axisIndex, int dataPointIndex, bool isCategoryName)
        {
            PieSeries series = this.GetGenericSeries(seriesIndex);
            NumberData pieData = (NumberData)series.GetNumberValues();

            // Get override category name collected in OfPieNumberData.
            if (axisIndex == pieData.Count)
            {
                return Localization.Localizer.Chart.GetLocalizedText("OfPieChart.Other");
            }

            return base.GetCategoryName(context, drawingContext, seriesIndex, axisIndex, dataPointIndex, isCategoryName);
        }

        /// <summary>
        /// Returns the number of points painted for the series: the source count plus one for the
        /// aggregate slice when a split exists and holds a numeric value. For example, 5 points
        /// with 2 numeric split points give 6, and an empty series gives 0.
        /// </summary>
        internal int GetPaintDataCount(PieSeries pieSeries)
        {
            NumberData pieData = (NumberData)pieSeries.GetNumberValues();
            int originDataCount = pieData.Count;
            if (originDataCount > 0)
            {
                int[]? customSplitPositions = GenerateOfPieDataSource(_splitType, _splitPos, ref _custSplit, pieData, originDataCount,
                    out OfPieNumberData plot1Data, out int splitCount, out SplitType paintSplitType);

                NumberData plot2Data;
                if (paintSplitType == SplitType.Custom)
                {
                    // The sum argument is 0 here because only ContainsNumericValue is needed.
                    plot2Data = new CustomNumberData(pieData, customSplitPositions!, 0);
                }
                else
                {
                    plot2Data = new SplitNumberData(pieData, originDataCount - splitCount, 0);
                }
                bool paintedFlag = splitCount != 0 && plot2Data.ContainsNumericValue();
                int pieNumberDataCount = paintedFlag ? originDataCount + 1 : originDataCount;
                return pieNumberDataCount;
            }
            return 0;
        }

        /// <summary>
        /// Unlike GetPaintDataCount, this always reserves the aggregate point for a non-empty
        /// series, whether or not a split is drawn.
        /// </summary>
        internal override int GetDataPointCount(Series series)
        {
            int seriesPointCount = series.GetDataPointCount();

            if (seriesPointCount <= 0)
            {
                return 0;
            }

            return seriesPointCount + 1;
        }

        /// <summary>
        /// Layout in absolute units first: newRatio is the primary pie's diameter, offset1 the
        /// secondary plot's height, and fixRatio the total width over the primary diameter. For
        /// example, a 500 by 200 plot area with a gap of 150 and a size of 75 gives a pie diameter
        /// of 200, fixRatio 1 + 0.75 + 0.75 = 2.5 and a total width of 500, which fits exactly. The
        /// loop returns the shape of the first series that has values; empty series are skipped.
        /// </summary>
        internal override ChartElementShape? Paint(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext)
        {
            bool isPie = _ofPieType == GrapeCity.Spreadsheet.Charts.OfPieType.Pie;
            Rectangle plotArea = context.PlotAreaRect;
            double width = plotArea.Width;
            double height = plotArea.Height;
            double r2r1 = _secondPieSize * 0.01;
            // When the second plot is larger than the first (r2r1 above 1), the primary diameter
            // is height / r2r1 so that the second plot still fits the height.
            double heightR2 = height / r2r1;
            double newRatio = r2r1 <= 1 ? height : heightR2;
            double gapWidthRatio = _gapWidth * 0.01;
            // A second pie takes its full diameter in width, while a bar takes half its height,
            // which is why the bar form uses 0.5 * r2r1 and a quarter of the gap.
            double fixRatio = isPie ? 1 + 0.5 * gapWidthRatio + r2r1 : 1 + 0.25 * gapWidthRatio + 0.5 * r2r1;
            double newRatioFixRatio = newRatio * fixRatio;
            if (newRatio > height || newRatioFixRatio > width)
            {
                // Both sizes shrink by the same factor so the layout fits. With a width of 400 in
                // the example above, minScale = min(200/200, 400/500) = 0.8, giving a diameter of
                // 160 and a total width of 400.
                double minScale = Math.Min(height / newRatio, width / newRatioFixRatio);
                newRatio = newRatio * minScale;
                newRatioFixRatio = newRatio * fixRatio;
            }
            double offset1 = newRatio * r2r1;
            // The larger of the two plot heights sets the vertical extent of the layout box.
            double maxPlotWidthHeight = Math.Max((double)(newRatio), (double)(offset1));
            int seriesCount = this.Count;
            for (int i = 0, seriesIndex = seriesCount; i < seriesIndex; i++)
            {
                var pieSeries = this.GetGenericSeries(i);
                NumberData pieData = (NumberData)pieSeries.GetNumberValues();
                int originDataCount = pieData.Count;
                if (originDataCount == 0)
                {
                    continue;
                }

                int[]? customSplitPositions = GenerateOfPieDataSource(_splitType, _splitPos, ref _custSplit, pieData, originDataCount,
                    out OfPieNumberData plot1Data, out int splitCount, out SplitType paintSplitType);
                double sum = pieData.CalculateAbsSum();
                double angle0 = plot1Data.SplitCumulativeValue;
                // Half the aggregate slice's sweep in degrees; for example, a split of 25 out of
                // 100 gives 25/100*360/2 = 45. It becomes 0 when the split covers the whole total.
                // Both plots are painted with it, and it positions the series-line endpoints.
                double splitAngle = angle0 == sum ? 0 : angle0 / sum * 360 / 2;

                NumberData plot2Data;
                if (paintSplitType == SplitType.Custom)
                {
                    plot2Data = new CustomNumberData(pieData, customSplitPositions!, angle0);
                }
                else
                {
                    plot2Data = new SplitNumberData(pieData, originDataCount - splitCount, angle0);
                }

                // Primary radius in absolute units, taken before the normalization below; the
                // series lines start from it.
                double margin1 = newRatio / 2;
                // Primary diameter as a fraction of the total width, for example 200 / 500 = 0.4.
                double scale1 = newRatio / newRatioFixRatio;
                // Width fraction of the secondary slot: for a pie it is its diameter over the
                // total width (150 / 500 = 0.3); for a bar it is half its height (0.4 * 0.5 * 0.75
                // = 0.15).
                double secondPieScale = isPie ? offset1 / newRatioFixRatio : scale1 * 0.5 * r2r1;

                // Both heights become fractions of the vertical extent, so the taller plot is 1;
                // for example, 200 and 150 become 1 and 0.75.
                newRatio /= maxPlotWidthHeight;
                offset1 /= maxPlotWidthHeight;

                // Centers the layout box inside the plot area. The margins are split evenly, and
                // the box is given as left, top, right and bottom fractions.
                var marginWidth = 1 - newRatioFixRatio / width;
                var marginHeight = 1 - maxPlotWidthHeight / height;
                var newBounds = new Rectangle(marginWidth / 2, marginHeight / 2, 1 - marginWidth / 2, 1 - marginHeight / 2);
                var plotAreaBoundsChange = plotArea.ApplyRelative(newBounds);


                // A second plot is drawn only when something was split off and at least one split
                // value is numeric; otherwise the slot gets a placeholder.
                bool paintedFlag = splitCount != 0 && plot2Data.ContainsNumericValue();
                int pieNumberDataCount = paintedFlag ? originDataCount + 1 : originDataCount;

                var chartElementShape = new ChartElementShape(null, GrapeCity.Spreadsheet.Drawing.AutoShapeType.None, ChartElement.Chart);
                // Centers the primary pie vertically in the box; for a normalized diameter of
                // 0.75, marginY is 0.125.
                double marginY = (1 - newRatio) / 2;
                Rectangle offsetSeriesShapeRect = new Rectangle(0, marginY, scale1, marginY + newRatio);

                Rectangle series1ShapeRect = plotAreaBoundsChange.ApplyRelative(offsetSeriesShapeRect);
                // Passing NaN as the sum leaves the primary pie on its own totals. The painted
                // count lets PaintCore cover the aggregate slice.
                var seriesShape = PieChart.PaintCore(context, drawingContext, series1ShapeRect, this, pieSeries, i, plot1Data, splitAngle, 1, double.NaN, pieNumberDataCount);
                var labelsShape = seriesShape.Item2;
                int labelsShapeChildCount = labelsShape != null ? labelsShape.ChildCount : 0;
                // Both the labels and the slices are mapped against the primary rectangle, and the
                // labels are then carried inside the series shape until the merge below.
                labelsShape?.MapToPlotArea(context, series1ShapeRect);
                seriesShape.Item1.MapToPlotArea(context, series1ShapeRect);
                chartElementShape.AddChild(seriesShape.Item1, -1);

                ChartElementShape? secondaryPieShape;
                Rectangle series2ShapeRect = default;
                marginY = (1 - offset1) / 2;
                // The secondary slot is anchored to the right edge of the box and centered
                // vertically with its own height.
                var offsetSeriesShapeRect2 = new Rectangle(1 - secondPieScale, marginY, 1, marginY + offset1);
                if (isPie)
                {
                    if (paintedFlag)
                    {
                        series2ShapeRect = plotAreaBoundsChange.ApplyRelative(offsetSeriesShapeRect2);
                        // The second pie receives the whole series' absolute sum where the primary
                        // passes NaN.
                        var seriesShape2 = PieChart.PaintCore(context, drawingContext, series2ShapeRect, this, pieSeries, i, plot2Data, splitAngle, 1, sum, pieNumberDataCount);

                        secondaryPieShape = seriesShape2.Item1;
                        var labelsShape2 = seriesShape2.Item2;
                        if (labelsShape2 != null)
                        {
                            labelsShape2.MapToPlotArea(context, series2ShapeRect);
                            if (labelsShape != null)
                            {
                                // Moves the second pie's labels into the primary labels group, so
                                // one labels shape serves both plots, then deletes the emptied
                                // group.
                                for (int k = 0, labelsShape2ChildCount = labelsShape2.ChildCount; k < labelsShape2ChildCount; k++)
                                {
                                    labelsShape.AddChild(labelsShape2.GetChildShape(k), -1);
                                }
                                labelsShape2.Delete(false, false, true, true);
                            }
                            else
                            {
                                labelsShape = labelsShape2;
                            }
                        }
                    }
                    else
                    {
                        int chartIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                        // The index passed is the source count, which is the aggregate point's
                        // index.
                        secondaryPieShape = this.GetNoDataPointShape(context, AutoShapeType.Ellipse, pieSeries, plot1Data, chartIndex, i, originDataCount);
                        if (secondaryPieShape != null)
                        {
                            Rectangle offsetShapeRect = offsetSeriesShapeRect2;
                            double seriesExplosion = pieSeries.Explosion;
                            // With series explosion, the placeholder shrinks to the radius an
                            // exploded pie would have, measured from the slot's top-left corner.
                            if (seriesExplosion != 0)
                            {
                                double explosionRadius = PieChart.GetExplosionPieRadius(0.5, pieSeries.Explosion);
                                Rectangle explosionShapeRect = new Rectangle(0, 0, explosionRadius * 2, explosionRadius * 2);
                                offsetShapeRect = offsetShapeRect.ApplyRelative(explosionShapeRect);
                            }

                            Rectangle shapeRect = plotAreaBoundsChange.ApplyRelative(offsetShapeRect);
                            // The placeholder is attached straight to the primary series shape,
                            // and the variable is cleared so the merge step below skips it.
                            secondaryPieShape.BoundsCore = shapeRect.RelativeTo(plotArea);
                            seriesShape.Item1.AddChild(secondaryPieShape, -1);
                            secondaryPieShape = null;
                        }
                    }
                }
                else
                {
                    if (paintedFlag)
                    {
                        series2ShapeRect = plotAreaBoundsChange.ApplyRelative(offsetSeriesShapeRect2);
                        // The bar is built in a unit square inside the relative slot; its labels
                        // go directly into the primary labels group, and it is mapped to the plot
                        // area in the merge step.
                        secondaryPieShape = this.PaintStackedBar(context, drawingContext, this, pieSeries, i, pieNumberDataCount, plot2Data, labelsShape, offsetSeriesShapeRect2, plotAreaBoundsChange, sum);
                    }
                    else
                    {
                        int chartIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                        secondaryPieShape = this.GetNoDataPointShape(context, AutoShapeType.Rectangle, pieSeries, plot1Data, chartIndex, i, originDataCount);
                        Rectangle shapeRect = plotAreaBoundsChange.ApplyRelative(offsetSeriesShapeRect2);
                        secondaryPieShape.BoundsCore = shapeRect.RelativeTo(plotArea);
                        seriesShape.Item1.AddChild(secondaryPieShape, -1);
                        secondaryPieShape = null;
                    }
                }

                // Labels leave the series shape and become their own child of the chart shape, and
                // only when at least one label was produced.
                if (labelsShape != null)
                {
                    seriesShape.Item1.Remove(labelsShape);
                    if (labelsShape.ChildCount > 0)
                        chartElementShape.AddChild(labelsShape, -1);
                }

                // The secondary plot's children join the primary series shape, so both plots form
                // one series in the returned tree.
                if (secondaryPieShape != null)
                {
                    secondaryPieShape.MapToPlotArea(context, series2ShapeRect);
                    for (int j = 0, secondaryPieShapeChildCount = secondaryPieShape.ChildCount; j < secondaryPieShapeChildCount; j++)
                    {
                        seriesShape.Item1.AddChild(secondaryPieShape.GetChildShape(j), -1);
                    }
                    // Series lines also need a style and a second plot whose absolute sum is
                    // positive.
                    if (paintedFlag && _serLines != null && plot2Data.CalculateAbsSum() > 0)
                    {
                        // Center of the primary pie in absolute units, since the primary rectangle
                        // is one diameter wide.
                        var x = series1ShapeRect.X + margin1;
                        var y = series1ShapeRect.Y + margin1;

                        // Use the shape explosion percentage.
                        DataPoint? splitDp = pieSeries.GetDataPoint(originDataCount, false);
                        double seriesExplosion = pieSeries.Explosion;
                        double seriesExplosionSplitPercent;
                        if (splitDp != null)
                        {
                            seriesExplosionSplitPercent = splitDp.ExplosionPercentage;
                            seriesExplosionSplitPercent = double.IsNaN(seriesExplosionSplitPercent) ?
                                0 : seriesExplosionSplitPercent - seriesExplosion;
                        }
                        else
                        {
                            seriesExplosionSplitPercent = 0;
                        }

                        Rectangle oldS1ShapeBounds = newBounds;
                        // Explosion moves the line start point: by default it moves right toward
                        // the secondary plot, and left when the series has a single point. With
                        // series explosion the center moves by the radius lost to explosion, plus
                        // the aggregate's extra share scaled per unit of series explosion. The
                        // exploded radius then replaces margin1.
                        if (seriesExplosion == 0)
                        {
                            if (seriesExplosionSplitPercent != 0)
                            {
                                if (originDataCount == 1)
                                {
                                    x -= margin1 * seriesExplosionSplitPercent;
                                }
                                else
                                {
                                    x += margin1 * seriesExplosionSplitPercent;
                                }
                            }
                        }
                        else
                        {
                            var pieRadius = PieChart.GetExplosionPieRadius(margin1, seriesExplosion);
                            var pieWidth = margin1 - pieRadius;
                            if (originDataCount == 1)
                            {
                                x -= pieWidth;
                            }
                            else
                            {
                                x += pieWidth;
                            }

                            if (seriesExplosionSplitPercent != 0)
                            {
                                if (originDataCount == 1)
                                {
                                    x -= pieWidth / seriesExplosion * seriesExplosionSplitPercent;
                                }
                                else
                                {
                                    x += pieWidth / seriesExplosion * seriesExplosionSplitPercent;
                                }
                            }

                            margin1 = pieRadius;
                        }
                        // The upper endpoint sits at +splitAngle on the primary circle, with y
                        // negated because screen y grows downward. For example, 45 degrees and a
                        // radius of 100 give (x + 70.7, y - 70.7).
                        var radian = GeometryHelper.ToRadians(splitAngle);
                        var lineEndx = x + Math.Cos(radian) * margin1;
                        var lineEndY = y - Math.Sin(radian) * margin1;
                        // When the aggregate is at least half of the total, splitAngle is 90
                        // degrees or more and the endpoints snap to the top and bottom of the pie.
                        bool isOverHalf = angle0 * 2 >= sum;

                        // Paint line in outer circle.
                        GrapeCity.Spreadsheet.Drawing.Shape pieCrossShape;
                        Rectangle pieBound;
                        double sstartX;
                        double sstartY;
                        double endangle;
                        double t;
                        double pieBoundWidth;

                        if (isPie)
                        {
                            if (isOverHalf)
                            {
                                lineEndx = x;
                                lineEndY = y - margin1;
                            }
                            // Finds the second-pie slice that covers 270 degrees and uses its
                            // bounds as the circle. The upper line ends at the first tangent point
                            // from the primary endpoint to that circle.
                            pieCrossShape = FindCircleCrossAngle(secondaryPieShape, 270);
                            pieBound = pieCrossShape.BoundsCore;
                            pieBound = plotArea.ApplyRelative(pieBound);
                            pieBoundWidth = pieBound.Width / 2;

                            GeometryHelper.GetTangentPoints(
                                pieBound.CenterX, pieBound.CenterY, pieBoundWidth, lineEndx, lineEndY, out sstartX, out sstartY, out endangle, out t);
                        }
                        else
                        {
                            if (isOverHalf)
                            {
                                lineEndx = x;
                                lineEndY = y - margin1;
                            }
                            // For a bar, the upper line ends at the bar's top-left corner.
                            sstartX = series2ShapeRect.X;
                            sstartY = series2ShapeRect.Y;
                        }

                        var sStyle = context.ChartObject.Style;
                        // Prepare brush & line style
                        var sp = sStyle.GetShapeStyle(ChartElement.SeriesLine, context.Worksheet._workbook.Theme, _serLines);

                        // A line shape runs corner to corner of its bounds, so direction is
                        // encoded with flips: vertical when the primary end is below the target,
                        // horizontal when it is to the right.
                        var bottom = lineEndY > sstartY;
                        var right = lineEndx > sstartX;
                        var revert = bottom || right;

                        int pointIndex = context.ChartObject.PlotArea.GetChartIndex(this);
                        // The first line gets a clone of the style when it flips on either axis.
                        LineChartElementShape line1ChartShape = new LineChartElementShape(revert ? sp.Clone(true) : sp, AutoShapeType.Line, pointIndex, i, ChartElement.SeriesLine);

                        // The bounds are rebuilt from the smaller and larger coordinates of the
                        // two endpoints, so they are never negative.
                        var line1ShapeBounds = new Rectangle(Math.Min(lineEndx, sstartX), Math.Min(lineEndY, sstartY), Math.Max(lineEndx, sstartX), Math.Max(lineEndY, sstartY));
                        double scaleFactor = Spreadsheet.Utils.DeviceScaleFactor(drawingContext);
                        // Keeps a very thin but non-zero line at least one device pixel wide or
                        // tall.
                        CorrectingBoundsWidthScale(ref line1ShapeBounds, scaleFactor);
                        line1ChartShape.BoundsCore = line1ShapeBounds.RelativeTo(plotArea);
                        if (bottom)
                        {
                            line1ChartShape.VerticalFlip = true;
                        }

                        if (right)
                        {
                            line1ChartShape.HorizontalFlip = true;
                        }

                        // Paint line in inner circle.
                        lineEndY = y + Math.Sin(radian) * margin1;
                        if (isPie)
                        {
                            if (isOverHalf)
                            {
                                lineEndY = y + margin1;
                            }

                            GrapeCity.Spreadsheet.Drawing.Shape pieCrossShape1 = FindCircleCrossAngle(secondaryPieShape, 90);
                            Rectangle pieBounds = pieCrossShape1.BoundsCore;
                            pieBounds = plotArea.ApplyRelative(pieBounds);
                            double tempVar = pieBounds.Width / 2;
                            // The argument order here takes the second tangent point, which is the
                            // lower one, into sstartX and sstartY.
                            GeometryHelper.GetTangentPoints(pieBounds.CenterX, pieBounds.CenterY, tempVar, lineEndx, lineEndY, out t, out endangle, out sstartX, out sstartY);
                        }
                        else
                        {
                            if (isOverHalf)
                            {
                                lineEndY = y + margin1;
                            }
                            sstartX = series2ShapeRect.X;
                            // For a bar, the lower line ends at the bar's bottom-left corner.
                            sstartY = series2ShapeRect.Bottom;
                        }

                        bottom = lineEndY > sstartY;
                        right = lineEndx > sstartX;

                        // The second line gets a clone only when it flips and the first line did
                        // not, so at most one of the two uses a clone.
                        LineChartElementShape line2ChartShape = new LineChartElementShape(!revert && (right || bottom) ? sp.Clone(true) : sp, AutoShapeType.Line, pointIndex, i, ChartElement.SeriesLine);
                        line1ShapeBounds = new Rectangle(Math.Min(lineEndx, sstartX), Math.Min(lineEndY, sstartY), Math.Max(lineEndx, sstartX), Math.Max(lineEndY, sstartY));
                        CorrectingBoundsWidthScale(ref line1ShapeBounds, scaleFactor);
                        line2ChartShape.BoundsCore = line1ShapeBounds.RelativeTo(plotArea);
                        if (bottom)
                        {
                            line2ChartShape.VerticalFlip = true;
                        }

                        if (right)
                        {
                            line2ChartShape.HorizontalFlip = true;
                        }

                        // Both lines are inserted ahead of the series and labels, at positions 0
                        // and 1.
                        chartElementShape.AddChild(line1ChartShape, 0);
                        chartElementShape.AddChild(line2ChartShape, 1);
                    }
                }

                return chartElementShape;
            }

            return null;
        }

        /// <summary>
        /// Turns the split settings into the primary data view and the split count. For Custom,
        /// Percentage or Value splits it also returns the sorted indexes of the secondary plot, and
        /// null for Position. For example, a Position split with NaN over 7 points gives 3 split
        /// points and a primary view of 4 points plus the aggregate slice. Value or percentage
        /// splits that match no point fall back to Position with a count of 0, so nothing is split.
        /// </summary>
        internal static int[]? GenerateOfPieDataSource(
            SplitType splitType, double splitPos, ref DynamicArray<int> customSplitPositions, NumberData originData, int originDataCount,
            out OfPieNumberData plot1NumberData, out int splitCount, out SplitType paintSplitType)
        {
            splitPos = GetSplitPosition(splitType, splitPos, originDataCount);

            int[]? customSplitPositionsArray;
            int positionSplitCount = 0;
            switch (paintSplitType = splitType)
            {
                case SplitType.Custom:
                    customSplitPositionsArray = customSplitPositions.ToArray();
                    break;
                case SplitType.Percentage:
                    // splitPos is a percentage, so 20 becomes 0.2. For values 50, 30, 15 and 5
                    // this selects indexes 2 and 3.
                    customSplitPositionsArray = CustomNumberData.FromPercentageValue(originData, splitPos / 100);
                    paintSplitType = customSplitPositionsArray != null ? SplitType.Custom : SplitType.Position;
                    break;
                case SplitType.Value:
                    customSplitPositionsArray = CustomNumberData.FromValue(originData, splitPos);
                    paintSplitType = customSplitPositionsArray != null ? SplitType.Custom : SplitType.Position;
                    break;
                default:
                    customSplitPositionsArray = null;
                    // A fractional position is truncated, and the count is then clamped to the
                    // number of points.
                    positionSplitCount = (int)splitPos;
                    break;
            }

            if (customSplitPositionsArray != null)
            {
                plot1NumberData = new OfPieCustomNumberData(originData, customSplitPositionsArray);
                // A custom list counts all its entries here, including an empty list, which gives
                // 0.
                splitCount = customSplitPositionsArray.Length;
            }
            else
            {
                splitCount = Math.Min(originDataCount, positionSplitCount);
                plot1NumberData = new OfPiePositionNumberData(originData, splitCount);
            }

            return customSplitPositionsArray;
        }

        /// <summary>
        /// Raises a non-zero width or height below one device pixel to exactly one. For example, a
        /// scale of 2 and a width of 0.3 give 0.6 pixels, so the width becomes 0.5. Zero sizes stay
        /// zero.
        /// </summary>
        internal static void CorrectingBoundsWidthScale(ref Rectangle bounds, double scaleFactor)
        {
            if (bounds.Width * scaleFactor > 0 && bounds.Width * scaleFactor < 1.0)
            {
                bounds.Width = 1.0 / scaleFactor;
            }

            if (bounds.Height * scaleFactor > 0 && bounds.Height * scaleFactor < 1.0)
            {
                bounds.Height = 1.0 / scaleFactor;
            }
        }

        /// <summary>
        /// Paints the stacked bar as a unit-square container in which each finite value becomes a
        /// slab from the previous cumulative fraction to its own. For example, values 10 and 30
        /// give slabs 0 to 0.25 and 0.25 to 1. Non-finite values are skipped without advancing.
        /// Returns null when the split sums to zero, and adds labels only when a labels group
        /// exists.
        /// </summary>
        private ChartElementShape? PaintStackedBar(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext, Chart chart, PieSeries series, int seriesIndex, int originDataCount, NumberData data,
            ChartElementShape? labelsShape, Rectangle shapeRect, Rectangle seriesShapeRect, double labelSum)
        {
            // No need to paint shape.
            double sum = data.CalculateAbsSum();
            if (sum == 0)
            {
                return null;
            }

            ChartElementShape shape = new ChartElementShape(null, AutoShapeType.None, ChartElement.None);
            shape.BoundsCore = Rectangle.UnitSquare;
            shape.CanRotate = false;
            bool showLabels = labelsShape != null;
            DataLabels? labels = series.DataLabels ?? chart.DataLabels;

            double limitWidth = DataLabel.GetLimitWidth(context.ChartSize.Width);
            int chartIndex = context.ChartObject.PlotArea.GetChartIndex(chart);
            double seriesSum = series.GetValueSource().Data.CalculateAbsSum();
            double preValue = 0;
            double lastRatio = 0;
            for (int i = data.Count, valueIndex = 0; valueIndex != i; valueIndex++)
            {
                double value = data.GetValue(valueIndex)._value;
                if (!CoreRT.IsInfinityOrNaN(value))
                {
                    preValue += Math.Abs(value);

                    double ratio = preValue / sum;
                    int dpIndex = data.GetSourceDataPointIndex(valueIndex);
                    int dataPointIndex = data.GetSourceValueCount();
                    // originDataCount here is the painted point count passed in by Paint.
                    ShapeProperties? sp = chart.GetDataPointSpPr(context, series, null, dpIndex, originDataCount, -1, true);
                    var dataPointShape = new DataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dpIndex, ChartElement.DataPoint)
                    {
                        Value = value,
                        PercentageValue = Math.Abs(value / seriesSum),
                        BoundsCore = new Rectangle(0, lastRatio, 1, ratio)
                    };

                    shape.AddChild(dataPointShape, -1);

                    if (showLabels)
                    {
                        PaintableDataLabel? paintableLabel;
                        string? categoryName = chart.GetCategoryName(context, drawingContext, seriesIndex, dpIndex, valueIndex, true);
                        // A label stored for the point is merged with painting data, and labelSum
                        // is the whole series sum; points without one use the collection's default
                        // label.
                        if (labels.TryGet(dpIndex, out BaseDataLabel? dataLabel))
                        {
                            paintableLabel = dataLabel.MergePaintingData(
                                context, drawingContext, chart, series, null, null, data, value, labelSum, null, categoryName, valueIndex, labels);
                        }
                        else
                        {
                            paintableLabel = labels.GetDefaultPaintableDataLabel();
                        }

                        if (paintableLabel != null && this.ShowLabels(paintableLabel))
                        {
                            if (dataLabel == null || !dataLabel.Deleted)
                            {
                                // The category name is dropped when the label has one but is not
                                // set to show it.
                                if (!paintableLabel.ShowCategoryName && paintableLabel.HasCategoryName())
                                {
                                    categoryName = null;
                                }

                                var dataLabelShape = paintableLabel.Paint(context, drawingContext, this, series, null, null, data, seriesIndex, null, categoryName, valueIndex, value, labelSum, null);
                                if (dataLabelShape != null)
                                {
                                    ShapeProperties? labelShapeProperties = paintableLabel.ShapeProperties;
                                    AutoShapeType labelAutoShape = labelShapeProperties != null ? labelShapeProperties._autoShapeType : AutoShapeType.Unspecified;
                                    var labelPosition = chart.GetDataLabelPosition(paintableLabel.DataLabelPosition, labelAutoShape);
                                    // Works out the slab's rectangle in absolute units: the
                                    // relative slot inside the layout box, then the slab's
                                    // vertical slice.
                                    var perPlotShapeRect = seriesShapeRect.ApplyRelative(shapeRect);
                                    perPlotShapeRect = new Rectangle(perPlotShapeRect.X, perPlotShapeRect.Y + perPlotShapeRect.Height * lastRatio,
                                        perPlotShapeRect.Right, perPlotShapeRect.Y + perPlotShapeRect.Height * ratio);
                                    // Only InsideEnd keeps the label inside; every other position
                                    // lays it out outside the end.
                                    var labelLocation = labelPosition == DataLabelPosition.InsideEnd ? Position.InsideEnd : Position.OutsideEnd;
                                    dataLabelShape.Layout(context, drawingContext, this, labelPosition, perPlotShapeRect, labelLocation, new Size(limitWidth, 0), dataLabel?.Layout);
                                    labelsShape!.AddChild(dataLabelShape, -1);
                                    if (labels.ShowLeaderLines && dataLabel != null && dataLabel.Layout != null)
                                    {
                                        Rectangle plotArea = context.PlotAreaRect;
                                        // Leader lines are computed in plot-local coordinates, so
                                        // both the slab rectangle and the plot area are moved to
                                        // the origin before the label bounds are resolved.
                                        perPlotShapeRect.Offset(-plotArea.X, -plotArea.Y);
                                        plotArea.Location = new Point();
                                        Rectangle mergedLayout = plotArea.ApplyRelative(dataLabelShape.BoundsCore);
                                        Point anchorPoint = GetStackedLeaderLineAnchorPoint(perPlotShapeRect, mergedLayout);
                                        LeaderLineShape leaderLineShape = labels.PaintLeaderLine(context, perPlotShapeRect, mergedLayout, anchorPoint, context.ChartObject.PlotArea.GetChartIndex(this), seriesIndex, valueIndex, 0);
                                        if (leaderLineShape != null)
                                        {
                                            labelsShape.AddChild(leaderLineShape, -1);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    lastRatio = ratio;
                }
            }

            return shape;
        }

        /// <summary>
        /// Anchors a leader line at the vertical middle of the bar: on its left edge when the
        /// label's center is at or left of the bar's center, and on its right edge otherwise.
        /// </summary>
        private Point GetStackedLeaderLineAnchorPoint(Rectangle barRect, Rectangle labelRect)
        {
            double y = barRect.CenterY;
            double x = barRect.CenterX;
            if (labelRect.CenterX <= x)
            {
                return new Point(barRect.X, y);
            }
            return new Point(barRect.Right, y);
        }

        /// <summary>
        /// Returns the pie slice whose sweep covers the given angle, so its bounds describe the
        /// second pie's circle. A single child is returned as is. The scan stops at the first child
        /// that is not a pie data point, and the container itself is the fallback.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.Shape FindCircleCrossAngle(ChartElementShape pieSeriesShape, double angle)
        {
            var innerArray = pieSeriesShape._childShapes._innerArray;
            var childShapes = pieSeriesShape._childShapes._size;
            if (childShapes == 1)
            {
                return innerArray[0];
            }

            double preAngle = double.NaN;
            GrapeCity.Spreadsheet.Drawing.Shape sameResult = pieSeriesShape;
            for (int s = 0; s < childShapes; s++)
            {
                var childShape = innerArray[s];
                if (childShape._shapeProperties == null || !(childShape is PieDataPointShape))
                {
                    break;
                }

                if (childShape._shapeProperties._autoShapeType == AutoShapeType.Pie)
                {
                    // Adjustment values are DrawingML angles in 60000ths of a degree; dividing by
                    // 21600000 and multiplying by 360 gives degrees.
                    var startAngle = childShape.GetAdjustmentValue(0) / 21600000d * 360d;
                    var endAngle = childShape.GetAdjustmentValue(1) / 21600000d * 360d;
                    if (startAngle <= angle)
                    {
                        // A slice that wraps past 360 has its end moved up by 360. A slice from
                        // 300 to 30 becomes 300 to 390, which does not contain 270.
                        if (endAngle < startAngle)
                        {
                            // cross 12 o'clock
                            endAngle += 360d;
                        }

                        if (endAngle >= angle)
                        {
                            return childShape;
                        }
                    }
                    else if (preAngle == endAngle)
                    {
                        return childShape;
                    }

                    // Only the first pie slice records its start angle; if it is also the last
                    // child, it is returned.
                    if (double.IsNaN(preAngle))
                    {
                        if (s == childShapes - 1)
                        {
                            return childShape;
                        }

                        preAngle = startAngle;
                    }
                }
            }

            return pieSeriesShape;
        }

        /// <summary>
        /// Only an unset Position split gets a derived count, a third of the points rounded up: 5
        /// points give 2 and 0 points give 0. Every other case returns splitPos unchanged, NaN
        /// included.
        /// </summary>
        private static double GetSplitPosition(SplitType splitType, double splitPos, int valueCount)
        {
            if (splitType == SplitType.Position && double.IsNaN(splitPos))
            {
                return (int)Math.Ceiling((double)valueCount / 3);
            }

            return splitPos;
        }

        /// <summary>
        /// Reads the ofPieChart-specific child elements into the fields; any other element goes to
        /// the base reader.
        /// </summary>
        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
        {
            switch (reader.LocalName)
            {
                case "ofPieType":
                    _ofPieType = reader.ReadOfPieType();
                    return;
                case "gapWidth":
                    _gapWidth = reader.GetValAttributeAsInt();
                    return;
                case "splitType":
                    _splitType = reader.ReadSplitType();
                    return;
                case "splitPos":
                    _splitPos = reader.GetValAttributeAsDouble();
                    return;
                case "custSplit":
                    // Reads secondPiePt values until the custSplit end tag, skipping other child
                    // elements. An empty custSplit element adds nothing.
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    int splitPosition;
                                    switch (reader.LocalName)
                                    {
                                        case "secondPiePt":
                                            splitPosition = reader.GetValAttributeAsInt();
                                            _custSplit.Add(splitPosition);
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

                    return;
                case "secondPieSize":
                    _secondPieSize = reader.GetValAttributeAsInt();
                    return;
                case "serLines":
                    _serLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
                    return;
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    return;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // The element is named ofPieChart, and ExportCore does the writing.
            ExportCore(writer, packagePart, context, parent, ref rImageId, "ofPieChart", prefix);
        }

        /// <summary>
        /// Writes the children in the order of the ofPieChart sequence in the Open XML chart
        /// schema: ofPieType, then the base content, then gapWidth, the split settings, custSplit,
        /// secondPieSize and serLines.
        /// </summary>
        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            OpenXmlHelper.WritePropertyWithVal(writer, "ofPieType", _ofPieType == OfPieType.Pie ? "pie" : "bar", prefix);
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);
            if (_gapWidth != 150)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "gapWidth", _gapWidth, prefix);
            }

            string? stringSplitType;
            switch (_splitType)
            {
                case SplitType.Custom:
                    stringSplitType = "cust";
                    break;
                case SplitType.Percentage:
                    stringSplitType = "percent";
                    break;
                case SplitType.Value:
                    stringSplitType = "val";
                    break;
                case SplitType.Position:
                    stringSplitType = "pos";
                    break;
                default:
                    stringSplitType = null;
                    break;
            }

            // splitType and splitPos are written only when splitPos is set. A Custom split without
            // splitPos still writes its splitType, and other types without splitPos write neither.
            if (!double.IsNaN(_splitPos))
            {
                if (!string.IsNullOrEmpty(stringSplitType))
                {
                    OpenXmlHelper.WritePropertyWithVal(writer, "splitType", stringSplitType, prefix);
                }

                OpenXmlHelper.WritePropertyWithVal(writer, "splitPos", _splitPos, prefix);
            }
            else if (_splitType == SplitType.Custom)
            {
                OpenXmlHelper.WritePropertyWithVal(writer, "splitType", stringSplitType, prefix);
            }

            // The custom list is written whenever it is non-empty, whatever the split type.
            int val = _custSplit.Length;
            if (val > 0)
            {
                writer.WriteStartElement(prefix, "custSplit", null);
                for (int i = 0; i < val; i++)
                {
                    OpenXmlHelper.WritePropertyWithVal(writer, "secondPiePt", _custSplit._innerArray[i], prefix);
                }
                writer.WriteEndElement();
            }

            OpenXmlHelper.WritePropertyWithVal(writer, "secondPieSize", _secondPieSize, prefix);

            if (_serLines != null)
            {
                writer.WriteStartElement(prefix, "serLines", null);
                _serLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
                writer.WriteEndElement();
            }
        }

        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            // Every value other than Bar reports the pie-of-pie type.
            return _ofPieType != OfPieType.Bar ? ChartType.PieOfPie : ChartType.BarOfPie;
        }

        /// <summary>
        /// Custom splits check the sorted _custSplit list; other split types treat the last
        /// split-position count of points as secondary, which follows a position split and only
        /// approximates value or percentage splits.
        /// </summary>
        internal bool IsSecondaryPlot(Series series, int dataPointIndex)
        {
            int dataPointCount = series.GetDataPointCount();
            double splitPosition = GetSplitPosition(_splitType, _splitPos, dataPointCount);
            if (_splitType == SplitType.Custom)
            {
                return _custSplit.BinarySearch(dataPointIndex) >= 0;
            }

            // With 7 points and an unset Position split, the count is ceil(7/3) = 3, so indexes 4,
            // 5 and 6 are secondary.
            return dataPointIndex >= dataPointCount - (int)splitPosition;
        }

        internal void SetSecondaryPlot(int dataPointIndex, bool secondaryPlot)
        {
            // Setting any point switches the chart to a Custom split; the existing list is then
            // edited, and a former position split is not carried into it.
            this.SplitType = SplitType.Custom;
            int index = _custSplit.BinarySearch(dataPointIndex);
            if (index >= 0)
            {
                if (!secondaryPlot)
                {
                    _custSplit.RemoveAt(index);
                }
            }
            else
            {
                if (secondaryPlot)
                {
                    // Inserting at the complement of the search result keeps the list ascending
                    // and free of duplicates. For example, adding 3 to [1, 4] gives ~2, so 3 goes
                    // in at index 2 and the list becomes [1, 3, 4].
                    _custSplit.Insert(~index, dataPointIndex);
                }
            }
        }

        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            // The base clone creates the instance through CreateInstance; the split list and the
            // series-line properties then go through their own Clone methods, while the other
            // fields are plain values.
            OfPieChart chart = (OfPieChart)base.Clone(chartObject, includeSeries);
            chart._ofPieType = _ofPieType;
            chart._gapWidth = _gapWidth;
            chart._splitType = _splitType;
            chart._splitPos = _splitPos;
            chart._custSplit = _custSplit.Clone();
            chart._secondPieSize = _secondPieSize;
            chart._serLines = _serLines?.Clone(_serLines.Mutable);
            return chart;
        }

        private protected override Chart<PieSeries> CreateInstance()
        {
            return new OfPieChart();
        }

        internal override bool SupportChartElementStyle(ChartElement element)
        {
            // Every element except data-point lines takes a style.
            return element != ChartElement.DataPointLine;
        }

        internal override bool StickLabelCalloutOnEdge
        {
            get { return true; }
        }

        /// <summary>
        /// Primary-plot view: the points that stay in the first pie, followed by one aggregate
        /// slice holding the split total. Sums delegate to the source, so the aggregate's share
        /// matches the whole series.
        /// </summary>
        internal abstract class OfPieNumberData : NumberData
        {
            private NumberFormat _splitNumFmt;
            private NumberData _originData;
            private int _cacheVersion;
            private int _splitCount;
            /// <summary>
            /// Cached total of the split points. NaN until first computed, and not reset by any
            /// code in this class.
            /// </summary>
            private protected double _splitCumulativeValue;

            public abstract double SplitCumulativeValue { get; }

            protected OfPieNumberData(NumberData originData, int splitCount)
                : base(double.NaN)
            {
                _originData = originData;
                _splitCount = splitCount;
                _splitCumulativeValue = double.NaN;
            }

            /// <summary>
            /// The aggregate slice is the last view index, and it exists only when something was
            /// split.
            /// </summary>
            private protected bool IsSplitDataPoint(int index)
            {
                return index == Count - 1 && _splitCount != 0;
            }

            private protected NumberData OriginData
            {
                get
                {
                    return _originData;
                }
            }

            private protected int SplitCount
            {
                get { return _splitCount; }
            }

            public override int Count
            {
                get
                {
                    if (_splitCount != 0)
                    {
                        // For example, 7 source points with 3 split give 7 - 3 + 1 = 5 entries,
                        // the last being the aggregate.
                        return _originData.Count - _splitCount + 1;
                    }

                    return _originData.Count;
                }
            }

            private protected override double CalculateAbsSumCore()
            {
                return _originData.CalculateAbsSum();
            }

            /// <summary>
            /// Picks the number format for the aggregate slice: the common format when every stored
            /// value shares one, otherwise an empty format. It is recomputed when no format is
            /// cached or the source's cache version differs from the stored one.
            /// </summary>
            private NumberFormat GetSplitNumberFormat()
            {
                NumberData originData = this.OriginData;
                if (_splitNumFmt.FormatCode == null || originData.CacheVersion != _cacheVersion)
                {
                    int num = originData.GetStoredValueCount();

                    if (num > 0)
                    {
                        var storedNumFmt = originData.GetStoredValue(0)._numFmt;
                        if (string.IsNullOrEmpty(storedNumFmt.FormatCode))
                        {
                            _splitNumFmt = new NumberFormat("");
                        }
                        else
                        {
                            for (int index = 1; index < num; ++index)
                            {
                                if (!storedNumFmt.Equals(originData.GetStoredValue(index)._numFmt))
                                {
                                    return _splitNumFmt = new NumberFormat("");
                                }
                            }
                            return _splitNumFmt = storedNumFmt;
                        }
                    }

                    _cacheVersion = originData.CacheVersion;
                }
                return _splitNumFmt;
            }

            /// <summary>
            /// The view's own format takes precedence when its format code is not empty.
            /// </summary>
            private protected NumberFormat GetSplitDataPointNumberFormat()
            {
                if (string.IsNullOrEmpty(this._numFmt.FormatCode))
                {
                    return this.GetSplitNumberFormat();
                }
                return this._numFmt;
            }

            public override double GetDoubleValue(int index)
            {
                // Goes through GetValue, so the aggregate index yields the split total.
                return GetValue(index)._value;
            }
        }

        /// <summary>
        /// Primary view for a custom split: the source points whose indexes are not in the sorted
        /// position list, in order, followed by the aggregate slice.
        /// </summary>
        private sealed class OfPieCustomNumberData : OfPieNumberData
        {
            private int[] _positions;

            public OfPieCustomNumberData(NumberData originData, int[] positions)
                : base(originData, GetSplitCount(originData, positions))
            {
                _positions = positions;
            }

            /// <summary>
            /// Counts the positions that fall within the source, which requires ascending
            /// positions. For example, positions [1, 3, 9] over 5 points search for 4, get ~2, and
            /// yield 2; if 4 itself is at index k, the count is k + 1.
            /// </summary>
            private static int GetSplitCount(NumberData originData, int[] positions)
            {
                int originDataCount = originData.Count;
                int maxIndex = originDataCount - 1;
                int splitCount = 0;
                int index = Array.BinarySearch(positions, maxIndex);
                if (index < 0)
                {
                    index = ~index;
                    splitCount = Math.Min(index, positions.Length);
                }
                else
                {
                    splitCount = index + 1;
                }

                return splitCount;
            }

            public override double SplitCumulativeValue
            {
                get
                {
                    // Sums the absolute values of the finite points among the counted positions,
                    // then caches the result.
                    if (double.IsNaN(_splitCumulativeValue))
                    {
                        double cumulativeValue = 0;
                        NumberData originData = this.OriginData;
                        int[] positions = _positions;
                        for (int i = SplitCount, valueIndex = 0; valueIndex < i; valueIndex++)
                        {
                            int sourceDataPointIndex = positions[valueIndex];
                            double value = originData.GetValue(sourceDataPointIndex)._value;
                            if (!CoreRT.IsInfinityOrNaN(value))
                            {
                                cumulativeValue += Math.Abs(value);
                            }
                        }

                        return _splitCumulativeValue = cumulativeValue;
                    }

                    return _splitCumulativeValue;
                }
            }

            /// <summary>
            /// Maps a view index to a source index by skipping the split positions. For positions
            /// [1, 3], view 0 maps to 0, view 1 to 2 and view 2 to 4, so the view reads 0, 2, 4 and
            /// onward.
            /// </summary>
            private int GetSourceIndex(int index)
            {
                int splitCount = this.SplitCount;
                int posIndex = Array.BinarySearch(_positions, index);
                if (posIndex < 0)
                {
                    posIndex = ~posIndex;
                    index += posIndex;
                    while (posIndex < splitCount && _positions[posIndex] <= index)
                    {
                        posIndex++;
                        index++;
                    }
                }
                else
                {
                    index += posIndex + 1;
                    while (++posIndex < splitCount && _positions[posIndex] <= index)
                    {
                        index++;
                    }
                }

                return index;
            }

            /// <summary>
            /// True when any counted split position holds a finite value.
            /// </summary>
            internal override bool ContainsNumericValue()
            {
                NumberData originData = this.OriginData;
                for (int i = SplitCount, valueIndex = 0; valueIndex < i; valueIndex++)
                {
                    int dataPointIndex = _positions[valueIndex];
                    if (!CoreRT.IsInfinityOrNaN(originData.GetDoubleValue(dataPointIndex)))
                    {
                        return true;
                    }
                }

                return false;
            }

            public override NumberValue GetValue(int index)
            {
                if (this.IsSplitDataPoint(index))
                {
                    // This aggregate uses the view's own format, not the shared split format.
                    return new NumberValue(this.SplitCumulativeValue, _numFmt);
                }

                return this.OriginData.GetValue(this.GetSourceIndex(index));
            }

            internal override int GetSourceDataPointIndex(int index)
            {
                if (IsSplitDataPoint(index))
                {
                    // The aggregate slice reports the source count as its point index, one past
                    // the last real point.
                    return OriginData.Count;
                }

                return GetSourceIndex(index);
            }

            internal override int GetSourceValueCount()
            {
                return OriginData.Count;
            }

            private protected override double CalculateAbsSumCore()
            {
                return OriginData.CalculateAbsSum();
            }
        }

        /// <summary>
        /// Secondary view for value, percentage or custom splits: exactly the listed source
        /// indexes, in list order, with the given sum passed to the base.
        /// </summary>
        private sealed class CustomNumberData : NumberData
        {
            private NumberData _originData;
            private int[] _positions;

            public CustomNumberData(NumberData originData, int[] positions, double sum)
                : base(sum)
            {
                _originData = originData;
                _positions = positions;
            }

            internal override int GetSourceDataPointIndex(int index)
            {
                return _positions[index];
            }

            internal override int GetSourceValueCount()
            {
                return _originData.Count;
            }

            public override int Count
            {
                get
                {
                    return _positions.Length;
                }
            }

            internal override bool ContainsNumericValue()
            {
                NumberData origialData = _originData;
                foreach (var position in _positions)
                {
                    if (!CoreRT.IsInfinityOrNaN(origialData.GetDoubleValue(position)))
                    {
                        return true;
                    }
                }

                return false;
            }

            public override NumberValue GetValue(int index)
            {
                return _originData.GetValue(_positions[index]);
            }

            /// <summary>
            /// Collects the indexes whose signed value is below the threshold, so negative values
            /// always qualify against a positive threshold. For example, values [8, 2, 5] with 6
            /// give [1, 2]. Returns null when nothing matches.
            /// </summary>
            internal static int[]? FromValue(NumberData originData, double splitValue)
            {
                int i = originData.Count;
                DynamicArray<int> positions = new DynamicArray<int>();
                for (int valueIndex = 0; valueIndex < i; valueIndex++)
                {
                    if (originData.GetValue(valueIndex)._value < splitValue)
                    {
                        positions.Add(valueIndex);
                    }
                }
                if (positions._size != 0)
                {
                    return positions.ToArray();
                }
                return null;
            }

            /// <summary>
            /// Compares each signed value with the absolute total against the given fraction, so
            /// with a total of 100 and a fraction of 0.2 a value of 15 qualifies. Returns null when
            /// nothing matches.
            /// </summary>
            internal static int[]? FromPercentageValue(NumberData originData, double splitValue)
            {
                double num = originData.CalculateAbsSum();
                int valueCount = originData.Count;
                DynamicArray<int> positions = new DynamicArray<int>();
                for (int index = 0; index < valueCount; ++index)
                {
                    if (originData.GetValue(index)._value / num < splitValue)
                    {
                        positions.Add(index);
                    }
                }

                if (positions._size != 0)
                {
                    return positions.ToArray();
                }

                return null;
            }
        }

        /// <summary>
        /// Primary view for a position split: the leading points keep their indexes, and the
        /// trailing split points fold into the final aggregate slice. For example, [40, 30, 20, 10]
        /// with a split of 2 gives a view of 40, 30 and an aggregate of 30.
        /// </summary>
        private sealed class OfPiePositionNumberData : OfPieNumberData
        {
            public OfPiePositionNumberData(NumberData originData, int splitCount)
                : base(originData, splitCount)
            {
            }

            public override double SplitCumulativeValue
            {
                get
                {
                    if (double.IsNaN(_splitCumulativeValue))
                    {
                        double cumulativeValue = 0;
                        NumberData originData = this.OriginData;
                        int count = originData.Count;
                        // Only the trailing SplitCount points are summed, skipping non-finite
                        // values.
                        for (int valueIndex = count - this.SplitCount; valueIndex < count; valueIndex++)
                        {
                            double value = originData.GetValue(valueIndex)._value;
                            if (!CoreRT.IsInfinityOrNaN(value))
                            {
                                cumulativeValue += Math.Abs(value);
                            }
                        }

                        return _splitCumulativeValue = cumulativeValue;
                    }
                    return _splitCumulativeValue;
                }
            }

            public sealed override NumberValue GetValue(int index)
            {
                NumberData originData = this.OriginData;
                if (!this.IsSplitDataPoint(index))
                {
                    return originData.GetValue(index);
                }
                return new NumberValue(this.SplitCumulativeValue, GetSplitDataPointNumberFormat());
            }

            internal override int GetSourceDataPointIndex(int index)
            {
                return IsSplitDataPoint(index) ? OriginData.Count : index;
            }
        }

        /// <summary>
        /// Secondary view for a position split: the suffix of the source that starts at startIndex,
        /// with view index i reading source index i + startIndex.
        /// </summary>
        private sealed class SplitNumberData : NumberData
        {
            private NumberData _originData;
            private int _startIndex;

            public SplitNumberData(NumberData originData, int startIndex, double sum)
                : base(sum)
            {
                _originData = originData;
                _startIndex = startIndex;
            }

            public override int Count
            {
                get
                {
                    return _originData.Count - _startIndex;
                }
            }

            public override NumberValue GetValue(int index)
            {
                return _originData.GetValue(index + _startIndex);
            }

            public override double GetDoubleValue(int index)
            {
                return _originData.GetDoubleValue(index + _startIndex);
            }

            internal override int GetSourceDataPointIndex(int index)
            {
                return index + _startIndex;
            }

            /// <summary>
            /// Sums the absolute values of the suffix only.
            /// </summary>
            private protected override double CalculateAbsSumCore()
            {
                NumberData originData = this._originData;
                int svrowCount = originData.Count;
                double resultAbsSum = 0;
                for (int i = this._startIndex; i < svrowCount; i++)
                {
                    resultAbsSum += Math.Abs(originData.GetValue(i)._value);
                }
                return resultAbsSum;
            }
        }
    }
}
