/*
 * Models a 3D bar or column chart and turns its series into one group of 3D shapes for painting.
 * On top of the inherited direction, grouping and axis ids, it keeps a gap width, a gap depth, a
 * series-axis id and a chart-wide bar shape. Paint runs the base bar painter with the gap width as
 * a fraction and the overlap derived from the grouping. It then rebuilds the result as a single
 * Bar3DChartShape whose depth comes from GetDepthSize. The CreateSeriesShape, CreateShape,
 * ClampBarBounds and SetDataPointBoundsCore overrides fix each series' depth slot, each point's
 * pyramid or cone taper, and bounds kept to the unit square. ImportNode and ExportNode read and
 * write the gapWidth, gapDepth, shape and axId elements, and Clone copies the same four fields.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
// If both Spreadsheet and CalcEngine are used in the same code, the number of Series is uncertain. (B-101247)
using Series = GrapeCity.Spreadsheet.Charts.Series;


namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// _barDir, _grouping, _catAxisId and _valAxisId come from the base class; this type adds only
    /// the depth-related state and the 3D shape handling.
    /// </summary>
    internal sealed class Bar3DChart : BarChartBase
    {
        #region Constructor

        /// <summary>
        /// Both gaps start at 150, the value ExportNode treats as the default and leaves out. The
        /// series-axis id starts at Int32.MinValue until SetSeriesAxis or an imported axId sets it.
        /// </summary>
        public Bar3DChart()
        {
            _gapDepth = _gapWidth = DEFAULT_GAP_DEPTH_OR_WIDTH;
            _axId3 = Int32.MinValue;
        }

        #endregion
        #region Fields

        /// <summary>
        /// Id of the series (depth) axis. CreateSeriesShape looks it up to check ReverseOrder, and
        /// ExportNode writes it as the third axId.
        /// </summary>
        private int _axId3;
        /// <summary>
        /// Space between series along the depth, as a percentage of one bar's depth.
        /// CreateSeriesShape uses it, so 150 leaves a gap of 1.5 bar depths.
        /// </summary>
        private int _gapDepth;
        /// <summary>
        /// Space between categories in percent. Paint divides it by 100, so 150 reaches the base
        /// painter as 1.5.
        /// </summary>
        private int _gapWidth;
        private const int DEFAULT_GAP_DEPTH_OR_WIDTH = 150;

        #endregion
        #region Private Policy

        /// <summary>
        /// Chart-wide shape. CreateShape uses it for points whose own shape is Unspecified, and
        /// GetChartType maps it to a chart type.
        /// </summary>
        private BarShape _barShape;

        #endregion

        #region Properties

        internal override int GapDepth
        {
            get
            {
                return _gapDepth;
            }
            set
            {
                _gapDepth = value;
            }
        }

        /// <summary>
        /// Overlap is derived from grouping rather than stored: clustered (side by side in one row)
        /// gives 0, and every other grouping gives 100 so the bars share one slot. The setter still
        /// forwards to the base, but the getter never reads that value back.
        /// </summary>
        internal override int Overlap
        {
            get
            {
                if (_grouping == BarGrouping.Clustered)
                    return 0;
                return 100;
            }

            set
            {
                base.Overlap = value;
            }
        }

        /// <summary>
        /// Always true, whatever the grouping or shape.
        /// </summary>
        internal override bool Is3D
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ignores both arguments, including defaultValue, and returns the gap width stored on this
        /// chart.
        /// </summary>
        internal override int GetGapWidth(ChartObject chartObject, int defaultValue)
        {
            return _gapWidth;
        }

        /// <summary>
        /// Ignores chartObject; the value is kept on the chart itself and read back by GetGapWidth
        /// and Paint.
        /// </summary>
        internal override void SetGapWidth(ChartObject chartObject, int value)
        {
            _gapWidth = value;
        }

        internal BarShape BarShape
        {
            get
            {
                return _barShape;
            }
            set
            {
                _barShape = value;
            }
        }

        internal override bool TruncateCategoryDateAxisIndex
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True when the direction is Column and false for Bar.
        /// </summary>
        internal override bool IsHorizontalDataPoint
        {
            get
            {
                return _barDir == BarDirection.Column;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the id is kept, and seriesAxis must not be null. CreateSeriesShape looks the axis
        /// up again by this id through the plot area.
        /// </summary>
        internal override void SetSeriesAxis(Axis seriesAxis)
        {
            _axId3 = seriesAxis.Id;
        }

        /// <summary>
        /// Standard grouping gives every series its own depth row, so the size comes from
        /// Line3DChart's depth computation. Clustered and stacked groupings share one row and use
        /// the base computation with the column flag and grouping.
        /// </summary>
        internal override double GetDepthSize(ChartPaintingContext context, Rectangle plotAreaRect)
        {
            if (_grouping != BarGrouping.Standard)
                return GetBasedDepthCore(context, plotAreaRect, _barDir == BarDirection.Column, (Grouping)_grouping);
            return Line3DChart.GetDepthSize(this, context, plotAreaRect, (Grouping)_grouping, 1);
        }

        /// <summary>
        /// A logarithmic axis cannot place zero or negative values. Such values are drawn at the
        /// scaled position of the axis minimum instead of going through the base conversion.
        /// </summary>
        private protected override double GetScalePaintingValue(ChartAxisLayout valueAxisLayout, double value)
        {
            Axis valAxis = valueAxisLayout.Axis;
            if (valAxis.ScaleType == ScaleType.Logarithmic &&
                value <= 0)
            {
                return valAxis.GetScaleValue(valueAxisLayout.Min);
            }
            return base.GetScalePaintingValue(valueAxisLayout, value);
        }

        internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var chart = context.ChartObject;

            // 0 for clustered and 100 for every other grouping, passed on unchanged while the gap
            // width is turned from percent into a fraction (150 becomes 1.5).
            double overlap = Overlap;
            
            var chcartElementShape = Paint (context, drawingContext, _gapWidth / 100.0, overlap);

            #region keep chartShapes' order, collect DataLabelLayerShape and LeaderLineLayerShape.
            // The children are walked in order, so the series shapes keep their paint order in the
            // new group. Data label and leader line layers go into their own lists instead of
            // becoming children.
            int count = chcartElementShape.ChildCount;

            double depthSize = GetDepthSize(context, context.PlotAreaRect);
            // The group covers the unit square, the same normalized 0..1 space that
            // SetDataPointBoundsCore clamps data points into.
            var group = new Bar3DChartShape(chart, new Spreadsheet.Drawing.ShapeProperties(false), Spreadsheet.Drawing.AutoShapeType.Custom);
            group._depth = depthSize;
            group._isColumn = _barDir == BarDirection.Column;
            group._gapDepth = _gapDepth;
            group.BoundsCore = Rectangle.UnitSquare;

            var plotAreaShape = context.ChartShape.PlotAreaShape;

            for (int i = 0; i < count; i++)
            {
                // The inner array is read directly up to ChildCount. Children that are not
                // ChartElementShape, or whose element is not one of the three cases below, are
                // left out of the group.
                var shape = chcartElementShape._childShapes._innerArray[i] as ChartElementShape;
                if (shape != null)
                {
                    switch (shape.ChartElement)
                    {
                        case ChartElement.DataLabel:
                            var dataLable = (DataLabelLayerShape)shape;
                            if (group.DataLabelLayerShape == null)
                                group.DataLabelLayerShape = new List<DataLabelLayerShape>();
                            group.DataLabelLayerShape.Add(dataLable);
                            break;
                        case ChartElement.LeaderLine:
                            var leaderLine = (LeaderLineLayerShape)shape;
                            if (group.LeaderLineLayerShape == null)
                                group.LeaderLineLayerShape = new List<LeaderLineLayerShape>();
                            group.LeaderLineLayerShape.Add(leaderLine);
                            break;
                        case ChartElement.Series:
                            group.AddChild(shape);
                            break;
                    }
                }
            }
            #endregion

            // The new group is returned in place of the base result; only the children sorted
            // above carry over.
            return group;
        }

        /// <summary>
        /// With standard grouping, the total depth is split into one row per series. Each row holds
        /// a bar of depth tempDepth plus a gap of gapDepth percent of it, and the bar is centred by
        /// half the gap. Example: depthSize 300, 3 series, gapDepth 150 gives width 100, tempDepth
        /// 100 / 2.5 = 40 and zValue 60, so series 1 sits at ZPosition 30 + 100 = 130 with depth
        /// 40.
        /// </summary>
        protected override SeriesShape CreateSeriesShape(ChartPaintingContext context, int chartIndex, int seriesIndex, Spreadsheet.Drawing.ShapeProperties shapeProperties)
        {
            double depthSize = GetDepthSize(context, context.PlotAreaRect);
            double width = _grouping == BarGrouping.Standard ? depthSize / Count : depthSize;
            double tempDepth = width / (1 + _gapDepth / 100d);
            double zValue = width - tempDepth;
            int index = seriesIndex;
            // When the series axis is reversed, rows are filled back to front: with 3 series,
            // index 0 takes row 2. The shape still keeps the original seriesIndex.
            Axis valueAxis = context.ChartObject.PlotArea.GetAxis(_axId3);
            if (valueAxis != null && valueAxis.ReverseOrder)
            {
                int seriesCount = Count;
                index = seriesCount - 1 - seriesIndex;
            }
            // For groupings other than standard, every series shares row 0, so only the half-gap
            // offset applies.
            return new Bar3DSeriesShape(chartIndex, seriesIndex, shapeProperties)
            {
                ZPosition = zValue / 2 + ((_grouping == BarGrouping.Standard ? index : 0) * width),
                _depth = tempDepth,
            };
        }

        /// <summary>
        /// Data labels are painted even for bars that run past the value range.
        /// </summary>
        private protected override bool CanPaintDataLabel(bool overFlowValueBar)
        {
            return true;
        }

        /// <summary>
        /// A start outside 0..1 is pinned to the nearest edge, using 0.99999 on the far side so the
        /// bar stays inside. The width then collapses to 1e-5, leaving a sliver rather than
        /// nothing. A start inside the range leaves both values untouched.
        /// </summary>
        protected override void ClampBarBounds(ref double start2, ref double paintWidth)
        {
            if (start2 < 0 || start2 > 1)
            {
                if (start2 < 0)
                {
                    start2 = 0;
                }
                else if (start2 > 1)
                {
                    start2 = 0.99999;
                }
                paintWidth = 1e-5;
            }
        }

        /// <summary>
        /// Bounds that overlap the unit square are cut to it. Bounds entirely outside are collapsed
        /// onto the nearest edge as a 1e-5 sliver. Either way the result is written back through
        /// the ref parameter and onto the data point.
        /// </summary>
        protected override void SetDataPointBoundsCore(DataPointShape dataPoint, ref Rectangle bounds)
        {
            if (bounds.IntersectsWith(Rectangle.UnitSquare))
            {
                Rectangle intersectRect = Rectangle.Intersect(bounds, Rectangle.UnitSquare);
                // A zero width or height after the cut is widened to 1e-5, so the 3D shape still
                // has a face to draw.
                if (intersectRect.Width == 0)
                    intersectRect.Width = 1e-5;
                if (intersectRect.Height == 0)
                    intersectRect.Height = 1e-5;

                //This is to adjust the rendering result. (B-63678.)
                var bar3DDataPointShape = (Bar3DDataPointShape)dataPoint;
                // For every series after the first, the bar is shortened by 1e-5 at the top when
                // inverted and at the bottom otherwise. The Min/Max make the new height the larger
                // of the old height minus 1e-5 and 1e-5. Example: top 0.2 and bottom 0.6 with no
                // inversion gives bottom 0.59999. The cast assumes every data point here is a
                // Bar3DDataPointShape.
                if (bar3DDataPointShape.SeriesIndex > 0 &&
                    intersectRect.Height > 1e-5)
                {
                    if (bar3DDataPointShape._invertDirection)
                    {
                        intersectRect.top = Math.Min(intersectRect.top + 1e-5, intersectRect.bottom - 1e-5);
                    }
                    else
                    {
                        intersectRect.bottom = Math.Max(intersectRect.top + 1e-5, intersectRect.bottom - 1e-5);
                    }
                }
                bounds = intersectRect;
            }
            else
            {
                // start2/end2 are the horizontal extent and start1/end1 the vertical. An axis
                // lying wholly at or past 1 becomes [0.99999, 1], and one wholly at or before 0
                // becomes [0, 0.00001]. An axis that still crosses 0..1 keeps its values; for
                // example, Y from 1.2 to 1.5 becomes 0.99999 to 1.
                double start2 = bounds.X;
                double start1 = bounds.Y;
                double end2 = bounds.Right;
                double end1 = bounds.Bottom;

                if (start1 >= 1)
                {
                    end1 = 1;
                    start1 = end1 - 1e-5;
                }
                else if (end1 <= 0)
                {
                    start1 = 0;
                    end1 = start1 + 1e-5;
                }

                if (start2 >= 1)
                {
                    end2 = 1;
                    start2 = end2 - 1e-5;
                }
                else if (end2 <= 0)
                {
                    start2 = 0;
                    end2 = start2 + 1e-5;
                }

                bounds = new Rectangle(start2, start1, end2, end1);
            }

            dataPoint.BoundsCore = bounds;
        }

        /// <summary>
        /// Builds one 3D data point and sets its taper. _topRadiusScale and _botRadiusScale are the
        /// end-radius factors of pyramid and cone shapes, with 1 meaning full size. botRadiusScales
        /// is shared between calls and holds, per series and value index, the radius at the far end
        /// of each finished point, so a stacked point can start where the one below it ended. The
        /// reads of lower series indices assume those entries are already filled for the same value
        /// index.
        /// </summary>
        protected override DataPointShape CreateShape(ChartPaintingContext context, BarShape barShape, Spreadsheet.Drawing.ShapeProperties spPr, bool invertDir, int chartIndex, int seriesIndex, int dataPointIndex, int valueIndex, ChartAxisLayout valAxisLayout, double[][] valueStacks, double[] totalsPosArr, double[] totalsNegArr, Rectangle bounds, double[][] botRadiusScales)
        {
            Axis valAxis = valAxisLayout.Axis;
            if (barShape == BarShape.Unspecified)
            {
                barShape = BarShape;
            }
            var shape = new Bar3DDataPointShape(spPr, Spreadsheet.Drawing.AutoShapeType.Unspecified, barShape, chartIndex, seriesIndex, dataPointIndex);
            // These four values are copied onto every point regardless of shape. The taper fields
            // below are touched only for pyramid and cone shapes, or when the bounds cross or miss
            // the unit square.
            shape._depthScale = 1;
            shape._isColumn = _barDir == BarDirection.Column;
            shape._gapDepth = _gapDepth;
            shape._invertDirection = invertDir;

            // prorateForOutbreak stays true except for the to-point shapes. When it is true, a
            // stacked value is clamped to the axis range before its taper is worked out. Cylinder,
            // box and other shapes skip the stacked branch entirely.
            bool stacked100 = _grouping == BarGrouping.Stacked100;
            bool prorateForOutbreak = true;
            if (_grouping == BarGrouping.Stacked || stacked100)
            {
                BarShape bShape = shape.BarShape;

                if (bShape == BarShape.PyramidToMax ||
                    bShape == BarShape.ConeToMax ||
                    bShape == BarShape.PyramidToPoint ||
                    bShape == BarShape.ConeToPoint)
                {
                    bool toPoint = bShape == BarShape.PyramidToPoint ||
                                   bShape == BarShape.ConeToPoint;
                    if (toPoint)
                    {
                        prorateForOutbreak = false;
                    }
                    // int.MinValue and int.MaxValue are the starting extremes, so with no series
                    // the bounds stay at these values.
                    double maxAllSer = int.MinValue;
                    double minAllSer = int.MaxValue;
                    var seriesCount = Count;
                    // To-point shapes in plain stacking narrow toward the highest and lowest
                    // stacked values of this category only. To-max shapes, and every 100% stack,
                    // use the extremes over all categories: as ratios of each category total for
                    // 100% stacking, or as raw stacked values otherwise.
                    if (toPoint && !stacked100)
                    {
                        for (int iter = 0; iter < seriesCount; iter++)
                        {
                            maxAllSer = Math.Max(maxAllSer, valueStacks[iter][valueIndex]);
                            minAllSer = Math.Min(minAllSer, valueStacks[iter][valueIndex]);
                        }
                    }
                    else
                    {
                        for (int iter = 0; iter < seriesCount; iter++)
                        {
                            for (int n = 0; n < valueStacks[iter].Length; n++)
                            {
                                double total = stacked100 ? totalsPosArr[n] - totalsNegArr[n] : 1;
                                double ratio = total == 0 ? 0 : valueStacks[iter][n] / total;
                                maxAllSer = Math.Max(maxAllSer, ratio);
                                minAllSer = Math.Min(minAllSer, ratio);
                            }
                        }
                    }
                    double maxAllSeries = maxAllSer;
                    double minAllSeries = minAllSer;
                    double[] scaleValues = new double[seriesCount];
                    // For 100% stacking, dividing by the category total turns each stack into a
                    // fraction; otherwise the divisor is 1 and values pass through.
                    double totalVal = stacked100 ? totalsPosArr[valueIndex] - totalsNegArr[valueIndex] : 1;
                    for (int iter = 0; iter < seriesCount; iter++)
                    {
                        scaleValues[iter] = valueStacks[iter][valueIndex] / totalVal;
                    }
                    double scaledValue = scaleValues[seriesIndex];
                    // A positive stack tapers from the baseline (the axis minimum or 0, whichever
                    // is larger) to maxAllSeries, capped at 1. Example, on an axis whose scale
                    // value equals the value: min 0, max 10 and a stack top of 4 give 1 - 4 / 10 =
                    // 0.6. That 0.6 is also stored for the next positive series to start from. A
                    // zero stack enters neither branch and keeps the default taper.
                    if (scaledValue > 0)
                    {
                        scaledValue = prorateForOutbreak ? Math.Min(valAxisLayout.Max, GetScaleValue(valAxis, scaledValue)) : GetScaleValue(valAxis, scaledValue);
                        double minValue = GetScaleValue(valAxis, Math.Max(valAxisLayout.Min, 0));
                        double maxValue = GetScaleValue(valAxis, maxAllSeries);
                        double scale = maxValue - minValue;
                        double adjustedValue = botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                        scale == 0 ? 1 : Math.Min(1, 1 - (scaledValue - minValue) / scale);
                        // The bottom radius is taken from the nearest lower series whose stack in
                        // this category is positive, skipping negatives. If there is none,
                        // _botRadiusScale keeps the value Bar3DDataPointShape starts with.
                        for (int iter = seriesIndex - 1; iter >= 0; iter--)
                        {
                            double otherScaledValue = scaleValues[iter];
                            if (otherScaledValue > 0)
                            {
                                shape._botRadiusScale = botRadiusScales[iter][valueIndex];
                                break;
                            }
                        }
                    }
                    else if (scaledValue < 0)
                    {
                        // A negative stack mirrors the positive case, tapering from 0 down to
                        // minAllSeries. The factor is (scaledValue - min) / (0 - min), so -2
                        // against a minimum of -8 gives 6 / 8 = 0.75.
                        scaledValue = prorateForOutbreak ? Math.Max(valAxisLayout.Min, GetScaleValue(valAxis, scaledValue)) : GetScaleValue(valAxis, scaledValue);
                        double minValue = GetScaleValue(valAxis, minAllSeries);
                        double maxValue = GetScaleValue(valAxis, 0);
                        double scale = maxValue - minValue;
                        var adjustedValue = botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                        scale == 0 ? 1 : Math.Min(1, (scaledValue - minValue) / scale);
                        // Only lower series with a negative stack in this category supply the
                        // bottom radius, so positive and negative stacks taper independently.
                        for (int iter = seriesIndex - 1; iter >= 0; iter--)
                        {
                            double otherScaledValue = scaleValues[iter];
                            if (otherScaledValue < 0)
                            {
                                shape._botRadiusScale = botRadiusScales[iter][valueIndex];
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Clustered and standard groupings work out the taper from each point's own value
                // rather than from stacks.
                BarShape bShape = shape.BarShape;

                if (bShape == BarShape.PyramidToMax ||
                    bShape == BarShape.ConeToMax)
                {
                    // Extremes over every finite value of every series; NaN and infinities are
                    // skipped.
                    double maxAllSeries = int.MinValue;
                    double minAllSeries = int.MaxValue;
                    for (int k = 0, seriesCount = Count; k < seriesCount; k++)
                    {
                        INumericValues nValues = this[k].GetNumberValues();
                        for (int i = 0, count = nValues.Count; i < count; i++)
                        {
                            double val = nValues.GetDoubleValue(i);
                            if (!CoreRT.IsInfinityOrNaN(val))
                            {
                                maxAllSeries = Math.Max(val, maxAllSeries);
                                minAllSeries = Math.Min(val, minAllSeries);
                            }
                        }
                    }
                    INumericValues values = this[seriesIndex].GetNumberValues();
                    double value = values.GetDoubleValue(valueIndex);
                    // The same baseline-to-maximum formula as the stacked case, but without the
                    // cap at 1. Zero values keep the default taper.
                    if (value > 0)
                    {
                        double minValue = GetScaleValue(valAxis, Math.Max(0, valAxisLayout.Min));
                        double maxValue = GetScaleValue(valAxis, maxAllSeries);
                        double scale = maxValue - minValue;
                        shape._topRadiusScale = scale == 0 ? 1 : 1 - (GetScaleValue(valAxis, value) - minValue) / scale;
                    }
                    else if (value < 0)
                    {
                        // Negative values use unscaled numbers. Example: axis max 10, minAllSeries
                        // -8 and value -2 give minValue 0, scale -8 and 1 - (-2) / (-8) = 0.75.
                        double minValue = Math.Min(0, valAxisLayout.Max);
                        double maxValue = minAllSeries;
                        double scale = maxValue - minValue;
                        shape._topRadiusScale = scale == 0 ? 1 : 1 - (value - minValue) / scale;
                    }
                }
                else if (bShape == BarShape.PyramidToPoint ||
                         bShape == BarShape.ConeToPoint)
                {
                    // To-point shapes get a taper only when the value is cut off by the axis
                    // range, so the visible part ends at a partial radius. Example: axis max 10
                    // and value 20 give 1 - 10 / 20 = 0.5; axis min -5 and value -10 give 1 - (-5)
                    // / (-10) = 0.5. Values inside the range keep the default.
                    INumericValues values = this[seriesIndex].GetNumberValues();
                    double value = values.GetDoubleValue(valueIndex);
                    if (value < valAxisLayout.Min &&
                        !(valAxis.ScaleType == ScaleType.Logarithmic && value <= 0))
                    {
                        double minValue = GetScaleValue(valAxis, valAxisLayout.Min);
                        value = GetScaleValue(valAxis, value);
                        shape._topRadiusScale = value == 0 ? 1 : (1 - minValue / value);
                    }
                    else if (value > valAxisLayout.Max)
                    {
                        double maxValue = value < 0 ? Math.Min(0, valAxisLayout.Max) : GetScaleValue(valAxis, valAxisLayout.Max);
                        value = GetScaleValue(valAxis, value);
                        shape._topRadiusScale = value == 0 ? 1 : 1 - maxValue / value;
                    }
                }
            }

            // When the bar crosses an edge of the unit square, the radius at the clipped end is
            // interpolated linearly along the bar. Example for a column that is not inverted: top
            // 0.2, bottom 1, Y -0.5 and height 2 give 0.2 + 0.8 / 2 × 0.5 = 0.4. Only a new top
            // radius is written back to botRadiusScales.
            if (bounds.IntersectsWith(Rectangle.UnitSquare))
            {
                if (_barDir == BarDirection.Column)
                {
                    if (bounds.Y < 0)
                    {
                        if (!invertDir)
                        {
                            botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                                      shape._topRadiusScale + (shape._botRadiusScale - shape._topRadiusScale) /
                                                              bounds.Height *
                                                              Math.Abs(bounds.Y);
                        }
                        else
                        {
                            // If the series just below ended at full radius (1), the clipped
                            // bottom is set to 1 instead of being interpolated. This looks only at
                            // seriesIndex - 1, not at the nearest series of the same sign.
                            if (seriesIndex > 0 &&
                                botRadiusScales[seriesIndex - 1][valueIndex] == 1)
                            {
                                shape._botRadiusScale = 1;
                            }
                            else
                            {
                                shape._botRadiusScale = shape._botRadiusScale +
                                                        (shape._topRadiusScale - shape._botRadiusScale) / bounds.Height *
                                                        Math.Abs(bounds.Y);
                            }
                        }
                    }
                    else if (bounds.Bottom > 1)
                    {
                        if (!invertDir)
                        {
                            if (seriesIndex > 0 &&
                                botRadiusScales[seriesIndex - 1][valueIndex] == 1)
                            {
                                shape._botRadiusScale = 1;
                            }
                            else
                            {
                                shape._botRadiusScale = shape._topRadiusScale +
                                                        (shape._botRadiusScale - shape._topRadiusScale) / bounds.Height *
                                                        (1 - bounds.Y);
                            }
                        }
                        else
                        {
                            botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                                      shape._botRadiusScale + (shape._topRadiusScale - shape._botRadiusScale) /
                                                              bounds.Height * (1 - bounds.Y);
                        }
                    }
                }
                else
                {
                    // Horizontal bars run along X, so the same interpolation uses X and Width.
                    // Here invertDir takes the opposite role to the column case when deciding
                    // which end is the top.
                    if (bounds.X < 0)
                    {
                        if (invertDir)
                        {
                            botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                                      shape._topRadiusScale + (shape._botRadiusScale - shape._topRadiusScale) /
                                                              bounds.Width *
                                                              Math.Abs(bounds.X);
                        }
                        else
                        {
                            if (seriesIndex > 0 &&
                                botRadiusScales[seriesIndex - 1][valueIndex] == 1)
                            {
                                shape._botRadiusScale = 1;
                            }
                            else
                            {
                                shape._botRadiusScale = shape._botRadiusScale +
                                                        (shape._topRadiusScale - shape._botRadiusScale) / bounds.Width *
                                                        Math.Abs(bounds.X);
                            }
                        }
                    }
                    else if (bounds.Right > 1)
                    {
                        if (invertDir)
                        {
                            if (seriesIndex > 0 &&
                                botRadiusScales[seriesIndex - 1][valueIndex] == 1)
                            {
                                shape._botRadiusScale = 1;
                            }
                            else
                            {
                                shape._botRadiusScale = shape._topRadiusScale +
                                                        (shape._botRadiusScale - shape._topRadiusScale) / bounds.Width *
                                                        (1 - bounds.X);
                            }
                        }
                        else
                        {
                            botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale =
                                      shape._botRadiusScale + (shape._topRadiusScale - shape._botRadiusScale) /
                                                              bounds.Width * (1 - bounds.X);
                        }
                    }
                }
            }
            else
            {
                // A point entirely outside the square draws as a sliver. Both of its radii copy
                // the previous series' stored value (1 for the first series), so the next series
                // continues from the same radius.
                botRadiusScales[seriesIndex][valueIndex] = shape._botRadiusScale =
                seriesIndex > 0 ? botRadiusScales[seriesIndex - 1][valueIndex] : 1;
                botRadiusScales[seriesIndex][valueIndex] = shape._topRadiusScale = shape._botRadiusScale;
            }

            return shape;
        }

        /// <summary>
        /// Non-positive finite values have no logarithm, so a logarithmic axis maps them to 0
        /// instead of calling the axis. NaN, infinities and every value on a linear axis go to
        /// axis.GetScaleValue.
        /// </summary>
        private double GetScaleValue(Axis axis, double value)
        {
            if (axis.IsLogarithmicScale &&
                !CoreRT.IsInfinityOrNaN(value) &&
                value <= 0)
            {
                return 0;
            }
            return axis.GetScaleValue(value);
        }

        private protected override void ImportNode(XmlReader reader, PackagePart packagePart, Spreadsheet.IO.OpenXml.ImportContext context, ChartObject chartObject)
        {
            // Handles the four children specific to 3D bars and passes every other element to the
            // base. Each axId element goes to ImportAxId with the category, value and series id
            // fields by reference.
            switch (reader.LocalName)
            {
                case "axId":
                    ImportAxId(reader, ref _catAxisId, ref _valAxisId, ref _axId3);
                    break;
                case "gapDepth":
                    _gapDepth = reader.GetValAttributeAsInt();
                    break;
                case "gapWidth":
                    _gapWidth = reader.GetValAttributeAsInt();
                    break;
                case "shape":
                    this.BarShape = reader.ReadBarShape();
                    break;
                
                default:
                    base.ImportNode(reader, packagePart, context, chartObject);
                    break;
            }
        }

        internal override void Export(XmlWriter writer, PackagePart packagePart, Spreadsheet.IO.OpenXml.ExportContext context, Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // The element name bar3DChart and the prefix are handed to ExportCore; the children
            // specific to this chart come from ExportNode.
            ExportCore(writer, packagePart, context, parent, ref rImageId, "bar3DChart", prefix);
        }

        private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, Spreadsheet.IO.OpenXml.ExportContext context, Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            // Base content is written first. Then come gapWidth and gapDepth, each only when it
            // differs from 150, then the shape, then the three axId values in category, value,
            // series order. That is the same field order ImportAxId receives on import.
            base.ExportNode(writer, packagePart, context, parent, ref rImageId, prefix);

            if (_gapWidth != DEFAULT_GAP_DEPTH_OR_WIDTH)
                OpenXmlHelper.WritePropertyWithVal(writer, "gapWidth", _gapWidth, prefix);
            if (_gapDepth != DEFAULT_GAP_DEPTH_OR_WIDTH)
                OpenXmlHelper.WritePropertyWithVal(writer, "gapDepth", _gapDepth, prefix);

            BarSeries.ExportShape(writer, BarShape);

            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _catAxisId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _valAxisId, prefix);
            OpenXmlHelper.WritePropertyWithVal(writer, "axId", _axId3, prefix);
        }

        /// <summary>
        /// Maps grouping, shape and direction to a chart type; chartObject and series are not read.
        /// Pyramid and cone each merge their to-point and to-max variants, and any other shape
        /// gives the plain 3D column or bar type. Groupings other than the three listed fall
        /// through to the final switch, which returns column types whatever the direction.
        /// </summary>
        internal override ChartType GetChartType(ChartObject chartObject, Series series)
        {
            switch (_grouping)
            {
                case BarGrouping.Stacked:
                    switch (BarShape)
                    {
                        case BarShape.PyramidToPoint:
                        case BarShape.PyramidToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.PyramidColStacked;
                            return ChartType.PyramidBarStacked;
                        case BarShape.Cylinder:
                            if (_barDir == BarDirection.Column)
                                return ChartType.CylinderColStacked;
                            return ChartType.CylinderBarStacked;
                        case BarShape.ConeToPoint:
                        case BarShape.ConeToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.ConeColStacked;
                            return ChartType.ConeBarStacked;
                        default:
                            if (_barDir == BarDirection.Column)
                                return ChartType.Column3DStacked;
                            return ChartType.Bar3DStacked;
                    }
                case BarGrouping.Stacked100:
                    switch (BarShape)
                    {
                        case BarShape.PyramidToPoint:
                        case BarShape.PyramidToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.PyramidColStacked100;
                            return ChartType.PyramidBarStacked100;
                        case BarShape.Cylinder:
                            if (_barDir == BarDirection.Column)
                                return ChartType.CylinderColStacked100;
                            return ChartType.CylinderBarStacked100;
                        case BarShape.ConeToPoint:
                        case BarShape.ConeToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.ConeColStacked100;
                            return ChartType.ConeBarStacked100;
                        default:
                            if (_barDir == BarDirection.Column)
                                return ChartType.Column3DStacked100;
                            return ChartType.Bar3DStacked100;
                    }
                case BarGrouping.Clustered:
                    switch (BarShape)
                    {
                        case BarShape.PyramidToPoint:
                        case BarShape.PyramidToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.PyramidColClustered;
                            return ChartType.PyramidBarClustered;
                        case BarShape.Cylinder:
                            if (_barDir == BarDirection.Column)
                                return ChartType.CylinderColClustered;
                            return ChartType.CylinderBarClustered;
                        case BarShape.ConeToPoint:
                        case BarShape.ConeToMax:
                            if (_barDir == BarDirection.Column)
                                return ChartType.ConeColClustered;
                            return ChartType.ConeBarClustered;
                        default:
                            if (_barDir == BarDirection.Column)
                                return ChartType.Column3DClustered;
                            return ChartType.Bar3DClustered;
                    }
            }
            switch (BarShape)
            {
                case BarShape.PyramidToPoint:
                case BarShape.PyramidToMax:
                    return ChartType.PyramidCol;
                case BarShape.Cylinder:
                    return ChartType.CylinderCol;
                case BarShape.ConeToPoint:
                case BarShape.ConeToMax:
                    return ChartType.ConeCol;
                default:
                    return ChartType.Column3D;
            }
        }

        /// <summary>
        /// A fresh chart with both gaps at 150 and an unset series-axis id.
        /// </summary>
        private protected override Chart<BarSeries> CreateInstance()
        {
            return new Bar3DChart();
        }

        /// <summary>
        /// The base copy is cast to Bar3DChart, so base.Clone must produce this type. The four
        /// fields declared here are then copied across.
        /// </summary>
        internal override Chart Clone(ChartObject chartObject, bool includeSeries)
        {
            var result = (Bar3DChart)base.Clone(chartObject, includeSeries);
            result._axId3 = _axId3;
            result._gapDepth = _gapDepth;
            result._gapWidth = _gapWidth;
            result._barShape = _barShape;

            return result;
        }

        #endregion
    }
}
