/*
 * Represents one drawn part of a chart as a shape tagged with a ChartElement kind, and that kind
 * decides how the part is hit-tested, selected, text-enabled and picked out of a tree.
 * Construction locks rotation, sizing and moving and gives the shape unit-square relative bounds,
 * so Layout and MapToPlotArea later place it and its children relative to their parents. Hit
 * testing runs in two stages: the geometric HitTest finds the topmost child whose visual covers a
 * point, and the parameterless HitTest walks up from that shape to a selectable, kinded ancestor
 * and turns its kind into a ChartHitTestResult. Painting rounds rectangles outside retained
 * graphics mode and can clip children to the shape's rectangle.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    internal class ChartElementShape : Shape
    {
        /// <summary>
        /// The kind of chart part this shape stands for; None makes hit testing pass over the shape
        /// to its parent, and the picking methods match children on this value.
        /// </summary>
        private protected ChartElement _chartElement;
        /// <summary>
        /// Backs ShowAdjustHandles; stays false unless set directly.
        /// </summary>
        internal bool _showAdjustHandlers;

        internal ChartElement ChartElement
        {
            get { return _chartElement; }
        }

        /// <summary>
        /// The base receives null shape properties, so Init skips the move, size and rotate locks
        /// and only sets up relative unit-square layout.
        /// </summary>
        internal ChartElementShape(ChartElement chartElement = ChartElement.None)
            : base(null)
        {
            Init();
            _chartElement = chartElement;
        }

        /// <summary>
        /// Properties are refined before the base sees them: an empty fill becomes the no-color
        /// brush, and a mismatched auto shape type yields a mutable clone, so an immutable instance
        /// passed in is never written to here.
        /// </summary>
        internal ChartElementShape(ShapeProperties shapeProperties, AutoShapeType type, ChartElement chartElement = ChartElement.None)
            : base(RefineShapeProperties(shapeProperties, type), type)
        {
            Init();
            _chartElement = chartElement;
        }

        public override bool ShowAdjustHandles
        {
            get { return _showAdjustHandlers; }
        }

        internal ChartElementShape Owner { get; set; }

        /// <summary>Adds the shapes as children after this shape's own, in list order.</summary>
        internal void AddChilds(IEnumerable<Shape> shapes)
        {
            foreach (var shape in shapes)
                AddChild(shape);
        }

        /// <summary>
        /// Only the five label-like kinds below report text support; every other kind, including
        /// None, returns false.
        /// </summary>
        public override bool IsSupportedText()
        {
            switch (_chartElement)
            {
                case ChartElement.AxisTitle:
                case ChartElement.DataLabel:
                case ChartElement.Title:
                case ChartElement.TrendlineLabel:
                case ChartElement.UnitLabel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Walks from this shape up through its parents until it meets a selectable shape with a
        /// known kind, and maps that kind to a chart hit test result. Unselectable shapes or shapes of no kind (None)
        /// pass the search on to their parent. A kind not listed in the switch ends the walk with
        /// None.
        /// </summary>
        internal virtual ChartHitTestResult HitTest()
        {
            // Looked up once from this shape's ancestors and reused for every result; it is null
            // when no ChartShape ancestor exists, and that null is passed on to the result
            // factories.
            var chartObject = FindChartObject();
            ChartElementShape current = this;
            while (current != null)
            {
                // Unselectable or unkinded shapes hand the search to their parent; the as-cast
                // gives null when the parent is not a ChartElementShape, which ends the loop with
                // a None result.
                if (!current.Selectable || current._chartElement == ChartElement.None)
                {
                    current = current._parent as ChartElementShape; // to root
                    continue;
                }

                switch (current._chartElement)
                {
                    case ChartElement.Chart:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.ChartArea);
                    case ChartElement.PlotArea:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.PlotArea);
                    case ChartElement.Title:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.ChartTitle);
                    case ChartElement.AxisTitle:
                        // Each cast below assumes that a shape of this kind is of the matching
                        // class; any other class throws InvalidCastException.
                        AxisTitleShape axisTitleShape = (AxisTitleShape)current;
                        return ChartHitTestResult.FromAxisTitle(chartObject, axisTitleShape.Axis);
                    case ChartElement.Legend:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.Legend);
                    case ChartElement.LegendEntry:
                        var legendEntryShape = (LegendEntryShape)current;
                        // A legend entry flagged as a data table row reports the whole data table,
                        // not an individual legend entry.
                        if (legendEntryShape.IsDataTable)
                            return ChartHitTestResult.Create(chartObject, ChartHitTestType.DataTable);
                        return ChartHitTestResult.FromLegendEntry(chartObject, legendEntryShape.Index, legendEntryShape.Text);
                    case ChartElement.CategoryAxis: // Axis shape
                    case ChartElement.SeriesAxis:
                    case ChartElement.ValueAxis:
                    case ChartElement.TickMarks:
                        return ChartHitTestResult.FromAxis(chartObject, ((AxisShape)current).Axis);
                    case ChartElement.DataPoint: // DataPointShape
                    case ChartElement.DataPoint3D:
                    case ChartElement.DataPointLine:
                    case ChartElement.DataPointMarker:
                        var dataPointShape = (DataPointShape)current;
                        var chart = chartObject.PlotArea.GetChart(dataPointShape.ChartIndex);
                        return ChartHitTestResult.FromDataPoint(chartObject, dataPointShape.ChartIndex, dataPointShape.SeriesIndex, dataPointShape.DataPointIndex);
                    case ChartElement.DataLabel:
                        var dataLabelShape = (DataLabelShape)current;
                        chart = chartObject.PlotArea.GetChart(dataLabelShape.ChartIndex);
                        return ChartHitTestResult.FromDataLabel(chartObject, dataLabelShape.ChartIndex, dataLabelShape.SeriesIndex, dataLabelShape.DataPointIndex);
                    case ChartElement.LeaderLine:
                        var leaderLineShape = (LeaderLineShape)current;
                        return ChartHitTestResult.FromLeaderLine(chartObject, leaderLineShape.ChartIndex, leaderLineShape.SeriesIndex, leaderLineShape.DataPointIndex);
                    case ChartElement.UnitLabel:
                        return ChartHitTestResult.FromAxisUnitTitle(chartObject, ((DisplayUnitShapeBase)current).Axis);
                    case ChartElement.GridlineMajor:
                    case ChartElement.GridlineMinor:
                        // Major or minor comes from the kind, while the axis comes from an
                        // AxisShape or a radar gridline; when the shape is neither, a null axis is
                        // passed.
                        bool major = current._chartElement == ChartElement.GridlineMajor;
                        Axis axis = null;
                        {
                            var axisShape = current as AxisShape;
                            if (axisShape != null)
                            {
                                axis = axisShape.Axis;
                            }
                            else
                            {
                                var radarGridlineShape = current as RadarChart.RadarGridlineShape;
                                if (radarGridlineShape != null)
                                {
                                    axis = radarGridlineShape.Axis;
                                }
                            }
                        }
                        return ChartHitTestResult.FromGridLine(chartObject, axis, major);
                    case ChartElement.Label:
                    case ChartElement.Marker:
                        // Labels and markers report on behalf of their Owner: continue re-enters
                        // the loop with the owner, which must itself be selectable and kinded, and
                        // a null owner ends the walk with None.
                        current = current.Owner;
                        continue;
                    case ChartElement.ErrorBar:
                        // Error bar indices are read from the containing ErrorBarShapes; any other
                        // parent leaves the switch and reaches the break below, giving None.
                        var errorBarShapes = current.Parent as ErrorBarShapes;
                        if (errorBarShapes == null)
                            break;
                        return ChartHitTestResult.FromErrorBars(chartObject, errorBarShapes.ChartIndex, errorBarShapes.SeriesIndex, errorBarShapes.ErrorBarIndex);
                    case ChartElement.Trendline:
                        var trendlineShape = current as TrendLineShape;
                        return ChartHitTestResult.FromTrendLine(chartObject, trendlineShape.ChartIndex, trendlineShape.SeriesIndex, trendlineShape.Index);
                    case ChartElement.TrendlineLabel:
                        // A trendline label takes its chart, series and trendline indices from its
                        // owning TrendLineShape.
                        trendlineShape = current.Owner as TrendLineShape;
                        return ChartHitTestResult.FromTrendLineLabel(chartObject, trendlineShape.ChartIndex, trendlineShape.SeriesIndex, trendlineShape.Index);
                    case ChartElement.Series:
                        var seriesShape = current as SeriesShape;
                        // A series hit is reported as a data point hit with -1 as the data point
                        // index.
                        return ChartHitTestResult.FromDataPoint(chartObject, seriesShape.ChartIndex, seriesShape.SeriesIndex, -1);
                    case ChartElement.HiLoLine:
                        // High-low lines and drop lines report only the chart index through
                        // ISeriesInfoHitTest.
                        var hiLoLineShape = current as ISeriesInfoHitTest;
                        return ChartHitTestResult.FromHiLoLine(chartObject, hiLoLineShape.ChartIndex);
                    case ChartElement.DropLine:
                        hiLoLineShape = current as ISeriesInfoHitTest;
                        return ChartHitTestResult.FromDropLine(chartObject, hiLoLineShape.ChartIndex);
                    case ChartElement.SeriesLine:
                        hiLoLineShape = current as ISeriesInfoHitTest;
                        if (hiLoLineShape == null)
                            break;
                        return ChartHitTestResult.FromSeriesLine(chartObject, hiLoLineShape.ChartIndex, hiLoLineShape.SeriesIndex);
                    case ChartElement.UpBar:
                        return ChartHitTestResult.FromStockChartUpBar(chartObject, ((UpDownBarShape)current).ChartIndex);
                    case ChartElement.DownBar:
                        return ChartHitTestResult.FromStockChartDownBar(chartObject, ((UpDownBarShape)current).ChartIndex);
                    case ChartElement.DataTable:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.DataTable);
                    case ChartElement.BackWall:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.BackWall);
                    case ChartElement.SideWall:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.SideWall);
                    case ChartElement.Floor:
                        return ChartHitTestResult.Create(chartObject, ChartHitTestType.Floor);
                }

                // Reached for kinds the switch does not list, or when the ErrorBar or SeriesLine
                // checks fail; in each case the walk stops and None is returned.
                break;
            }
            return ChartHitTestResult.Create(chartObject, ChartHitTestType.None);
        }

        /// <summary>
        /// Children are tested from last to first, so the most recently added child wins, and each
        /// test uses coordinates local to that child's rectangle; the first hit is returned, and
        /// only when every child misses is this shape's own visual tested.
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            // child must be ChartElementShape
            int count = ChildCount;
            IVisualShape visualShape;

            for (int index = count - 1; index >= 0; index--)
            {
                var shape = _childShapes._innerArray[index] as ChartElementShape;
                if (shape == null)
                {
                    // A child that is not a ChartElementShape makes the whole test transparent at
                    // once, without testing the remaining children or this shape.
                    return HitTestInfo.Transparent;
                }
                // The child's relative bounds are scaled to the size of the given rectangle with
                // its origin at zero, so the result is in this shape's local space.
                var shapeRect = shape.FromRelativeToAbsoluteRect(new Rectangle(default(Point), rect.Size));
                // Outside retained mode the worksheet drawing, or the root's when this shape has
                // none, adjusts the child rectangle before the point is translated into it.
                if (!context.RetainedGraphicsMode)
                {
                    var d = WorksheetDrawing ?? Root.WorksheetDrawing;
                    d.RefinePaintingRectangle(shape, ref shapeRect);
                }

                double newX = x - shapeRect.X;
                double newY = y - shapeRect.Y;
                var shapeRectSize = shapeRect.Size;
                HitTestInfo info = shape.HitTest(context, newX, newY, new Rectangle(default(Point), shapeRectSize), zoomFactor);
                // A HitTest value of -1 means the child missed, so the search goes on to the next
                // child down.
                if (info.HitTest != -1)
                    return info;
            }
            // The mouse location is adjusted against rect before this shape's own geometry is
            // tested.
            RevertMouseLocation(ref x, ref y, rect);
            visualShape = GetOrDrawShape(context.Workbook as Workbook, context, rect.Size);
            if (visualShape != null)
            {
                // A visual with empty bounds is given the full rectangle size at the origin so
                // that it has an area to test against.
                if (visualShape.Bounds.IsEmpty)
                    visualShape.Bounds = new Rectangle(default(Point), rect.Size);
                // A hit on this shape's own visual is reported with code 1 and this shape.
                if (visualShape.HitTest(x, y, this, rect))
                    return new HitTestInfo(1, this);
                return HitTestInfo.Transparent;
            }

            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Builds this shape's location inside the plot area by applying its relative bounds
        /// through each ancestor up to, but not including, the plot area shape, then into
        /// logicalPlotAreaRect. Each child's bounds are then re-expressed relative to
        /// context.PlotAreaRect, and this shape's own bounds are reset to the unit square, so its
        /// children carry the full placement afterwards.
        /// </summary>
        internal void MapToPlotArea(ChartPaintingContext context, Rectangle logicalPlotAreaRect)
        {
            var location = BoundsCore;
            Shape plotAreaShape = context.ChartShape.PlotAreaShape;
            DrawingObject parent;
            for (parent = Parent; parent != null && !ReferenceEquals(parent, plotAreaShape); parent = parent.Parent)
            {
                var parentLocation = parent.BoundsCore;
                location = parentLocation.ApplyRelative(location);
            }
            location = logicalPlotAreaRect.ApplyRelative(location);
            var plotAreaRect = context.PlotAreaRect;
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                var childShape = GetChildShape(i);
                var newLocation = location.ApplyRelative(childShape.BoundsCore);
                childShape.BoundsCore = newLocation.RelativeTo(plotAreaRect);
            }
            BoundsCore = Rectangle.UnitSquare;
        }

        /// <summary>
        /// The search starts at the parent, not at this shape; the object returned is the parent of
        /// the first ChartShape ancestor, and it is null when no ChartShape is found.
        /// </summary>
        private protected ChartObject FindChartObject()
        {
            DrawingObject parent = _parent;
            while (parent != null)
            {
                var chartShape = parent as ChartShape;
                if (chartShape != null)
                    break;
                parent = parent._parent;
            }
            if (parent == null)
                return null;
            return (ChartObject)parent._parent;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is clip to bounds.
        /// </summary>
        /// <value><c>true</c> if this instance is clip to bounds; otherwise, <c>false</c>.</value>
        public bool ClipToBounds { get; set; }

        /// <summary>
        /// With auto-detection off the value is forced to true; with it on, the base class decides.
        /// </summary>
        internal override bool AntiAlias
        {
            get
            {
                if (!AutoDetectAntiAlias)
                    return true;

                return base.AntiAlias; // anti alias value from base.
            }
        }

        internal bool AutoDetectAntiAlias { get; set; } // chart uses auto antialias decition functionality

        /// <summary>
        /// Collects the matching children of each kind in argument order, removing them from this
        /// shape because the single-kind overload removes by default. The result is null, not an
        /// empty list, when nothing matches.
        /// </summary>
        internal List<ChartElementShape> PickUpChartElementShape(params ChartElement[] chartElements)
        {
            List<ChartElementShape> retVal = null;
            for (int i = 0; i < chartElements.Length; i++)
            {
                List<ChartElementShape> list = PickUpChartElementShapes(chartElements[i]);
                if (list != null)
                {
                    if (retVal == null)
                        retVal = new List<ChartElementShape>();
                    retVal.AddRange(list);
                }
            }
            return retVal;
        }

        internal List<ChartElementShape> PickUpChartElementShapes(ChartElement chartElement, bool remove = true)
        {
            List<ChartElementShape> result = null;
            int count = _childShapes._size;
            // Iterating from the end keeps RemoveAt from shifting indices that have not been
            // visited yet, and inserting at index 0 restores the original child order; for
            // children of kinds A,B,A with A requested, the result is [A first, A last].
            for (int i = count - 1; i >= 0; i--)
            {
                // Every child is cast to ChartElementShape, so a child of any other class throws
                // here.
                var childShape = (ChartElementShape)_childShapes._innerArray[i];
                if (childShape._chartElement == chartElement)
                {
                    if (result == null)
                        result = new List<ChartElementShape>();
                    result.Insert(0, childShape);
                    if (remove)
                        _childShapes.RemoveAt(i);
                }
            }
            return result;
        }

        /// <summary>
        /// On a Chart-kind shape the search goes one level into each Series child and merges what
        /// it finds; on any other kind only the direct children are searched, and the last matching
        /// child is returned.
        /// </summary>
        internal ChartElementShape PickUpChartElementShape(ChartElement chartElement, bool remove = true)
        {
            if (_chartElement == ChartElement.Chart)
            {
                ChartElementShape result = null;
                for (int i = _childShapes._size - 1; i >= 0; i--)
                {
                    var childShape = (ChartElementShape)_childShapes._innerArray[i];
                    switch (childShape._chartElement)
                    {
                        case ChartElement.Series:
                            // A series is not Chart-kind, so this recursion searches only the
                            // series' direct children.
                            var pickedShape = childShape.PickUpChartElementShape(chartElement, remove);
                            if (pickedShape != null)
                            {
                                // The first match found, which belongs to the last series, becomes
                                // the result, and the children of later matches are added to it.
                                if (result == null)
                                    result = pickedShape;
                                else
                                {
                                    // move children
                                    for (int j = 0, count2 = pickedShape.ChildCount; j < count2; j++)
                                    {
                                        result.AddChild(pickedShape.GetChildShape(j));
                                    }
                                }
                                // A series left with no children, an Empty auto shape type and no
                                // paths is dropped from the chart once its match has been removed.
                                if (remove && childShape.ChildCount == 0 && childShape.AutoShapeType == AutoShapeType.Empty &&
                                    childShape._shapeProperties._paths._size == 0)
                                {
                                    // remove empty shape
                                    _childShapes.RemoveAt(i);
                                }
                            }
                            else if (chartElement == ChartElement.Series)
                            {
                                if (remove)
                                    _childShapes.RemoveAt(i);
                                return childShape;
                            }
                            break;
                        default:
                            // A directly matching non-series child is returned and removed only
                            // when remove is set; with remove false, such children are passed
                            // over.
                            if (remove && childShape._chartElement == chartElement)
                            {
                                _childShapes.RemoveAt(i);
                                return childShape;
                            }
                            break;
                    }
                }
                return result;
            }
            for (int i = _childShapes._size - 1; i >= 0; i--)
            {
                var childShape = (ChartElementShape)_childShapes._innerArray[i];
                if (childShape._chartElement == chartElement)
                {
                    if (remove)
                        _childShapes.RemoveAt(i);
                    return childShape;
                }
            }
            return null;
        }

        /// <summary>
        /// The part's own properties, safe to change: new ones when it has none, else a mutable
        /// copy in place of shared ones (ModifiableShapeProperties).
        /// </summary>
        internal ShapeProperties GetOrCreateShapeProperties()
        {
            if (_shapeProperties == null)
                return _shapeProperties = new ShapeProperties(true);
            return ModifiableShapeProperties;
        }

        /// <summary>
        /// Null properties pass through unchanged. A missing or empty fill is set to the no-color
        /// brush, cloning first when the properties are immutable, and that return skips the type
        /// check. Otherwise a type other than Unspecified that differs from the stored auto shape
        /// type produces a mutable clone.
        /// </summary>
        protected static ShapeProperties RefineShapeProperties(ShapeProperties spPr, AutoShapeType type)
        {
            if (spPr != null)
            {
                if (spPr._fill == null || spPr._fill == Brush.Empty)
                {
                    if (!spPr.Mutable)
                    {
                        spPr = spPr.Clone(true);
                    }
                    spPr._fill = SolidColorBrush.NoColorBrush;
                    return spPr;
                }
                if (type != AutoShapeType.Unspecified && spPr._autoShapeType != type)
                    return spPr.Clone(true);
            }
            return spPr;
        }

        /// <summary>
        /// Locks rotation, sizing and moving when properties exist, and puts the shape into
        /// non-DPI-aware relative layout starting at the unit square.
        /// </summary>
        private void Init()
        {
            if (_shapeProperties != null)
            {
                _shapeProperties.CanRotate = false;
                _shapeProperties.CanSize = Sizing.None;
                _shapeProperties.CanMove = Moving.None;
            }
            DpiAwareness = false;
            BoundsCore = Rectangle.UnitSquare;
            IsAbsoluteSize = false;
            RequireTextSharpness = true;
        }

        internal virtual void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle rect)
        {
            // The rectangle is stored first, and ToRelative then converts it against the parent's
            // size, so _parent must already be set.
            BoundsCore = rect;
            // A rectangle 0.001 or less in either dimension counts as empty, and all children are
            // dropped; a width of 0.0005, for example, clears them even when the height is large.
            if (rect.Width <= 0.001 || rect.Height <= 0.001)
            {
                _childShapes.Clear();
            }

            // relative layout
            Size shapeSize = _parent.BoundsCore.Size;
            ToRelative(new Rectangle(default(Point), shapeSize));
        }

        private protected override void GetBuiltInShapeProperties()
        {
            // Built-in properties are taken from the stored auto shape type, with false passed as
            // the last argument.
            Shape.GetBuiltinShapeProperties(_shapeProperties._autoShapeType, _shapeProperties, false);
        }

        public override bool? CanEditText
        {
            // Only the chart title allows text editing; every other kind returns false, never
            // null.
            get { return _chartElement == ChartElement.Title; }
        }

        public override bool CanMultipleSelect
        {
            get { return false; }
        }

        internal bool PreventVerticalAntiAlias { get; set; } // anti alias with half point

        public override bool ShowResizingPreview()
        {
            return true;
        }

        /// <summary>
        /// The selection outline is one rectangle over shapeRect; its indicator size is 2 for axes,
        /// legend entries, labels and markers and 3 for every other kind.
        /// </summary>
        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            indicatorSize = 3;
            switch (_chartElement)
            {
                case ChartElement.CategoryAxis:
                case ChartElement.ValueAxis:
                case ChartElement.LegendEntry:
                case ChartElement.Label:
                case ChartElement.Marker:
                    indicatorSize = 2;
                    break;
            }
            var shape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            IGeometry geometry = shape.CreateGeometry(true);
            DrawingHelper.DrawRectangle(geometry, shapeRect.X, shapeRect.Y, shapeRect.Right, shapeRect.Bottom);
            return shape.GetGeometries();
        }

        private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            // The visual inherits this shape's clipping flag so that drawing matches what
            // PaintChildren clips.
            var shape = base.DrawShape(workbook, drawingContext, shapeSize);
            shape.ClipToBounds = ClipToBounds;
            return shape;
        }

        private protected override void PaintChildren(Workbook workbook, IDrawingContext context, Rectangle rect, Rectangle clipRect)
        {
            // clip children
            if (ClipToBounds)
            {
                object savedState = context.IntersectClip(rect);
                base.PaintChildren(workbook, context, rect, rect);
                context.RestoreClip(savedState);
            }
            else
                base.PaintChildren(workbook, context, rect, clipRect);
        }

        protected internal override void PaintCore(Workbook workbook, IDrawingContext context, Rectangle rect)
        {
            // Outside retained mode the rectangle is rounded, and possibly half-shifted, before
            // the base paints it.
            if (!context.RetainedGraphicsMode)
                RefinePaintingRectangle(ref rect);
            base.PaintCore(workbook, context, rect);
        }

        protected internal virtual void Build3DShape(ChartPaintingContext context, IDrawingContext drawingContext, Shape threeDWorldShape, double depth, Rectangle plotAreaRect)
        {
        }

        /// <summary>
        /// After rounding, a shape that is anti-aliased and has PreventVerticalAntiAlias set moves
        /// its left edge right by 0.5 while the right edge stays put; a left of 11 and right of
        /// 31.3 becomes 11.5 to 31.3, so the width drops from 20.3 to 19.8.
        /// </summary>
        protected internal override void RefinePaintingRectangle(ref Rectangle rect)
        {
            Round(ref rect);
            if (AntiAlias)
            {
                if (PreventVerticalAntiAlias)
                    rect.left += 0.5;
            }
        }

        /// <summary>
        /// Only the origin is rounded, with midpoints going away from zero, and the size is kept: a
        /// left of 10.5 and width of 20.3 become 11 and a right edge of 31.3, and -10.5 becomes
        /// -11.
        /// </summary>
        protected internal override void Round(ref Rectangle rect)
        {
            double w = rect.Width;
            double h = rect.Height;
            rect.left = Math.Round(rect.left, MidpointRounding.AwayFromZero);
            rect.top = Math.Round(rect.top, MidpointRounding.AwayFromZero);
            rect.right = rect.left + w;
            rect.bottom = rect.top + h;
        }

        internal virtual void SetBoundsCore(Rectangle rectangle)
        {
            BoundsCore = rectangle;
        }

        internal virtual void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
        {
        }

        /// <summary>
        /// Children are deselected with childrenOnly set to false, so the whole subtree is cleared,
        /// and this shape itself is deselected only when childrenOnly is false.
        /// </summary>
        internal override void Deselect(bool childrenOnly = false, bool notifyUI = true)
        {
            for (int i = 0, count = ChildCount; i < count; i++)
            {
                _childShapes._innerArray[i].Deselect(false, notifyUI);
            }
            if (!childrenOnly)
                Selected = false;
        }

        /// <summary>
        /// Wraps this shape's children in a new background shape that is added to the plot area
        /// shape at index -1. That background is placed relative to newPlotAreaRect, or fills the
        /// unit square when plotAreaRect is empty. Returns null, and creates nothing, when there
        /// are no children.
        /// </summary>
        internal ChartElementShape AddToPlotArea(ChartElementShape plotAreaShape, ref Rectangle plotAreaRect, ref Rectangle newPlotAreaRect)
        {
            int count = ChildCount;
            if (count > 0)
            {
                var backgroundShape = new ChartElementShape(new ShapeProperties(false), (AutoShapeType)255);
                backgroundShape.BoundsCore = !plotAreaRect.IsEmpty ? plotAreaRect.RelativeTo(newPlotAreaRect) : Rectangle.UnitSquare;
                for (int i = 0; i < count; i++)
                {
                    var childShape = GetChildShape(i);
                    backgroundShape.AddChild(childShape);
                }
                plotAreaShape.AddChild(backgroundShape, -1);
                return backgroundShape;
            }
            return null;
        }

        /// <summary>
        /// Paints the text body exactly as given, with no per-context substitution.
        /// </summary>
        internal override TextDocument GetPaintingTextDocument(IDrawingContext drawingContext, TextDocument txBody)
        {
            return txBody;
        }

        /// <summary>
        /// A chart element counts as an anchor shape only when its parent is a ChartShape.
        /// </summary>
        internal override bool IsAnchorShape(DrawingObject parent)
        {
            return parent is ChartShape;
        }
    }
}
