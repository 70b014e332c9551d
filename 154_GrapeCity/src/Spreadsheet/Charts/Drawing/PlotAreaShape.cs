/*
 * Collects a chart's plot-area content into layer shapes, lays out axes and axis titles around a
 * plot rectangle, and appends the non-empty layers as its own children. Add, AddAxisTitle,
 * AddGridlines and AddChartElementShape route each shape into a lazily created layer chosen by its
 * ChartElement. Layout runs a vertical-axis pass, lays out the data table, runs a horizontal-axis
 * pass, then converts the axis-related layers to plot-relative coordinates. ArrangeLayers reads
 * the layer fields after shapes are added, and its call order fixes the layers' child order.
 * LayoutTitle3D places a single 3D-chart title by projecting anchor points and box corners.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// PlotAreaを担当する図形。
    /// </summary>
	internal class PlotAreaShape : ChartElementShape
    {
        private PlotArea _plotArea;

        /// <summary>
        /// 本図形配下のAxisシェイプ。
        /// </summary>
        internal List<AxisShape> AxisShapes;

        /// <summary>
        /// 本図形配下のグリッド線シェイプ。
        /// </summary>
        internal List<AxisShape> GridlinesShapes;

        /// <summary>
        /// Layer holding tick-mark shapes. Like the other layer properties, it builds an empty
        /// ChartElementShape tagged ChartElement.None on first read and returns that same instance
        /// afterwards. ArrangeLayers and Layout read the backing fields instead, so a layer that
        /// was never requested stays null and is skipped there.
        /// </summary>
        internal ChartElementShape AxisTickMarksLayer
        {
            get
            {
                // The assignment inside the return caches the new layer in the field and yields it
                // in one step, so every later read takes the second return below.
                if(_axisTickMarksLayer == null)
                {
                    return _axisTickMarksLayer = new ChartElementShape(ChartElement.None);
                }
                return _axisTickMarksLayer;
            }
        }

        private ChartElementShape _axisTickMarksLayer;
        /// <summary>
        /// 軸タイトル。
        /// </summary>
        internal DynamicArray<AxisTitleShape> AxisTitleShapes;

        /// <summary>
        /// Layer for major and minor gridline shapes; ArrangeLayers appends it first among the
        /// layers.
        /// </summary>
        internal ChartElementShape GridlinesLayer
        {
            get
            {
                if(_GridlinesLayer == null)
                {
                    return _GridlinesLayer = new ChartElementShape(ChartElement.None);
                }
                return _GridlinesLayer;
            }
        }
        private ChartElementShape _GridlinesLayer;

        /// <summary>
        /// Layer for chart bodies added with paintBeforeAxis set; ArrangeLayers places it before
        /// AxisLayer, whereas FrontChartLayer comes after the axis and tick-mark layers.
        /// </summary>
        internal ChartElementShape BackChartLayer
        {
            get
            {
                if(_BackChartLayer == null)
                {
                    return _BackChartLayer = new ChartElementShape(ChartElement.None);
                }
                return _BackChartLayer;
            }
        }
        private ChartElementShape _BackChartLayer;

        /// <summary>
        /// Layer for category, series and value axis shapes; Layout gives it the plot rectangle as
        /// bounds and makes its children relative to it.
        /// </summary>
        internal ChartElementShape AxisLayer
        {
            get
            {
                if(_AxisLayer == null)
                {
                    return _AxisLayer = new ChartElementShape(ChartElement.None);
                }
                return _AxisLayer;
            }
        }
        private ChartElementShape _AxisLayer;

        /// <summary>
        /// AxisTitleレイヤー。
        /// </summary>
        internal ChartElementShape AxisTitleLayer
        {
            get
            {
                if(_axisTitleLayer == null)
                {
                    return _axisTitleLayer = new ChartElementShape(ChartElement.None);
                }
                return _axisTitleLayer;
            }
        }
        private ChartElementShape? _axisTitleLayer;

        /// <summary>
        /// AxisUnitShapeレイヤー。
        /// </summary>
        internal ChartElementShape AxisUnitShapeLayer
        {
            get
            {
                if(_axisUnitShapeLayer == null)
                {
                    return _axisUnitShapeLayer = new ChartElementShape(ChartElement.None);
                }
                return _axisUnitShapeLayer;
            }
        }
        private ChartElementShape? _axisUnitShapeLayer;

        /// <summary>
        /// Layer for chart bodies added without paintBeforeAxis, which is the default of
        /// AddChartElementShape.
        /// </summary>
        internal ChartElementShape FrontChartLayer
        {
            get
            {
                if(_FrontChartLayer == null)
                {
                    return _FrontChartLayer = new ChartElementShape(ChartElement.None);
                }
                return _FrontChartLayer;
            }
        }
        private ChartElementShape _FrontChartLayer;

        /// <summary>
        /// First child of BackChartLayer when that layer has any child, otherwise first child of
        /// FrontChartLayer, cast with as, so a first child that is not a 3D chart shape yields
        /// null. Reading goes through the lazy getters, which creates both layers if missing; they
        /// stay empty and ArrangeLayers leaves them out.
        /// </summary>
        internal Base3DChartShape Base3DChartShape
        {
            get
            {
                if(BackChartLayer.ChildCount > 0)
                {
                    return BackChartLayer.GetChildShape(0) as Base3DChartShape;
                }
                if(FrontChartLayer.ChildCount > 0)
                {
                    return FrontChartLayer.GetChildShape(0) as Base3DChartShape;
                }
                return null;
            }
        }

        /// <summary>
        /// Depth of the 3D chart shape, or 0 when Base3DChartShape is null, for example when
        /// neither chart layer holds a 3D chart shape.
        /// </summary>
        internal double Depth
        {
            get
            {
                var shape = Base3DChartShape;
                return shape == null ? 0 : shape._depth;
            }
        }

        /// <summary>
        /// DataLabelレイヤー。
        /// </summary>
        internal ChartElementShape DataLabelLayer
        {
            get
            {
                if(_DataLabelLayer == null)
                {
                    return _DataLabelLayer = new ChartElementShape(ChartElement.None);
                }
                return _DataLabelLayer;
            }
        }
        private ChartElementShape _DataLabelLayer;

        /// <summary>
        /// Error bars are kept as a plain list rather than a layer: AddChartElementShape appends
        /// them here, and ArrangeLayers does not append this list among its layers.
        /// </summary>
        internal List<ChartElementShape> ErrorBarLayer
        {
            get
            {
                if(_errorBarLayer == null)
                {
                    return _errorBarLayer = new List<ChartElementShape>();
                }
                return _errorBarLayer;
            }
        }
        private List<ChartElementShape> _errorBarLayer;

        /// <summary>
        /// Layer for trendline shapes, appended after the data table in ArrangeLayers.
        /// </summary>
        internal ChartElementShape TrendLineLayer
        {
            get
            {
                if(_TrendLineLayer == null)
                {
                    return _TrendLineLayer = new ChartElementShape(ChartElement.None);
                }
                return _TrendLineLayer;
            }
        }
        private ChartElementShape _TrendLineLayer;

        internal ChartElementShape TrendLineLabelLayer
        {
            get
            {
                if(_trendLineLabelLayer == null)
                {
                    return _trendLineLabelLayer = new ChartElementShape(ChartElement.None);
                }
                return _trendLineLabelLayer;
            }
        }
        private ChartElementShape? _trendLineLabelLayer;

        /// <summary>
        /// Layer receiving the label shapes that LayoutAxisShape pulls out of each axis shape of
        /// the orientation being laid out.
        /// </summary>
        internal ChartElementShape AxisLabelsLayer
        {
            get
            {
                if(_axisLabelsLayer == null)
                {
                    return _axisLabelsLayer = new ChartElementShape(ChartElement.None);
                }
                return _axisLabelsLayer;
            }
        }
        private ChartElementShape? _axisLabelsLayer;

        /// <summary>
        /// <see cref="PlotAreaShape"/>を初期化します。
        /// </summary>
        /// <param name="plotArea"><see cref="PlotArea"/></param>
        /// <param name="spPr"><see cref="ShapeProperties"/></param>
        public PlotAreaShape(PlotArea plotArea, ShapeProperties? spPr)
            : base(spPr, spPr == null ? AutoShapeType.Unspecified : AutoShapeType.Rectangle, ChartElement.PlotArea)
        {
            _plotArea = plotArea;
            // AxisTitleShapes is created here with capacity 0 and is not reassigned in this class,
            // so Layout can read its _size without a null check.
            AxisTitleShapes = new DynamicArray<AxisTitleShape>(0);
        }

        /// <summary>
        /// Routes a shape into the layer matching its ChartElement. A null shape is ignored, chart
        /// bodies go to BackChartLayer when paintBeforeAxis is true and to FrontChartLayer
        /// otherwise, error bars are appended to ErrorBarLayer, and elements without a case, for
        /// example ChartElement.PlotArea, are dropped without error. Each matched case reads a
        /// layer property, so the target layer is created on demand.
        /// </summary>
        internal void AddChartElementShape(ChartElementShape? shape, bool paintBeforeAxis = false)
        {
            if(shape == null) return;

            ChartElementShape? layer;

            switch(shape.ChartElement)
            {
                case ChartElement.Chart:
                    layer = paintBeforeAxis ? BackChartLayer : FrontChartLayer;
                    break;
                case ChartElement.GridlineMajor:
                case ChartElement.GridlineMinor:
                    layer = GridlinesLayer;
                    break;
                case ChartElement.CategoryAxis:
                case ChartElement.SeriesAxis:
                case ChartElement.ValueAxis:
                    layer = AxisLayer;
                    break;
                case ChartElement.UnitLabel:
                    layer = AxisUnitShapeLayer;
                    break;
                case ChartElement.AxisTitle:
                    layer = AxisTitleLayer;
                    break;
                case ChartElement.DataLabel:
                    layer = DataLabelLayer;
                    break;
                case ChartElement.Trendline:
                    layer = TrendLineLayer;
                    break;
                case ChartElement.TrendlineLabel:
                    layer = TrendLineLabelLayer;
                    break;
                case ChartElement.Label:
                    layer = AxisLabelsLayer;
                    break;
                case ChartElement.ErrorBar:
                    // Error bars return here without reaching layer.AddChild, since their
                    // container is a list and not a layer.
                    ErrorBarLayer.Add(shape);
                    return;
                case ChartElement.TickMarks:
                    layer = AxisTickMarksLayer;
                    break;
                // Unlisted elements also return early, so the AddChild call below only runs when a
                // case has assigned layer.
                default:
                    return;
            }

            layer.AddChild(shape);
        }

        /// <summary>
        /// Data table shape, if any; Layout lays it out between the two axis passes and
        /// ArrangeLayers appends it directly as a child rather than through a layer.
        /// </summary>
        internal DataTableShape? DataTableShape
        {
            get { return _dataTableShape; }
            set { _dataTableShape = value; }
        }
        private DataTableShape? _dataTableShape;

        internal WallShape? BackWall
        {
            get;
            set;
        }

        internal WallShape? SideWall
        {
            get;
            set;
        }

        internal WallShape? Floor
        {
            get;
            set;
        }

        /// <summary>
        /// Linear search of AxisShapes for the first shape whose Axis equals the given axis under
        /// ==; returns null when no axis has been added yet or nothing matches.
        /// </summary>
        internal AxisShape? GetAxisShape(Axis axis)
        {
            var list = this.AxisShapes;
            if(list != null)
            {
                for(int i = 0, n = list.Count; i < n; i++)
                {
                    var shape = list[i];
                    if(shape.Axis == axis)
                        return shape;
                }
            }
            return null;
        }

        /// <summary>
        /// Registers an axis shape: creates AxisShapes on first use, appends the shape, routes it
        /// to AxisLayer, and then routes the unit label that PickUpChartElementShape returns for
        /// ChartElement.UnitLabel to AxisUnitShapeLayer, which ArrangeLayers appends last, after
        /// the axis titles.
        /// </summary>
        internal void Add(AxisShape? axisShape)
        {
            if(AxisShapes == null) AxisShapes = new List<AxisShape>();
            AxisShapes.Add(axisShape);
            AddChartElementShape(axisShape);

            var unit = axisShape.PickUpChartElementShape(ChartElement.UnitLabel);
            if(unit != null)
                AddChartElementShape(unit);
        }

        /// <summary>
        /// Appends the title to AxisTitleShapes, which LayoutAxisShape hands to the 2D title
        /// layout, and routes it to AxisTitleLayer through its AxisTitle element.
        /// </summary>
        internal void AddAxisTitle(AxisTitleShape? titleShape, Axis axis)
        {
            AxisTitleShapes.Add(titleShape);
            AddChartElementShape(titleShape);
        }

        /// <summary>
        /// Gridline shapes are kept in GridlinesShapes, created on first call, and routed to
        /// GridlinesLayer by their GridlineMajor or GridlineMinor element.
        /// </summary>
        internal void AddGridlines(AxisShape? gridlineShape)
        {
            if(GridlinesShapes == null) GridlinesShapes = new List<AxisShape>();
            GridlinesShapes.Add(gridlineShape);
            AddChartElementShape(gridlineShape);
        }

        /// <summary>
        /// Axis shapes at any position other than Top and Bottom, computed by GetShapes on the
        /// first read of either this or HorizontalAxisShapes and cached; null when no axis of that
        /// orientation exists.
        /// </summary>
        internal AxisShape[]? VerticalAxisShapes
        {
            get
            {
                // The flag is set once GetShapes runs and is not cleared in this class, so axes
                // added afterwards do not appear in these cached arrays.
                if(!_verHozShapesUpdated) GetShapes();
                return _verticalShapes;
            }
        }

        internal AxisShape[]? HorizontalAxisShapes
        {
            get
            {
                if(!_verHozShapesUpdated) GetShapes();
                return _horizontalShapes;
            }
        }

        private bool _verHozShapesUpdated;
        private AxisShape[]? _verticalShapes;
        private AxisShape[]? _horizontalShapes;

        /// <summary>
        /// Splits AxisShapes by Position: Top and Bottom go to the horizontal array, every other
        /// position to the vertical one. The loop walks the list from the end, so each array holds
        /// axes in reverse insertion order; for example, adding Left, Bottom, Right gives vertical
        /// [Right, Left] and horizontal [Bottom].
        /// </summary>
        private void GetShapes()
        {
            var list = this.AxisShapes;
            if(list != null)
            {
                var verticalShapes = new List<AxisShape>();
                var horizontalShapes = new List<AxisShape>();
                int n = list.Count;
                for(int i = n - 1; i >= 0; i--)
                {
                    var shape = list[i];
                    var position = shape.Position;
                    if(position == Position.Bottom || position == Position.Top)
                    {
                        horizontalShapes.Add(shape);
                    }
                    else
                    {
                        verticalShapes.Add(shape);
                    }
                }
                // An empty group becomes null rather than an empty array, so readers of the two
                // properties test for null.
                _verticalShapes = verticalShapes.Count == 0 ? null : verticalShapes.ToArray();
                _horizontalShapes = horizontalShapes.Count == 0 ? null : horizontalShapes.ToArray();
            }
            // Set even when AxisShapes is null, which leaves both arrays null and stops later
            // reads from running GetShapes again.
            _verHozShapesUpdated = true;
        }

        /// <summary>
        /// Lays out the plot area inside plotAreaRect, given in the parent's coordinates. Both axis
        /// passes are skipped when there are no axis shapes and no titles.
        /// </summary>
        internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect)
        {
            BoundsCore = plotAreaRect;

            // Storing the rectangle on the context lets axis and title layout steps read the plot
            // rectangle from there.
            context.PlotAreaRect = plotAreaRect;

            var scale = Utils.ZoomScaleIncludeDpi(drawingContext);
            var axisShapes = AxisShapes;
            var axisTitleShapes = AxisTitleShapes;

            // First pass: Left and Right axes and their titles.
            if(axisShapes != null || axisTitleShapes._size > 0)
              LayoutAxisShape(axisShapes, axisTitleShapes, context, drawingContext, plotAreaRect, isVertical: true);

            // The data table is laid out in its current bounds between the passes; the horizontal
            // pass reads DataTableShape.BoundsCore.Bottom to push bottom titles below the table,
            // so this order matters.
            var dataTableShape = DataTableShape;
            if(dataTableShape != null)
                dataTableShape.Layout(context, drawingContext, dataTableShape.BoundsCore);

            // Second pass: Top and Bottom axes and their titles.
            if(axisShapes != null || axisTitleShapes._size > 0)
              LayoutAxisShape(axisShapes, axisTitleShapes, context, drawingContext, plotAreaRect, isVertical: false);

            // Only the axis, unit, title and label layers are converted, and through their backing
            // fields, so layers never created are skipped; each gets plotAreaRect as bounds and
            // its children are made relative to it.
            ToRelativeLayer(_AxisLayer, plotAreaRect);
            ToRelativeLayer(_axisUnitShapeLayer, plotAreaRect);
            ToRelativeLayer(_axisTitleLayer, plotAreaRect);
            ToRelativeLayer(_axisLabelsLayer, plotAreaRect);
            _dataTableShape?.ToRelative(plotAreaRect);

            // Last, the plot area itself is made relative to a rectangle at the origin with the
            // parent's size, so _parent must already be set when Layout runs.
            var size = _parent.BoundsCore.Size;
            ToRelative(new Rectangle(new Point(), size));
        }

        /// <summary>
        /// Lays out one orientation of axes: isVertical keeps Left and Right axes, otherwise Top
        /// and Bottom. The first loop lays out each axis in its current bounds and records those
        /// bounds and any extra-shape size per side and per primary or secondary slot; these feed
        /// LayoutTitle2D when the chart has no View3D. The second loop moves each axis's labels
        /// into AxisLabelsLayer and lays out its tick marks.
        /// </summary>
        private void LayoutAxisShape(List<AxisShape> axisShapes, DynamicArray<AxisTitleShape> titleShapes, ChartPaintingContext context, IDrawingContext drawingContext, Rectangle plotAreaRect, bool isVertical)
        {
            var scale = Utils.ZoomScaleIncludeDpi(drawingContext);
            // Extra-shape sizes measured across the axis's side: width for Left and Right, height
            // for Top and Bottom; they stay 0 when no axis in that slot has an extra shape.
            double maxEffectSizeOfPrimaryAxisLeftOrTop = 0;
            double maxEffectSizeOfPrimaryAxisRightOrBottom = 0;
            double maxEffectSizeOfSecondaryAxisLeftOrTop = 0;
            double maxEffectSizeOfSecondaryAxisRightOrBottom = 0;
            // Rectangle.Invalid marks a slot with no axis, which lets CalculateTitleStartLocation
            // return NaN for a side without axes.
            var primaryAxisLeftOrTopBound = Rectangle.Invalid;
            var primaryAxisRightOrBottomBound = Rectangle.Invalid;
            var secondaryAxisLeftOrTopBound = Rectangle.Invalid;
            var secondaryAxisRightOrBottomBound = Rectangle.Invalid;

            if(axisShapes != null)
            {
                var chartObject = context.ChartObject;
                int n = axisShapes.Count;
                // Walks the list backwards, the same order GetShapes and LayoutTitle2D use.
                for(int i = n - 1; i >= 0; i--)
                {
                    var axisShape = axisShapes[i];
                    var position = axisShape.Position;
                    if(isVertical)
                    {
                        switch(position)
                        {
                            case Position.Bottom:
                            case Position.Top:
                                continue;
                        }
                    }
                    else
                    {
                        switch(position)
                        {
                            case Position.Right:
                            case Position.Left:
                                continue;
                        }
                    }

                    // Primary or secondary comes from the chart's plot-area model, not from
                    // position, so two axes can share a side with one in each slot.
                    bool isSecondaryAxis = !chartObject.PlotArea.IsPrimaryAxis(axisShape.Axis);

                    var bound = axisShape.BoundsCore;
                    axisShape.Layout(context, drawingContext, bound);

                    // Left and Top bounds go to the left-or-top slot, every other position to the
                    // right-or-bottom slot; a later axis in the walk for the same slot replaces
                    // the earlier value.
                    switch(position)
                    {
                        case Position.Left:
                        case Position.Top:
                            var isPrimaryAxisLoTBound = !isSecondaryAxis;
                            if(isPrimaryAxisLoTBound)
                                primaryAxisLeftOrTopBound = bound;
                            else
                                secondaryAxisLeftOrTopBound = bound;
                            break;
                        default:
                            var isPrimaryAxisRoBBound = !isSecondaryAxis;
                            if(isPrimaryAxisRoBBound)
                                primaryAxisRightOrBottomBound = bound;
                            else
                                secondaryAxisRightOrBottomBound = bound;
                            break;
                    }

                    // For an axis with an extra shape, the owning chart computes the bounds
                    // available for it, LayoutExtra lays it out and may adjust those bounds, and
                    // the returned size is stored for the side that context.GetAxisPosition
                    // reports.
                    if(axisShape.HasExtraShape)
                    {
                        var chart = context.ChartObject.PlotArea.GetChartFromAxis(axisShape.Axis);
                        var extraShapeBounds = chart.DetectAxisBoundForUnitShape(context, drawingContext, axisShape);
                        var extraShapeSize = axisShape.LayoutExtra(context, plotAreaRect, ref extraShapeBounds);

                        // Each case overwrites its slot, so with several axes in one slot the
                        // value kept comes from the last axis walked, which is the earliest one in
                        // AxisShapes.
                        switch(context.GetAxisPosition(axisShape.Axis))
                        {
                            case Position.Left:
                                if(isSecondaryAxis)
                                {
                                    maxEffectSizeOfSecondaryAxisLeftOrTop = extraShapeSize.Width;
                                }
                                else
                                {
                                    maxEffectSizeOfPrimaryAxisLeftOrTop = extraShapeSize.Width;
                                }
                                break;
                            case Position.Right:
                                if(isSecondaryAxis)
                                {
                                    maxEffectSizeOfSecondaryAxisRightOrBottom = extraShapeSize.Width;
                                }
                                else
                                {
                                    maxEffectSizeOfPrimaryAxisRightOrBottom = extraShapeSize.Width;
                                }
                                break;
                            case Position.Top:
                                if(isSecondaryAxis)
                                {
                                    maxEffectSizeOfSecondaryAxisLeftOrTop = extraShapeSize.Height;
                                }
                                else
                                {
                                    maxEffectSizeOfPrimaryAxisLeftOrTop = extraShapeSize.Height;
                                }
                                break;
                            case Position.Bottom:
                                if(isSecondaryAxis)
                                {
                                    maxEffectSizeOfSecondaryAxisRightOrBottom = extraShapeSize.Height;
                                }
                                else
                                {
                                    maxEffectSizeOfPrimaryAxisRightOrBottom = extraShapeSize.Height;
                                }
                                break;
                        }
                    }
                }
            }

            // A chart with a View3D object is treated as 3D: its titles are not placed in this
            // method, and tick-mark layout receives that flag.
            var shape = context.ChartObject.View3D;
            var is3D = shape != null;
            
            // Axisタイトル
            int count = titleShapes._size;
            var shapes = titleShapes._innerArray;
            // 2D titles are positioned from the axis bounds and extra-shape sizes gathered in the
            // loop above.
            if(count > 0 && !is3D)
            {
                LayoutTitle2D(context, scale, plotAreaRect, isVertical, axisShapes, shapes, count, primaryAxisLeftOrTopBound, primaryAxisRightOrBottomBound, maxEffectSizeOfPrimaryAxisLeftOrTop, maxEffectSizeOfPrimaryAxisRightOrBottom, secondaryAxisLeftOrTopBound, secondaryAxisRightOrBottomBound, maxEffectSizeOfSecondaryAxisLeftOrTop, maxEffectSizeOfSecondaryAxisRightOrBottom);
            }

            // Second walk over the same orientation's axes, after the titles have been placed.
            if(axisShapes != null)
            {
                int n = axisShapes.Count;
                for(int i = n - 1; i >= 0; i--)
                {
                    var axisShape = axisShapes[i];
                    var position = axisShape.Position;
                    if(isVertical)
                    {
                        switch(position)
                        {
                            case Position.Bottom:
                            case Position.Top:
                                continue;
                        }
                    }
                    else
                    {
                        switch(position)
                        {
                            case Position.Right:
                            case Position.Left:
                                continue;
                        }
                    }

                    // Each label shape gets the axis shape's bounds and is routed to
                    // AxisLabelsLayer, so the labels end up in that layer.
                    var labelShapes = axisShape.PickUpChartElementShapes(ChartElement.Label);
                    if(labelShapes != null)
                    {
                        foreach(var item in labelShapes)
                        {
                            item.BoundsCore = axisShape.BoundsCore;
                            AddChartElementShape(item);
                        }
                    }

                    // Runs for every axis of this orientation, including axes that returned no
                    // label shapes.
                    axisShape.LayoutTickMarks(this, is3D);
                }
            }
        }

        /// <summary>
        /// 3Dグラフの軸タイトル設定
        /// </summary>
        internal void LayoutTitle3D(ChartPaintingContext context, double scale, Rectangle plotAreaRect, AxisShape? axisShape, LabelShape? axisLabelShape, AxisTitleShape titleShape, bool isRightAngleAxes)
        {
            var chartObject = context.ChartObject;
            var chart3DShape = Base3DChartShape;
            var chartSize = context.ChartSize;

            var titleArea = Rectangle.Empty;
            var axis = titleShape.Axis;
            // The title's side comes from the axis for this context and drives the data-table,
            // overlay and final placement steps below, while axis.Position decides how the anchor
            // points are shifted.
            var pos = axis.GetAxisTitlePosition(context);
            // NaN means no data-table limit; a value is set only for right-angle axes with a Left
            // or Right title when a data table shape exists.
            double dataTableXMargin = Double.NaN;
            var is90LeftOrRightPosition = pos == Position.Left || pos == Position.Right;
            if(isRightAngleAxes && is90LeftOrRightPosition)
            {
                var dt = context.ChartShape.PlotAreaShape.DataTableShape;
                if(dt != null)
                {
                    dataTableXMargin = dt.BoundsCore.X;
                }
            }

            var view3d = chartObject.View3D;
            var depthValue = chartObject.GetDepthValue(context, plotAreaRect);
            // Two 3D anchor points along the axis; they are shifted by wall, floor and chart
            // thickness below, projected to 2D, and the rectangle spanning them is the starting
            // title area.
            var anchorPoints = axis.GetAxes3DAnchorPoints(context, plotAreaRect);

            Base3DChartShape.GetThickness(chartObject, plotAreaRect, out int chartThickness, out int backWallThickness, out int floorThickness);
            // When the first chart does not use horizontal data points, back-wall and floor
            // thickness are swapped before any use below.
            bool nonHorizontalPlot = !chartObject.PlotArea.GetChart(0).IsHorizontalDataPoint;
            if(nonHorizontalPlot)
                GrapeCity.CalcEngine.Utils.Swap(ref backWallThickness, ref floorThickness);

            // Whether the front and right side walls are painted decides on which side of the box
            // each thickness is added.
            var shouldPaintFrontWall = Chart3DHelper.ShouldPaintFrontWall(view3d);
            var shouldPaintRightSideWall = Chart3DHelper.ShouldPaintRightSideWall(view3d, true);
            switch(axis.Position)
            {
                case Position.Top:
                case Position.Bottom:
                    // A Bottom axis drops by the floor thickness in Y; for example, anchors at Y
                    // 200 with floor thickness 4 move to 204.
                    if(floorThickness > 0 && axis.Position == Position.Bottom)
                    {
                        anchorPoints[0].Y += floorThickness;
                        anchorPoints[1].Y += floorThickness;
                    }

                    // A Top series axis moves left by the back-wall thickness; any other Top axis
                    // moves back in Z by the chart thickness.
                    if(axis.Position == Position.Top)
                    {
                        if(axis is SeriesAxis)
                        {
                            anchorPoints[0].X -= backWallThickness;
                            anchorPoints[1].X -= backWallThickness;
                        }
                        else
                        {
                            anchorPoints[0].Z += chartThickness;
                            anchorPoints[1].Z += chartThickness;
                        }
                    }
                    break;
                default:
                    // Side axes: an axis on the back plane (Z equal to depth) moves further back
                    // by chartThickness when the right side wall is painted or axes are
                    // right-angled; an axis at Z 0 moves to -chartThickness when the front wall is
                    // painted; otherwise an axis at X 0 with right-angle axes and a painted right
                    // wall goes to depth plus thickness. Both anchors get the same Z.
                    double z = anchorPoints[0].Z;
                    if(z == depthValue && (shouldPaintRightSideWall || view3d._rAngAx))
                    {
                        z += chartThickness;
                    }
                    else if(shouldPaintFrontWall && z == 0)
                    {
                        z = -chartThickness;
                    }
                    else if((view3d._rAngAx && shouldPaintRightSideWall) && anchorPoints[0].X == 0)
                    {
                        z = depthValue + chartThickness;
                    }
                    anchorPoints[0].Z = z;
                    anchorPoints[1].Z = z;
                    // With a back wall, the side is taken from X: X 0 is Left, any other value
                    // Right. The anchors move right by the thickness on the right side when the
                    // right wall is painted, left by it on the left side when it is not, and stay
                    // put otherwise.
                    if(backWallThickness > 0)
                    {
                        var pt0 = new Point(anchorPoints[0].X, anchorPoints[0].Y);
                        var pt1 = new Point(anchorPoints[1].X, anchorPoints[1].Y);
                        var hPos = (pt0.X == 0 ? Position.Left : Position.Right);
                        double backWallThicknessOffsetValue = 0.0;
                        
                        if (shouldPaintRightSideWall && hPos == Position.Right)
                            backWallThicknessOffsetValue = backWallThickness;
                        else if (!shouldPaintRightSideWall && hPos == Position.Left)
                            backWallThicknessOffsetValue = -backWallThickness;

                        pt0.X += backWallThicknessOffsetValue;
                        pt1.X += backWallThicknessOffsetValue;
                        anchorPoints[0].X = pt0.X;
                        anchorPoints[0].Y = pt0.Y;
                        anchorPoints[1].X = pt1.X;
                        anchorPoints[1].Y = pt1.Y;
                        // A right-side axis with a painted front wall is also pulled to the front
                        // plane.
                        if(hPos == Position.Right && shouldPaintFrontWall)
                        {
                            anchorPoints[0].Z = -chartThickness;
                            anchorPoints[1].Z = -chartThickness;
                        }
                    }
                    break;
            }

            // 描画エリアの算出
            var testEncode = context.ThreeDGeometryShape;
            // Projects the two anchors with the context's 3D geometry and view, using the same
            // depth as the box corners below.
            var testPoints = Chart3DHelper.ConvertFrom3DTo2D(testEncode, view3d, plotAreaRect, depthValue, anchorPoints, false, true);

            var p0 = testPoints[0];
            var p1 = testPoints[1];
            var titleAreaTmp = Rectangle.Empty;

            titleAreaTmp.X = Math.Min(p0.X, p1.X);
            titleAreaTmp.Y = Math.Min(p0.Y, p1.Y);
            // The floor of 0.00001 keeps the rectangle non-degenerate when both points project to
            // the same X or Y, as for an axis projected straight up the screen.
            titleAreaTmp.Width = Math.Max(Math.Abs(p0.X - p1.X), 0.00001);
            titleAreaTmp.Height = Math.Max(Math.Abs(p0.Y - p1.Y), 0.00001);
            titleArea = titleAreaTmp;
            // calcArea keeps the projected axis span before labels, walls and overlay widen
            // titleArea, and is passed to AxisShape.Layout as the reference area.
            var calcArea = titleAreaTmp;

            // Titles of non-series axes at the Bottom extend down to the data table bottom, plus 6
            // scaled units when the plot area has a table margin, so they land below the table.
            if(!(axis is SeriesAxis) && pos == Position.Bottom)
            {
                var shape = DataTableShape;
                if(shape != null)
                {
                    titleArea.Bottom = shape.BoundsCore.Bottom;
                    if(context.ChartObject.PlotArea.HasTableMargin(context))
                    {
                        titleArea.Bottom += 6 * scale;
                    }
                }
            }

            var labelShape = axisShape;
            if(labelShape != null)
            {
                var labelPos = labelShape.GetAxesLabelAnchorPosition(chartObject);

                if(axisLabelShape != null)
                {
                    double offsetX = 0;
                    double offsetY = 0;

                    // Labels are nudged 2 scaled units away from the axis on the anchor side
                    // before their rotated bounds are unioned into titleArea, so the title clears
                    // every label.
                    switch(labelPos)
                    {
                        case Position.Left:
                            offsetX = -2 * scale;
                            break;
                        case Position.Right:
                            offsetX = +2 * scale;
                            break;
                        case Position.Top:
                            offsetY = -2 * scale;
                            break;
                        default:
                            offsetY = +2 * scale;
                            break;
                    }

                    int count = axisLabelShape.ChildCount;
                    var shapes = axisLabelShape._childShapes._innerArray;
                    for(int i = 0; i < count; i++)
                    {
                        // Entries equal to LabelShape.Empty are skipped, so they do not stretch
                        // the title area.
                        if(shapes[i] == LabelShape.Empty) continue;

                        var drawingBounds = shapes[i].RotatedBoundsImpl;
                        drawingBounds.Offset(offsetX, offsetY);
                        titleArea.Union(drawingBounds);
                    }
                }

                // A value axis with a unit label widens the area on the axis side by the unit
                // shape's size plus 7 scaled units; for example, a unit 30 wide on a Left axis at
                // scale 1 moves Left by 37.
                if(labelShape is ValueAxis3DShape valueAxis3DShape && valueAxis3DShape.LabelUnitShape != null)
                {
                    var unitShapeSize = valueAxis3DShape.LabelUnitShape.RotatedBoundsImpl.Size;

                    switch(labelShape.Position)
                    {
                        case Position.Left:
                            titleArea.Left -= unitShapeSize.Width + 7 * scale;
                            break;
                        case Position.Right:
                            titleArea.Right += unitShapeSize.Width + 7 * scale;
                            break;
                        case Position.Top:
                            titleArea.Top -= unitShapeSize.Height + 7 * scale;
                            break;
                        default:
                            titleArea.Bottom += unitShapeSize.Height + 7 * scale;
                            break;
                    }
                }
            }

            // The eight corners of the plot box, with the bottom extended by floor thickness:
            // indices 0 to 3 lie on the front plane at Z 0 and 4 to 7 on the back plane at Z
            // depthValue.
            var points = new[] {
                new Point3D(0, 0, 0),
                new Point3D(0, plotAreaRect.Height + floorThickness, 0),
                new Point3D(plotAreaRect.Width, 0, 0),
                new Point3D(plotAreaRect.Width, plotAreaRect.Height + floorThickness, 0),
                new Point3D(0, 0, depthValue),
                new Point3D(0, plotAreaRect.Height + floorThickness, depthValue),
                new Point3D(plotAreaRect.Width, 0, depthValue),
                new Point3D(plotAreaRect.Width, plotAreaRect.Height + floorThickness, depthValue),
            };

            // Back-wall thickness extends the box on the right (corners 2, 3, 6, 7) when the right
            // side wall is painted, otherwise on the left (corners 0, 1, 4, 5).
            if(shouldPaintRightSideWall)
            {
                points[2].X += backWallThickness;
                points[3].X += backWallThickness;
                points[6].X += backWallThickness;
                points[7].X += backWallThickness;
            }
            else
            {
                points[0].X += -backWallThickness;
                points[1].X += -backWallThickness;
                points[4].X += -backWallThickness;
                points[5].X += -backWallThickness;
            }

            // Chart thickness extends the front corners toward the viewer when the front wall is
            // painted, otherwise the back corners away from it.
            if(shouldPaintFrontWall)
            {
                points[0].Z += -chartThickness;
                points[1].Z += -chartThickness;
                points[2].Z += -chartThickness;
                points[3].Z += -chartThickness;
            }
            else
            {
                points[4].Z += chartThickness;
                points[5].Z += chartThickness;
                points[6].Z += chartThickness;
                points[7].Z += chartThickness;
            }

            var rotatedPoints = Chart3DHelper.ConvertFrom3DTo2D(testEncode, view3d, plotAreaRect, depthValue, points, false, true);

            // titleArea grows to enclose all eight projected corners, so the title is placed
            // outside the whole box including its walls.
            for(int i = 0; i < 8; i++)
            {
                titleArea.Left = Math.Min(titleArea.Left, rotatedPoints[i].X);
                titleArea.Right = Math.Max(titleArea.Right, rotatedPoints[i].X);
                titleArea.Top = Math.Min(titleArea.Top, rotatedPoints[i].Y);
                titleArea.Bottom = Math.Max(titleArea.Bottom, rotatedPoints[i].Y);
            }

            // Overlay titles shrink the area by their own size on their side, so the later layout
            // places them inside the box edge; for example, a Left title 20 wide moves Left
            // rightward by 20.
            if (titleShape.Title.Overlay)
            {
                switch (pos)
                {
                    case Position.Left:
                        titleArea.Left += titleShape.RotatedBoundsImpl.Width;
                        break;
                    case Position.Right:
                        titleArea.Right -= titleShape.RotatedBoundsImpl.Width;
                        break;
                    case Position.Top:
                        titleArea.Top += titleShape.RotatedBoundsImpl.Height;
                        break;
                    default:
                        titleArea.Bottom -= titleShape.RotatedBoundsImpl.Height;
                        break;
                }
            }

            // The data-table X limit applies only without a table margin: Left becomes at most the
            // table's X plus the title width.
            bool hasDataTable = chartObject.PlotArea.HasTableMargin(context);
            if(!double.IsNaN(dataTableXMargin) && !hasDataTable)
            {
                titleArea.Left = Math.Min(titleArea.Left, dataTableXMargin + titleShape.RotatedBoundsImpl.Width);
            }

            // AxisShapeのLayoutを適用して描画エリアを平行移動
            AxisShape.Layout(titleShape, pos, calcArea, ref titleArea, null, VerticalAlignment.Center, HorizontalAlignment.Center, context);
            // Rotated titles keep two boxes: the manual layout below works on the rotated bounds,
            // and the same shift is then applied to the unrotated BoundsCore.
            var rotation = titleShape.Rotation;
            Rectangle newBoundsCore, titleAreaRotatedBounds;
            if(rotation != 0.0)
            {
                newBoundsCore = titleShape.BoundsCore;
                titleAreaRotatedBounds = titleShape.RotatedBoundsImpl;
            }
            else
                titleAreaRotatedBounds = newBoundsCore = titleShape.BoundsCore;
            // A manual title layout overrides the position from AxisShape.Layout; coordinates come
            // from the layout evaluated over the whole chart size, a NaN coordinate keeps the
            // computed value, and without a layout BoundsCore stays as AxisShape.Layout set it.
            var layout = titleShape.Title.Layout;
            if(layout != null)
            {
                var bounds = titleAreaRotatedBounds;
                var size = context.ChartSize;
                var result = layout.Calculate(new Rectangle(new Point(), size));

                // The box is pushed back inside the chart when it crosses the right edge; for
                // example, X 350, width 80 and chart width 400 give Right 430 and an offset of
                // -30, so X ends at 320.
                if(!double.IsNaN(result.X))
                {
                    bounds.X = result.X;
                    if(bounds.Right > size.Width)
                    {
                        bounds.Offset(size.Width - bounds.Right, 0);
                    }
                }

                if(!double.IsNaN(result.Y))
                {
                    bounds.Y = result.Y;
                    if(bounds.Bottom > size.Height)
                    {
                        bounds.Offset(0, size.Height - bounds.Bottom);
                    }
                }

                if(rotation != 0.0)
                {
                    newBoundsCore.Offset(bounds.X - titleAreaRotatedBounds.X, bounds.Y - titleAreaRotatedBounds.Y);
                    bounds = newBoundsCore;
                }
                titleShape.BoundsCore = bounds;
            }
        }

        /// <summary>
        /// タイトルが表示される開始ポイントを算出します。
        /// </summary>
        /// <param name="scale">ズーム倍率。</param>
        /// <param name="primaryAxisBounds">プライマリ軸シェイプの実際のドローイングサイズ。</param>
        /// <param name="secondaryAxisBounds">セカンダリ軸シェイプの実際のドローイングサイズ。</param>
        /// <param name="isVertical">垂直位置である場合は、<c>true</c> を指定します。</param>
        /// <param name="isRightOrBottom">右方向または下方向である場合は、<c>true</c> を指定します。</param>
        /// <returns>開始位置。軸が存在しない場合は <see cref="double.NaN"/>。</returns>
        private double CalculateTitleStartLocation(double scale, Rectangle primaryAxisBounds, Rectangle secondaryAxisBounds, bool isVertical, bool isRightOrBottom)
        {
            // Picks the bounds to measure from: NaN when neither slot has bounds, the one valid
            // rectangle when only one does, or their union when both do.
            Rectangle bounds;
            if(primaryAxisBounds.IsInvalid)
                if(secondaryAxisBounds.IsInvalid)
                    return Double.NaN;
                else
                    bounds = secondaryAxisBounds;
            else if(secondaryAxisBounds.IsInvalid)
            {
                bounds = primaryAxisBounds;
            }
            else
            {
                // Both axes share the side, so the title starts beyond whichever of them reaches
                // farther out.
                primaryAxisBounds.Union(secondaryAxisBounds);
                bounds = primaryAxisBounds;
            }

            // The start lies 2 scaled units outside the outer edge; for example, a left axis
            // spanning X 40 to 80 at scale 1 gives 38, and a right one spanning 300 to 340 gives
            // 342.
            if(isVertical)
            {
                if(isRightOrBottom) 
                    return bounds.Right + 2 * scale;
                else 
                    return bounds.Left - 2 * scale;
            }
            else
            {
                if(isRightOrBottom) 
                    return bounds.Bottom + 2 * scale;
                else 
                    return bounds.Top - 2 * scale;
            }
        }

        /// <summary>
        /// タイトルが表示される位置を算出します。
        /// </summary>
        /// <param name="scale">ズーム倍率。</param>
        /// <param name="from">算出の起点となる位置。算出後の位置で更新されます。</param>
        /// <param name="isSecondaryAxis">タイトルが作成される軸がセカンダリであるの場合は、<c>true</c> を指定します。</param>
        /// <param name="isSecondAxisInSamePosition">ふたつ目の軸が同一位置に存在するの場合は、<c>true</c> を指定します。</param>
        /// <param name="primaryAxisUnitSize">プライマリ軸に指定された目盛ラベルのサイズ。</param>
        /// <param name="secondaryAxisUnitSize">セカンダリ軸に指定された目盛ラベルのサイズ。</param>
        /// <param name="titleSize">タイトルテキストのサイズ。</param>
        /// <param name="min">エリアの先頭位置。</param>
        /// <param name="max">エリアの終端位置。</param>
        /// <param name="isRightOrBottom">右方向または下方向である場合は、<c>true</c> を指定します。</param>
        /// <returns>タイトルの位置。</returns>
        private double CalculateTitleLocation(double scale, ref double from, bool isSecondaryAxis, bool isSecondAxisInSamePosition, double primaryAxisUnitSize, double secondaryAxisUnitSize, double titleSize, double min, double max, bool isRightOrBottom)
        {
            // When another title was placed on this side just before, from first shifts by 7
            // scaled units toward smaller coordinates.
            if(isSecondAxisInSamePosition) from -= 7 * scale;

            // The unit-label size of the axis's slot moves from outward by that size plus 7 scaled
            // units: toward larger values on the right or bottom, toward smaller on the left or
            // top; a size of 0 leaves it unchanged.
            if(isSecondaryAxis)
            {
                if(secondaryAxisUnitSize > 0) from -= (secondaryAxisUnitSize + 7 * scale) * (isRightOrBottom ? -1 : 1);
            }
            else
            {
                if(primaryAxisUnitSize > 0) from -= (primaryAxisUnitSize + 7 * scale) * (isRightOrBottom ? -1 : 1);
            }

            double position;
            // Right or bottom titles start at from and from moves past them; left or top titles
            // end at from and from moves to their start, so a following title on the same side
            // lands further out. Example: right side, from 300, unit 20, scale 1 gives from 327;
            // with max 400 and title 16 the position is min(384, 327) = 327 and from becomes 343.
            // Left side, from 38, unit 20: from 11, position max(0, 11 - 16) = 0.
            if(isRightOrBottom)
            {
                position = Math.Max(min, Math.Min(max - titleSize, from));
                from = position + titleSize;
            }
            else
            {
                position = Math.Max(min, Math.Min(max + 0, from) - titleSize);
                from = position;
            }
            return position;
        }

        /// <summary>
        /// 2Dグラフの軸タイトル設定
        /// </summary>
        private void LayoutTitle2D(
           ChartPaintingContext context,
           double scale,
           Rectangle plotAreaRect,
           bool isVertical,
           List<AxisShape>? axisShapes,
           AxisTitleShape[] array,
           int titleCount,
           Rectangle primaryAxisLeftOrTopBound, Rectangle primaryAxisRightOrBottomBound,
           double primaryAxisLeftOrTopSize, double primaryAxisRightOrBottomSize,
           Rectangle secondaryAxisLeftOrTopBound, Rectangle secondaryAxisRightOrBottomBound,
           double secondaryAxisLeftOrTopSize, double secondaryAxisRightOrBottomSize)
        {
            var chartObject = context.ChartObject;
            var chartSize = context.ChartSize;

            // First pass over the titles of this orientation, counting them and tracking whether
            // consecutive ones share a side; isSamePositionJustBefore ends true only when the last
            // compared pair both sit on the Left.
            bool isSamePositionJustBefore = false;
            bool isSamePosition = false;
            var previousPosition = Position.None;
            int visibleCount = 0;

            for(int i = titleCount - 1; i >= 0; i--)
            {
                var titleShape = array[i];
                var axis = titleShape.Axis;
                var position = axis.GetAxisTitlePosition(context);
                if(isVertical)
                {
                    switch(position)
                    {
                        case Position.Bottom:
                        case Position.Top:
                            continue;
                    }
                }
                else
                {
                    switch(position)
                    {
                        case Position.Right:
                        case Position.Left:
                            continue;
                    }
                }
                visibleCount++;
                if(previousPosition != Position.None)
                {
                    isSamePosition = previousPosition == position;
                    isSamePositionJustBefore = isSamePosition && position == Position.Left;
                }
                previousPosition = position;
            }

            var plotArea = plotAreaRect;
            // Start lines sit just outside the axes on each side, or NaN when a side has no axis.
            var leftOrTopStart = CalculateTitleStartLocation(scale, primaryAxisLeftOrTopBound, secondaryAxisLeftOrTopBound, isVertical, false);
            var rightOrBottomStart = CalculateTitleStartLocation(scale, primaryAxisRightOrBottomBound, secondaryAxisRightOrBottomBound, isVertical, true);

            // plotArea is widened, never narrowed, to those start lines and then serves as a
            // moving edge that each placed title pushes outward.
            if(isVertical)
            {
                if( !double.IsNaN(leftOrTopStart))
                    plotArea.Left = Math.Min(plotArea.Left, leftOrTopStart);

                if(!double.IsNaN(rightOrBottomStart))
                    plotArea.Right = Math.Max(plotArea.Right, rightOrBottomStart);
            }
            else
            {
                if(!double.IsNaN(leftOrTopStart))
                    plotArea.Top = Math.Min(plotArea.Top, leftOrTopStart);

                if(!double.IsNaN(rightOrBottomStart))
                    plotArea.Bottom = Math.Max(plotArea.Bottom, rightOrBottomStart);

                // For horizontal titles with a data table, the bottom edge is set to the table
                // bottom, plus 6 scaled units with a table margin, replacing the axis-based value
                // so bottom titles go below the table.
                var shape = DataTableShape;
                if(shape != null)
                {
                    plotArea.Bottom = shape.BoundsCore.Bottom;
                    if(context.ChartObject.PlotArea.HasTableMargin(context))
                    {
                        plotArea.Bottom += 6 * scale;
                    }
                }
            }

            // Second pass places each title, walking backwards as in the first pass;
            // previousPosition changes only for titles actually placed, so the same-side flag
            // compares with the last positioned title.
            previousPosition = Position.None;
            for(int i = titleCount - 1; i >= 0; i--)
            {
                var titleShape = array[i];
                var axis = titleShape.Axis;
                bool isSecondaryAxis = !context.ChartObject.PlotArea.IsPrimaryAxis(axis);
                var position = axis.GetAxisTitlePosition(context);
                // The rotated box gives the sizes and positions; bounds is the box finally shifted
                // and stored, and differs from it only for rotated titles.
                var titleAreaRotatedBounds = titleShape.Rotation != 0.0 ? titleShape.RotatedBoundsImpl : titleShape.BoundsCore;
                var bounds = titleShape.Rotation != 0.0 ? titleShape.BoundsCore : titleAreaRotatedBounds;

                double x, y;
                switch(position)
                {
                    case Position.Left:
                        if(!isVertical)
                            continue;
                        double left = plotArea.Left;
                        // Left titles run from the plot's moving left edge toward 0 and are
                        // centered vertically on the plot rectangle.
                        x = CalculateTitleLocation(scale, ref left, isSecondaryAxis, previousPosition == position, primaryAxisLeftOrTopSize, secondaryAxisLeftOrTopSize, titleAreaRotatedBounds.Width, 0, chartSize.Width, false);
                        plotArea.Left = left;
                        // A data table caps x at its left X when only one title is visible, when
                        // the last compared pair is not both Left, or for a secondary axis.
                        if((visibleCount == 1 || !isSamePositionJustBefore) || isSecondaryAxis)
                        {
                            var shape = context.ChartShape.PlotAreaShape.DataTableShape;
                            if(shape != null)
                            {
                                var dataAreaLeft = shape.BoundsCore.X;
                                if(x > dataAreaLeft)
                                {
                                    x = dataAreaLeft;
                                }
                            }
                        }
                        // Vertical centering: plot top 50, height 200 and title height 60 give y =
                        // 50 + 70 = 120; a title taller than the plot is top-aligned instead.
                        y = plotAreaRect.Height < titleAreaRotatedBounds.Height ? plotAreaRect.Top : plotAreaRect.Top + (plotAreaRect.Height - titleAreaRotatedBounds.Height) / 2;
                        break;
                    case Position.Right:
                        if(!isVertical)
                            continue;
                        double right = plotArea.Right;
                        x = CalculateTitleLocation(scale, ref right, isSecondaryAxis, previousPosition == position, primaryAxisRightOrBottomSize, secondaryAxisRightOrBottomSize, titleAreaRotatedBounds.Width, 0, chartSize.Width, true);
                        plotArea.Right = right;
                        y = plotAreaRect.Height < titleAreaRotatedBounds.Height ? plotAreaRect.Top : plotAreaRect.Top + (plotAreaRect.Height - titleAreaRotatedBounds.Height) / 2;
                        break;
                    case Position.Top:
                        if(isVertical)
                            continue;
                        double top = plotArea.Top;
                        // Top titles take y from the moving top edge and are centered horizontally
                        // on the plot rectangle.
                        y = CalculateTitleLocation(scale, ref top, isSecondaryAxis, previousPosition == position, primaryAxisLeftOrTopSize, secondaryAxisLeftOrTopSize, titleAreaRotatedBounds.Height, 0, chartSize.Height, false);
                        plotArea.Top = top;
                        if(y + titleAreaRotatedBounds.Height > chartSize.Height)
                            y = chartSize.Height - titleAreaRotatedBounds.Height / 2;
                        x = plotAreaRect.Width < titleAreaRotatedBounds.Width ? plotAreaRect.Left : plotAreaRect.X + (plotAreaRect.Width - titleAreaRotatedBounds.Width) / 2;
                        break;
                    default:
                        // The default case covers Bottom and any other position, placed with the
                        // right-or-bottom rules against the chart height.
                        if(isVertical)
                            continue;
                        double bottom = plotArea.Bottom;
                        y = CalculateTitleLocation(scale, ref bottom, isSecondaryAxis, previousPosition == position, primaryAxisRightOrBottomSize, secondaryAxisRightOrBottomSize, titleAreaRotatedBounds.Height, 0, chartSize.Height, true);
                        plotArea.Bottom = bottom;
                        x = plotAreaRect.Width < titleAreaRotatedBounds.Width ? plotAreaRect.Left : plotAreaRect.X + (plotAreaRect.Width - titleAreaRotatedBounds.Width) / 2;
                        break;
                }
                // The new position is set on a copy of the rotated box so the shift can be
                // measured against the old one.
                var newBoundsOfRotatedBounds = titleAreaRotatedBounds;
                newBoundsOfRotatedBounds.X = x;
                newBoundsOfRotatedBounds.Y = y;

                // A manual layout replaces x or y wherever it yields a number, and the box is
                // pushed back inside the chart size as in LayoutTitle3D.
                var layout = titleShape.Title.Layout;
                if(layout != null)
                {
                    var size = context.ChartSize;
                    var result = layout.Calculate(new Rectangle(new Point(), size));

                    if(!double.IsNaN(result.X))
                    {
                        newBoundsOfRotatedBounds.X = result.X;
                        if(newBoundsOfRotatedBounds.Right > size.Width)
                        {
                            newBoundsOfRotatedBounds.Offset(size.Width - newBoundsOfRotatedBounds.Right, 0);
                        }
                    }

                    if(!double.IsNaN(result.Y))
                    {
                        newBoundsOfRotatedBounds.Y = result.Y;
                        if(newBoundsOfRotatedBounds.Bottom > size.Height)
                        {
                            newBoundsOfRotatedBounds.Offset(0, size.Height - newBoundsOfRotatedBounds.Bottom);
                        }
                    }
                }
                // The shift of the rotated box is applied to bounds, so an unrotated box and a
                // rotated title's unrotated box both follow the computed position.
                bounds.Offset(newBoundsOfRotatedBounds.X - titleAreaRotatedBounds.X, newBoundsOfRotatedBounds.Y - titleAreaRotatedBounds.Y);
                titleShape.BoundsCore = bounds;
                previousPosition = position;
            }
        }

        /// <summary>
        /// Gives a layer the rectangle as its bounds and makes its children relative to it; a null
        /// layer, meaning one never requested, is ignored.
        /// </summary>
        internal static void ToRelativeLayer(ChartElementShape? layer, Rectangle rect)
        {
            if(layer == null) return;
            layer.BoundsCore = rect;
            layer.ToRelative(rect);
        }

        /// <summary>
        /// Appends the layers as children in a fixed order: gridlines, back charts, axes, tick
        /// marks, front charts, data labels, the data table, trendlines, trendline labels, axis
        /// labels, axis titles, unit labels. It reads fields, not properties, so no empty layers
        /// are created here, and error bars are not appended by this method.
        /// </summary>
        internal void ArrangeLayers()
        {
            AddLayers(_GridlinesLayer);
            AddLayers(_BackChartLayer);
            AddLayers(_AxisLayer);
            AddLayers(_axisTickMarksLayer);
            AddLayers(_FrontChartLayer);
            AddLayers(_DataLabelLayer);
            if (_dataTableShape != null)
            {
                AddChild(_dataTableShape);
            }
            AddLayers(_TrendLineLayer);
            AddLayers(_trendLineLabelLayer);
            AddLayers(_axisLabelsLayer);
            AddLayers(_axisTitleLayer);
            AddLayers(_axisUnitShapeLayer);
        }

        /// <summary>
        /// Layers that were never created or received no child are skipped, so empty layers never
        /// become children.
        /// </summary>
        private void AddLayers(ChartElementShape? layer)
        {
            if(layer == null || layer.ChildCount == 0) return;
            AddChild(layer);
        }
    }
}
