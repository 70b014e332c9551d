/*
 * Picks the drawing objects to paint for a cell range or a coordinate rectangle, and resizes
 * shapes and connectors when a resize handle is dragged. Both query overloads filter out hidden
 * objects and shapes flagged Processing, then apply a QueryShapeType mask; the coordinate overload
 * also moves cell notes, the one selected note and the workbook's hover comment to the end of the
 * result so they paint last. ResizeBy takes one of three paths: connection shapes move an endpoint
 * or a rectangle edge; shapes inside a group, or legacy shapes, resize through their composite
 * parent via ResizeShapeBy and ResizeChild, optionally clipped to a chart by FitShapeInsideChart;
 * top-level objects get new anchor points from UpdateDrawingObjectAnchorPoints, which keeps
 * spatialIndex in step. The remaining helpers convert anchors after import, clamp anchors to the
 * sheet size, reattach connectors recursively and map resize handles to points.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    partial class WorksheetDrawing
    {
        #region QueryPaintObjects

        /// <summary>
        /// Filters the result of QueryObjects for the given cell range. It returns null when
        /// QueryObjects returns null or when no object survives the filters; otherwise it returns a
        /// new array. Unlike the coordinate overload, it does not move cell notes to the end.
        /// </summary>
        internal DrawingObject[] QueryPaintObjects(int row, int column, int row2, int column2, bool keepOrder, QueryShapeType queryShapeType = QueryShapeType.All)
        {
            var queryObjects = QueryObjects(row, column, row2, column2, true, false);
            if (queryObjects != null)
            {
                var len = queryObjects.Length;
                var array = new DynamicArray<DrawingObject>(len);
                for (var i = 0; i != len; i++)
                {
                    var obj = queryObjects[i];
                    if (!obj.Visible)
                        continue;
                    // Shapes whose Processing flag is set are left out, the same as invisible
                    // objects.
                    var s = obj as Shape;
                    if (s != null && s.Processing)
                        continue;
                    // IsVisible is a second check on top of the object's own Visible flag; an
                    // object must pass both to be added.
                    if (IsVisible(obj))
                    {
                        // With All, every object that passed the checks is kept. Otherwise a
                        // CellNote needs the Comment bit, and any other Shape needs the Shape bit.
                        // Notes are tested first, so they are judged only by the Comment bit. An
                        // object that is neither a note nor a shape is added whatever the mask,
                        // e.g. a mask of only Comment still keeps such objects.
                        if (queryShapeType == QueryShapeType.All)
                        {
                            array.Add(obj);
                        }
                        else
                        {
                            if (obj is CellNote)
                            {
                                if ((queryShapeType & QueryShapeType.Comment) == 0) //不添加Comment;
                                    continue;
                            }
                            else if (obj is Shape)
                            {
                                if ((queryShapeType & QueryShapeType.Shape) == 0) //不添加Shape;
                                    continue;
                            }
                            array.Add(obj);
                        }
                    }
                }

                // An empty result becomes null, not an empty array, so callers test for null.
                if (array._size == 0)
                    return null;
                // Sorting happens only when keepOrder is set; otherwise the objects keep the order
                // QueryObjects returned them in.
                if (keepOrder)
                    array.Sort();
                queryObjects = array.ToArray();
            }

            return queryObjects;
        }

        /// <summary>
        /// Coordinate-based query used for painting and hit testing. It returns null when nothing
        /// matches; otherwise the array ends with notes, then the single selected note, then the
        /// hover comment, so these paint after everything else.
        /// </summary>
        public DrawingObject[] QueryPaintObjects(double x, double y, double x2, double y2, bool keepOrder, QueryShapeType queryShapeType = QueryShapeType.All)
        {
            // Pending painting objects are laid out first, so that the tree queried below reflects
            // their current positions.
            if (paintingObjects._size != 0)
            {
                PerformLayout(true);
            }
            // On a chart sheet the coordinates are ignored. The answer is the first shape in
            // _shapes when the Shape bit is set, and null otherwise.
            if (Worksheet.Type == _WorksheetType.Chart)
            {
                if ((queryShapeType & QueryShapeType.Shape) != 0)
                {
                    return new DrawingObject[] { _shapes._innerArray[0] };
                }
                return null;
            }
            var tree = floatingObjectTree;
            // QueryIndexes returns positions in tree._nodes, and each node's Index points into
            // tree._values. This is why the loop below looks objects up in two steps.
            var indexes = tree.QueryIndexes(x, y, x2, y2, out var resultCount);
            // When the tree has no hits, only the hover comment can be returned, and only if the
            // mask includes comments.
            if (resultCount == 0)
            {
                var note = FindHoverComment(x, y, x2, y2);
                if (note != null && (queryShapeType & QueryShapeType.Comment) != 0)
                {
                    return new DrawingObject[] { note };
                }

                return null;
            }
            var values = tree._values;
            var nodes = tree._nodes;
            var arr = new DynamicArray<DrawingObject>(resultCount);
            for (var i = 0; i != resultCount; i++)
            {
                var drawingObj = values[nodes[indexes[i]].Index];
                if (!drawingObj.Visible)
                    continue;
                if (drawingObj is Shape s && s.Processing)
                    continue;
                // Same mask rule as the cell-range overload: notes need the Comment bit, other
                // shapes need the Shape bit, and anything else always passes.
                if (queryShapeType == QueryShapeType.All)
                {
                    arr.Add(drawingObj);
                }
                else
                {
                    if (drawingObj is CellNote)
                    {
                        if ((queryShapeType & QueryShapeType.Comment) == 0) //不添加Comment;
                            continue;
                    }
                    else if (drawingObj is Shape)
                    {
                        if ((queryShapeType & QueryShapeType.Shape) == 0) //不添加Shape;
                            continue;
                    }
                    arr.Add(drawingObj);
                }
            }
            // Sorting comes before the note moves, so the moves below override the sorted order
            // for notes.
            if (arr._size != 0)
            {
                if (keepOrder)
                    arr.Sort();
                if ((queryShapeType & QueryShapeType.Comment) != 0) //添加Note，把它们放到当前arr 的最后，这样在绘画时就会在上层；
                {
                    // Each note found is removed and appended, then i and len are decremented so
                    // the next element is read at the same index and the moved notes at the tail
                    // are not visited again. Trace: [A, N1, B, N2] becomes [A, B, N2, N1] with len
                    // 3, then [A, B, N1, N2] with len 2. The notes keep their relative order.
                    var len = arr.Length;
                    //第一步：先把备注移到最后；
                    for (int i = 0; i < len; i++)
                    {
                        var note = arr._innerArray[i] as CellNote;
                        if (note != null)
                        {
                            arr.RemoveAt(i--);
                            arr.Add(note);
                            len--;
                        }
                    }

                    //第二步：把当前选中的备注移到最后
                    if (selectedShapes._size == 1)
                    {
                        var foundNote = selectedShapes._innerArray[0] as CellNote;
                        if (foundNote != null)
                        {
                            var indexOfNote = arr.IndexOf(foundNote);
                            if (indexOfNote >= 0 && indexOfNote < arr.Length - 1)
                            {
                                arr.RemoveAt(indexOfNote);
                                arr.Add(foundNote);
                            }
                        }
                    }
                }
            }
            // This step runs even when arr is empty after filtering. The hover comment is always
            // appended last, after the selected note, whether or not the tree query found it, so
            // it paints above every other object.
            var hotTrackingNote = FindHoverComment(x, y, x2, y2);
            if (hotTrackingNote != null && (queryShapeType & QueryShapeType.Comment) != 0)
            {
                var indexOfHotTrackingNote = arr.IndexOf(hotTrackingNote);
                if (indexOfHotTrackingNote >= 0)
                {
                    arr.RemoveAt(indexOfHotTrackingNote);
                    arr.Add(hotTrackingNote);
                }
                else
                {
                    arr.Add(hotTrackingNote);
                }
            }
            // Returns null rather than an empty array when nothing survived.
            return arr._size == 0 ? null : arr.ToArray();
        }

        /// <summary>
        /// Returns the workbook's hover comment note when the query rectangle touches it. The hit
        /// area is the union of the commented cell's anchor rectangle and the note's own rectangle.
        /// It returns null when there is no hover comment or when its note is being edited.
        /// </summary>
        private CellNote FindHoverComment(double x, double y, double x2, double y2)
        {
            var comment = ownerWorksheet._workbook.HoverComment;
            if (comment == null)
                return null;
            if (comment._cellNote.IsEditingText)
                return null;

            CellNote cellNote = comment._cellNote;
            // Both corners are the commented cell with zero offsets. The rectangle built from them
            // marks the cell's anchor position, and the union with the note's box covers the space
            // from that cell to the note.
            AnchorPoint tlPoint = new AnchorPoint(comment.Row, 0, comment.Column, 0);
            AnchorPoint brPoint = new AnchorPoint(comment.Row, 0, comment.Column, 0);
            Rectangle anchorByPoint = GetRectangle(ref tlPoint, ref brPoint, ref AnchorPoint.Origin);
            Rectangle rect = GetRectangle(null, cellNote);
            anchorByPoint.Union(rect);
            Rectangle queryRect = new Rectangle(x, y, x2, y2);
            return anchorByPoint.IntersectsWith(queryRect) ? cellNote : null;
        }

        /// <summary>
        /// Computes the target rectangle for one shape from the ratio and the dragged handle, then
        /// applies it through ResizeChild. The change only takes effect when the shape has a
        /// composite parent.
        /// </summary>
        private void ResizeShapeBy(DrawingObject activeDrawingObject, Shape parentDrawingObject, Size resizeRatio, ResizeAnchor resizeAnchor, bool inflate, bool applyDisplayFormulas = false)
        {
            var resizeRect = GetResizeRectangle(activeDrawingObject, parentDrawingObject, resizeAnchor, resizeRatio, inflate, false, true, false, true, applyDisplayFormulas);
            ResizeChild(parentDrawingObject, resizeRect, true, applyDisplayFormulas);
        }

        /// <summary>
        /// Resizes a shape that lives inside a composite parent, and does nothing for other shapes.
        /// The parent performs the resize, a GroupShape parent is marked as needing a new
        /// transform, and then cached painting layout is cleared before OnLayoutChanged runs. This
        /// order means the cleared cache is rebuilt from the resized geometry.
        /// </summary>
        internal void ResizeChild(Shape @object, Rectangle resizeRectangle, bool updateParentBoundary = true, bool displayFormulas = false)
        {
            ICompositeShape composite = @object.Parent as ICompositeShape;
            if (composite != null)
            {
                composite.Resize(@object, resizeRectangle, displayFormulas);

                var parentShape = composite as GroupShape;
                if (parentShape != null)
                    parentShape.IsDirtyTransform = true;

                ClearCachePaintingLayout(@object, updateParentBoundary, false, false);
                @object.OnLayoutChanged(displayFormulas, false);
            }
        }
        /// <summary>
        /// horizontal and vertical are distances the dragged handle moved, not ratios.
        /// ResizeAnchor.None returns at once without changing anything.
        /// </summary>
        public void ResizeBy(DrawingObject activeDrawingObject, DrawingObject[] drawingObjects, ResizeAnchor _resizeAnchor, double horizontal, double vertical, bool inflate = false, bool byScale = false, bool autoLayout = false, bool cutoff = true, bool applyDisplayFormulas = false, bool isRightToLeft = false, bool? lockAspectRatio = null)
        {
            if (_resizeAnchor == ResizeAnchor.None)
                return;
            // Connection shapes are resized either by moving their endpoints (autoLayout) or by
            // changing their bounding rectangle; the other objects go through ratio-based resizing
            // further down.
            var shape = activeDrawingObject as ConnectionShape;
            if (shape != null)
            {
                Rectangle originalRect;
                // Chart sheets measure the connector inside the chart; worksheets measure it from
                // its anchor points.
                if (Worksheet.Type == _WorksheetType.Chart)
                {
                    originalRect = GetShapeRectInChartSheet(shape);
                }
                else
                {
                    originalRect = GetRectangleFromAnchorPoints(null, shape, applyDisplayFormulas, true);
                }
                // TopLeft moves the begin point p1 and any other handle moves the end point p2. In
                // right-to-left mode outside a chart, the horizontal delta goes to the other
                // point's X instead. Example: TopLeft, right-to-left, horizontal 10, vertical 5
                // gives p2.X + 10 and p1.Y + 5.
                if (autoLayout)
                {
                    GetConnectionLocation(shape, originalRect, out var p1, out var p2);
                    Shape chart = shape.FindChartShape() as Shape;
                    if (_resizeAnchor == ResizeAnchor.TopLeft)
                    {
                        if (isRightToLeft && chart == null)
                            p2.X += horizontal;
                        else
                            p1.X += horizontal;
                        p1.Y += vertical;
                    }
                    else
                    {
                        if (isRightToLeft && chart == null)
                            p1.X += horizontal;
                        else
                            p2.X += horizontal;
                        p2.Y += vertical;
                    }
                    shape.AutoLayout(p1, p2, true, applyDisplayFormulas, null);
                }
                else
                {
                    // Without inflate, TopLeft moves the left and top edges and every other handle
                    // moves the right and bottom edges. With inflate, all four edges move outward,
                    // e.g. horizontal 5 widens the rectangle by 10.
                    if (!inflate)
                    {
                        if (_resizeAnchor == ResizeAnchor.TopLeft)
                        {
                            originalRect.left += horizontal;
                            originalRect.top += vertical;
                        }
                        else
                        {
                            originalRect.right += horizontal;
                            originalRect.bottom += vertical;
                        }
                    }
                    else
                    {
                        originalRect.left -= horizontal;
                        originalRect.top -= vertical;
                        originalRect.right += horizontal;
                        originalRect.bottom += vertical;
                    }
                    // A connector inside a group is resized through its parent. A top-level
                    // connector has its rectangle corrected for rotation and is then stored as new
                    // anchor points.
                    if (shape._parent != null)
                    {
                        ResizeChild(shape, originalRect, true, applyDisplayFormulas);
                    }
                    else
                    {
                        CorrectDrawingObjectRectangle(shape, ref originalRect);
                        UpdateDrawingObjectAnchorPoints(shape, ref originalRect);
                    }
                    InvalidateLayout(shape, true);
                }
                // Whichever path ran above, a connector with a parent makes the selected target,
                // when it is a GroupShape, refit its anchor points around its children.
                if (shape._parent != null)
                {
                    var shape2 = FindTargetSelectedShape(shape);
                    if (shape2 is GroupShape parentGroupShape)
                    {
                        parentGroupShape.RecalculateAnchorPoint(applyDisplayFormulas: applyDisplayFormulas, fitBounds: true);
                    }
                }
            }
            else
            {
                Rectangle originalRect;
                var chartShape = activeDrawingObject.FindChartShape(includeProcessing: false);
                if (chartShape != null)
                {
                    // Inside a chart the rectangle is measured with an x factor of 2 when display
                    // formulas are on, the same factor FitShapeInsideChart uses.
                    originalRect = GetRectangle(null, activeDrawingObject, (applyDisplayFormulas ? 2 : 1), 1, true);
                }
                else
                {
                    originalRect = GetRectangleFromAnchorPoints(null, activeDrawingObject, applyDisplayFormulas, true);
                }
                // Deltas become ratios of the current size. Example: width 200 and horizontal 50
                // give rx = 0.25. A zero size uses the raw delta as the ratio so there is no
                // division by zero.
                double rx = originalRect.Width == 0 ? horizontal : (horizontal / originalRect.Width);
                double ry = originalRect.Height == 0 ? vertical : (vertical / originalRect.Height);
                var resizeRatio = new Size(rx, ry);
                // In right-to-left mode the objects are first resized through
                // ResizeObjectsAlongAnchor, and execution then continues into the branches below.
                if (isRightToLeft)
                {
                    var resizeRatio2 = ResolveResizeRatio(activeDrawingObject, _resizeAnchor, resizeRatio, lockAspectRatio);
                    ResizeObjectsAlongAnchor(activeDrawingObject, drawingObjects, _resizeAnchor, resizeRatio2, inflate, applyDisplayFormulas);
                }
                // This branch handles objects that are not their own root, meaning they sit inside
                // a group, as well as legacy objects. Top-level objects go to the else branch,
                // which rewrites anchor points directly.
                if (activeDrawingObject != null && (!ReferenceEquals(activeDrawingObject.Root, activeDrawingObject) || activeDrawingObject.IsLegacy))
                {
                    // With no processing objects, only the active object is resized, and its
                    // GroupShape parent then recalculates without fitting bounds.
                    var processing = drawingObjects ?? GetProcessingDrawingObjects();
                    var len = processing.Length;
                    if (len == 0)
                    {
                        var resizeRatio2 = ResolveResizeRatio(activeDrawingObject, _resizeAnchor, resizeRatio, lockAspectRatio);
                        ResizeShapeBy(activeDrawingObject, (Shape)activeDrawingObject, resizeRatio2, _resizeAnchor, inflate, applyDisplayFormulas);
                        if (activeDrawingObject.Parent is GroupShape sgp)
                        {
                            sgp.RecalculateAnchorPoint(false, applyDisplayFormulas: applyDisplayFormulas);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < len; i++)
                        {
                            var obj = processing[i];
                            ConnectionShape connector = obj as ConnectionShape;
                            // Connectors attached at either end are skipped here.
                            if (connector != null && (connector.IsBeginConnected() || connector.IsEndConnected()))
                                continue;
                            var resizeRatio2 = ResolveResizeRatio(obj, _resizeAnchor, resizeRatio, lockAspectRatio);
                            var resizeRatio3 = resizeRatio2;
                            var shape3 = (Shape)obj;
                            // Only unrotated shapes inside a chart are clipped. The ratio is
                            // adjusted on the copy resizeRatio3 so the shape stays within the
                            // chart.
                            if (chartShape != null && shape3.Rotation % 360 == 0)//未旋转的Shape才进行Chart剪辑。
                            {
                                FitShapeInsideChart(chartShape, (Shape)activeDrawingObject, shape3, inflate, _resizeAnchor, ref resizeRatio3);
                            }
                            ResizeShapeBy(activeDrawingObject, shape3, resizeRatio3, _resizeAnchor, inflate, applyDisplayFormulas);
                        }
                        //Recalculate AnchorPoint for Resizing GroupShape.
                        if (FindTargetSelectedShape((Shape)activeDrawingObject) is GroupShape sgp)
                        {
                            sgp.RecalculateAnchorPoint(applyDisplayFormulas: applyDisplayFormulas, fitBounds: true);
                        }
                    }
                    // The whole root is invalidated, and only when the root is visible.
                    if (activeDrawingObject.Root.Visible)
                    {
                        InvalidateLayout(activeDrawingObject.Root, true);
                    }
                }
                else
                {
                    // Chooses the objects to walk. A given non-empty array is used as is; an empty
                    // array means only the active object. With no array, the current selection is
                    // used, or the active object alone when nothing is selected.
                    int len = default;
                    DrawingObject drawingObject = default;

                    if (drawingObjects != null)
                    {
                        len = drawingObjects.Length;
                        if (len > 0)
                            drawingObject = drawingObjects[0];
                        else
                            drawingObject = activeDrawingObject;
                    }
                    else
                    {
                        if (selectedShapes._size > 0)
                        {
                            drawingObjects = selectedShapes._innerArray;
                            drawingObject = drawingObjects[0];
                            len = drawingObjects.Length;
                        }
                        else
                        {
                            drawingObject = activeDrawingObject;
                            len = 0;
                        }
                    }

                    // The first object is already loaded into drawingObject, and the loop advances
                    // with ++i. When len is 0 it runs once, for the active object. It stops once i
                    // reaches len or a null entry is read.
                    int i = 0;
                    while (drawingObject != null)
                    {
                        var obj = drawingObject;
                        var connector = obj as ConnectionShape;
                        // Connectors attached at either end are skipped; every other object gets a
                        // resize rectangle that is stored as its new anchor points.
                        if (connector == null || (!connector.IsBeginConnected() && !connector.IsEndConnected()))
                        {
                            var resizeRatio2 = ResolveResizeRatio(obj, _resizeAnchor, resizeRatio, lockAspectRatio);
                            var resizeRect = GetResizeRectangle(activeDrawingObject, obj, _resizeAnchor, resizeRatio2, inflate, false, true, byScale, cutoff, applyDisplayFormulas);
                            // With display formulas the rectangle is scaled by 0.5 horizontally,
                            // matching the doubled x factor used when measuring in that mode.
                            if (applyDisplayFormulas)
                                resizeRect.Scale(0.5, 1);
                            UpdateDrawingObjectAnchorPoints(obj, ref resizeRect);
                            if (obj.Visible)
                            {
                                InvalidateLayout(obj, true);
                            }
                            obj.OnLayoutChanged(applyDisplayFormulas);
                        }
                        drawingObject = ((++i >= len) ? null : drawingObjects[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Clips a shape's resize to the chart's rectangle by changing resizeRatio. It previews the
        /// resized rectangle, intersects it with the chart, then turns the clipped movement of the
        /// dragged edge back into a ratio. Example: BottomRight, original left 50 and right 100
        /// (width 50), ratio 0.6 previews a right edge of 130; a chart right edge of 120 clips this
        /// to 120, so the width ratio becomes (120 - 100) / 50 = 0.4.
        /// </summary>
        public void FitShapeInsideChart(Shape chartShape, Shape activeShape, Shape processingShape, bool inflate, ResizeAnchor resizeAnchor, ref Size resizeRatio)
        {
            bool showFormulas = Worksheet.View.DisplayFormulas;
            double xQuotiety = showFormulas ? 2 : 1;
            Rectangle chartRect = GetRectangle(null, chartShape, xQuotiety, 1, true);
            Rectangle original = GetRectangle(null, processingShape, xQuotiety, 1, true);
            Rectangle preview = GetPreviewResizeRectangle(activeShape, processingShape, original, resizeAnchor, resizeRatio, inflate);
            preview = Rectangle.Intersect(chartRect, preview);
            // When the drag flips the shape across its opposite edge, the dragged edge ends on the
            // other side of the preview, so the opposite preview edge is measured.
            bool flipHorizontal = ShouldFlipH(resizeAnchor, original.Width, original.Width * resizeRatio.Width, inflate);
            bool flipVertical = ShouldFlipV(resizeAnchor, original.Height, original.Height * resizeRatio.Height, inflate);

            double resizeRatioWidth = 0, resizeRatioHeight = 0;
            // Corner handles set both deltas. Edge handles set only the delta on their own axis
            // and leave the other ratio at 0.
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                    resizeRatioWidth = (flipHorizontal ? preview.Right : preview.Left) - original.Left;
                    resizeRatioHeight = (flipVertical ? preview.Bottom : preview.Top) - original.Top;
                    break;
                case ResizeAnchor.Top:
                    resizeRatioWidth = 0;
                    resizeRatioHeight = (flipVertical ? preview.Bottom : preview.Top) - original.Top;
                    break;
                case ResizeAnchor.TopRight:
                    resizeRatioWidth = (flipHorizontal ? preview.Left : preview.Right) - original.Right;
                    resizeRatioHeight = (flipVertical ? preview.Bottom : preview.Top) - original.Top;
                    break;
                case ResizeAnchor.Right:
                    resizeRatioWidth = (flipHorizontal ? preview.Left : preview.Right) - original.Right;
                    resizeRatioHeight = 0;
                    break;
                case ResizeAnchor.BottomRight:
                    resizeRatioWidth = (flipHorizontal ? preview.Left : preview.Right) - original.Right;
                    resizeRatioHeight = (flipVertical ? preview.Top : preview.Bottom) - original.Bottom;
                    break;
                case ResizeAnchor.Bottom:
                    resizeRatioWidth = 0;
                    resizeRatioHeight = (flipVertical ? preview.Top : preview.Bottom) - original.Bottom;
                    break;
                case ResizeAnchor.BottomLeft:
                    resizeRatioWidth = (flipHorizontal ? preview.Right : preview.Left) - original.Left;
                    resizeRatioHeight = (flipVertical ? preview.Top : preview.Bottom) - original.Bottom;
                    break;
                case ResizeAnchor.Left:
                    resizeRatioWidth = (flipHorizontal ? preview.Right : preview.Left) - original.Left;
                    resizeRatioHeight = 0;
                    break;
                default:
                    break;
            }
            //分开来计算尺寸比例，确保之后resizeRatio换算resizeRect 是正确的
            if (original.Width == 0)
            {
                original.Width = 1;//当对象垂直或者水平线条时，输出inf导致死循环；
            }

            if (original.Height == 0)
            {
                original.Height = 1;
            }
            resizeRatio = new Size(resizeRatioWidth / original.Width, resizeRatioHeight / original.Height);
        }

        /// <summary>
        /// Stores a rectangle as the object's anchor points, according to its placement. Objects
        /// with a parent and objects from another sheet's drawing are ignored. On a chart sheet the
        /// work is handed to the chart object of the first shape.
        /// </summary>
        public void UpdateDrawingObjectAnchorPoints(DrawingObject drawingObject, ref Rectangle resizeRect)
        {
            if (drawingObject._parent != null)
                return;

            if (Worksheet.Drawing != this)
                return;

            if (Worksheet.Type == _WorksheetType.Chart)
            {
                var chart = _shapes._innerArray[0];
                var graphic = ((GraphicFrame)chart).GraphicObject as ChartObject;
                graphic.UpdateDrawingObjectAnchorPoints((Shape)drawingObject, ref resizeRect, false, true);
                return;
            }
            AnchorPoint origin = AnchorPoint.Origin;
            AnchorPoint tlPoint = drawingObject._startAnchorPoint;
            AnchorPoint brPoint = drawingObject._endAnchorPoint;
            // MoveAndSize turns both corners into cell anchors. Move anchors only the top-left
            // corner to a cell and stores the size as offsets in the end point. FreeFloating
            // stores both as plain offsets. Example: rect X 30, Y 40, width 100, height 50 under
            // FreeFloating gives start (0, 40, 0, 30) and end (0, 50, 0, 100).
            switch (drawingObject._placement)
            {
                case Placement.MoveAndSize:
                    tlPoint = MoveBy(origin, resizeRect.X, resizeRect.Y, 1.0);
                    brPoint = MoveBy(origin, resizeRect.Right, resizeRect.Bottom, 1.0);
                    break;
                case Placement.Move:
                    tlPoint = MoveBy(origin, resizeRect.X, resizeRect.Y, 1.0);
                    brPoint = new AnchorPoint(0, resizeRect.Height, 0, resizeRect.Width);
                    break;
                case Placement.FreeFloating:
                    tlPoint = new AnchorPoint(0, resizeRect.Y, 0, resizeRect.X);
                    brPoint = new AnchorPoint(0, resizeRect.Height, 0, resizeRect.Width);
                    break;
            }
            // The spatial tree is updated only when a tracked corner moves to another row or
            // column, the placement is not FreeFloating, and the object belongs to this drawing.
            // Changes to offsets alone just overwrite the fields in the else branch.
            bool needUpdateDrawingObjectTree = drawingObject.WorksheetDrawing == this && drawingObject._placement != Placement.FreeFloating && ((tlPoint.Row != drawingObject._startAnchorPoint.Row || tlPoint.Column != drawingObject._startAnchorPoint.Column) || (brPoint.Row != drawingObject._endAnchorPoint.Row || brPoint.Column != drawingObject._endAnchorPoint.Column));
            if (needUpdateDrawingObjectTree)
            {
                RTree<DrawingObject> tree = spatialIndex;
                switch (drawingObject.Placement)
                {
                    case Placement.MoveAndSize:
                        // Removal uses the old anchor points, so it must run before they are
                        // overwritten; the insert then uses the new ones.
                        tree.Remove(drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, drawingObject._endAnchorPoint.Column, drawingObject._endAnchorPoint.Row, ref drawingObject);
                        drawingObject._startAnchorPoint = tlPoint;
                        drawingObject._endAnchorPoint = brPoint;
                        tree.Insert(tlPoint.Column, tlPoint.Row, brPoint.Column, brPoint.Row, drawingObject);
                        break;
                    case Placement.Move:
                        // A Move object is indexed as a single cell, its top-left, because its end
                        // point holds a size rather than a cell.
                        tree.Remove(drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, ref drawingObject);
                        drawingObject._startAnchorPoint = tlPoint;
                        drawingObject._endAnchorPoint = brPoint;
                        tree.Insert(tlPoint.Column, tlPoint.Row, tlPoint.Column, tlPoint.Row, drawingObject);
                        break;
                }
            }
            else
            {
                drawingObject._startAnchorPoint = tlPoint;
                drawingObject._endAnchorPoint = brPoint;
            }
        }

        /// <summary>
        /// Converts imported anchors to the layout the placement expects, on worksheets only. By
        /// default it walks every object in _drawingObjects. Objects whose _anchor already matches
        /// their placement are left unchanged.
        /// </summary>
        internal void UpdateDrawingObjectsAnchorPointsAfterImport(DrawingObject[] array = null, int length = 0)
        {
            if (ownerWorksheet.Type != _WorksheetType.Worksheet)
            {
                return;
            }
            if (array == null)
            {
                array = this._drawingObjects._innerArray;
                length = this._drawingObjects.Length;
            }
            for (int i = 0; i < length; i++)
            {
                DrawingObject drawingObject = array[i];
                AnchorPoint tlPoint = drawingObject._startAnchorPoint;
                AnchorPoint brPoint = drawingObject._endAnchorPoint;
                switch (drawingObject._placement)
                {
                    case Placement.Move:
                        // A Move object imported with a two-cell anchor keeps its start cell, and
                        // its end point becomes the width and height between the two corners.
                        if (drawingObject._anchor != Placement.MoveAndSize)
                            continue;
                        GetDistance(ref tlPoint, ref brPoint, out double w, out double h);
                        drawingObject._endAnchorPoint = new AnchorPoint(0, h, 0, w);
                        continue;
                    case Placement.FreeFloating:
                        switch (drawingObject._anchor)
                        {
                            // A free-floating object imported with a two-cell anchor gets its
                            // start as the distance from the sheet origin, and its end as its
                            // size. The size is measured from the original start, because tlPoint
                            // still holds the imported value.
                            case Placement.MoveAndSize:
                                GetDistance(ref AnchorPoint.Origin, ref tlPoint, out double x, out double y);
                                drawingObject._startAnchorPoint = new AnchorPoint(0, y, 0, x);
                                GetDistance(ref tlPoint, ref brPoint, out double x2, out double y2);
                                drawingObject._endAnchorPoint = new AnchorPoint(0, y2, 0, x2);
                                continue;
                            case Placement.Move:
                                // A free-floating object imported with a one-cell anchor only
                                // needs its start converted, since its end already holds a size.
                                GetDistance(ref AnchorPoint.Origin, ref tlPoint, out double x3, out double y3);
                                drawingObject._startAnchorPoint = new AnchorPoint(0, y3, 0, x3);
                                continue;
                        }
                        continue;
                }
            }
        }

        /// <summary>
        /// Swaps a shape's width and height when its rotation is closer to 90 or 270 degrees than
        /// to 0 or 180. A rotation mirrored by exactly one flip is first turned into 360 minus the
        /// angle. p is the angle in 45-degree steps, so the swap covers [45, 135) and [225, 315).
        /// Example: 90 degrees gives p = 2, and a 100 x 40 rectangle becomes 40 x 100. Objects that
        /// are not shapes are left unchanged.
        /// </summary>
        public void CorrectDrawingObjectRectangle(DrawingObject drawingObject, ref Rectangle rect)
        {
            Shape shape = drawingObject as Shape;
            if (shape != null)
            {
                var transform = shape.ShapeProperties._transform2D;
                var flipHorizontal = transform._flipV != transform._flipH;
                var rotation = Math.Round(transform.Rotation, MidpointRounding.AwayFromZero);
                if (flipHorizontal)
                    rotation = 360 - GeometryHelper.ToPositiveDegree(rotation);

                var p = GeometryHelper.ToPositiveDegree(rotation) / 45;
                if ((1 <= p && p < 3) || (5 <= p && p < 7))
                {
                    var coordinates = rect.Rotate(Math.PI / 2);//SHAPE的边框Rotate
                    coordinates.MinMax(out var xmin, out var xmax, out var ymin, out var ymax);
                    rect = new Rectangle(xmin, ymin, xmax, ymax);
                }
            }
        }

        /// <summary>
        /// Clamps anchor points to the worksheet's row and column counts, and returns false on
        /// other sheet types. For Move and FreeFloating, the end point is a size. It is turned into
        /// a cell anchor from the corrected top-left corner, clamped, and then turned back into a
        /// width and height.
        /// </summary>
        private bool TryCorrectAnchorPoints(DrawingObject obj, ref AnchorPoint tlPoint, ref AnchorPoint brPoint)
        {
            Worksheet worksheet = ownerWorksheet;
            if (worksheet.Type != _WorksheetType.Worksheet)
            {
                return false;
            }
            bool result = false;
            int maxRows = worksheet.RowCount;
            int maxColumns = worksheet.ColumnCount;
            AnchorPoint lt;

            switch (obj._placement)
            {
                case Placement.MoveAndSize:
                    result = CorrectAnchorPoints(ref tlPoint, maxRows, maxColumns);
                    result |= CorrectAnchorPoints(ref brPoint, maxRows, maxColumns);
                    return result;
                case Placement.Move:
                    result = CorrectAnchorPoints(ref tlPoint, maxRows, maxColumns);
                    // When the corrected start is not a cell anchor, the size in the end point is
                    // left unchanged.
                    if (!tlPoint.IsAnchorPoint())
                        return result;
                    lt = tlPoint;
                    break;
                case Placement.FreeFloating:
                    // The free-floating offsets are made into a cell anchor so they can be
                    // clamped, then turned back into offsets from the origin.
                    lt = MoveBy(AnchorPoint.Origin, tlPoint.ColumnOffset, tlPoint.RowOffset, 1.0);
                    result = CorrectAnchorPoints(ref lt, maxRows, maxColumns);
                    GetDistance(ref AnchorPoint.Origin, ref lt, out double x, out double y);
                    tlPoint = new AnchorPoint(0, y, 0, x);
                    break;
                default:
                    return result;
            }
            AnchorPoint rb = MoveBy(lt, brPoint.ColumnOffset, brPoint.RowOffset, 1.0);
            result = CorrectAnchorPoints(ref rb, maxRows, maxColumns);
            Rectangle rect = GetRectangle(ref lt, ref rb, ref AnchorPoint.Origin);
            brPoint = new AnchorPoint(0, rect.Height, 0, rect.Width);
            return result;
        }

        /// <summary>
        /// Reattaches and repositions every connector, including those nested in composite shapes.
        /// Top-level connectors handle themselves, and composites are searched by the recursive
        /// overload; other objects are skipped.
        /// </summary>
        internal void AttachAndRelocateConnectors(bool autoLayout = true)
        {
            int len0 = _drawingObjects._size;
            var array0 = _drawingObjects._innerArray;
            for (var i = 0; i < len0; i++)
            {
                var obj = array0[i];
                var cnnShape = obj as ConnectionShape;
                if (cnnShape != null)
                {
                    cnnShape.AttachAndRelocateConnectors(autoLayout);
                    continue;
                }
                var compositeShape = obj as ICompositeShape;
                if (compositeShape != null)
                {
                    AttachAndRelocateConnectors(compositeShape, autoLayout);
                }
            }
        }
        /// <summary>
        /// Depth-first walk over a composite's children. Connectors are handled directly and nested
        /// composites are searched in turn, so connectors at any depth are reached.
        /// </summary>
        internal void AttachAndRelocateConnectors(ICompositeShape compositeShape, bool autoLayout = true)
        {
            var length = compositeShape.Count;
            for (int j = 0; j < length; j++)
            {
                var shape = compositeShape[j];
                var cnnShape = shape as ConnectionShape;
                if (cnnShape != null)
                {
                    cnnShape.AttachAndRelocateConnectors(autoLayout);
                    continue;
                }
                var compositeShape2 = shape as ICompositeShape;
                if (compositeShape2 != null)
                {
                    AttachAndRelocateConnectors(compositeShape2, autoLayout);
                }
            }
        }
        /// <summary>
        /// 根据旋转角度反转length & width,更新矩形边框；
        /// </summary>
        /// <param name="shapeRect">经过旋转后的矩形</param>
        /// <param name="radians">0～2pi之间的弧度</param>
        public void UpdateOriginalBoundary(ref Rectangle shapeRect, double radians = 0, bool autoLayouted = false)
        {
            // Replaces shapeRect with the bounding box of its rotated corners. When autoLayouted
            // is set, the rectangle is rotated by -radians. Otherwise radians is ignored and only
            // a rectangle taller than it is wide is turned by 90 degrees. Example: 40 x 100
            // becomes 100 x 40.
            double rotationRad = 0.0;
            if (autoLayouted) // 数据情形需要根据形状属性来判断
            {
                rotationRad = -radians;
            }
            else
            {
                if (shapeRect.Width < shapeRect.Height) //仅判断宽高情形
                    rotationRad = Math.PI / 2;
            }
            if (rotationRad != 0)
            {
                Point[] points = shapeRect.Rotate(rotationRad);
                points.MinMax(out var xMin, out var xMax, out var yMin, out var yMax);
                shapeRect = new Rectangle(xMin, yMin, xMax, yMax);
            }
        }

        /// <summary>
        /// Maps a dragged connector handle to the end it moves. A horizontal flip swaps the left
        /// and right corners and a vertical flip swaps the top and bottom ones. The final TopLeft
        /// means the begin end and BottomRight means the end. Every other handle, and any object
        /// that is not an IShape, gives BeginConnector. Example: both flips turn TopLeft into
        /// TopRight and then BottomRight, so EndConnector is returned.
        /// </summary>
        public ConnectorDirection GetConnectorDirection(IDrawingContext context, DrawingObject drawingObject, ResizeAnchor resize)//为Connector拖拽服务
        {
            ConnectorDirection connction = ConnectorDirection.BeginConnector;
            Rectangle drawingObjectRect = GetRectangle(context, drawingObject);
            IShape shape = drawingObject as IShape;
            if (shape != null)
            {
                var hasHorizontalFlip = shape.HorizontalFlip;
                var hasVerticalFlip = shape.VerticalFlip;
                if (hasHorizontalFlip)
                {
                    switch (resize)
                    {
                        case ResizeAnchor.TopLeft:
                            resize = ResizeAnchor.TopRight;
                            break;
                        case ResizeAnchor.TopRight:
                            resize = ResizeAnchor.TopLeft;
                            break;
                        case ResizeAnchor.BottomRight:
                            resize = ResizeAnchor.BottomLeft;
                            break;
                        case ResizeAnchor.BottomLeft:
                            resize = ResizeAnchor.BottomRight;
                            break;
                    }
                }
                if (hasVerticalFlip)
                {
                    switch (resize)
                    {
                        case ResizeAnchor.TopLeft:
                            resize = ResizeAnchor.BottomLeft;
                            break;
                        case ResizeAnchor.TopRight:
                            resize = ResizeAnchor.BottomRight;
                            break;
                        case ResizeAnchor.BottomRight:
                            resize = ResizeAnchor.TopRight;
                            break;
                        case ResizeAnchor.BottomLeft:
                            resize = ResizeAnchor.TopLeft;
                            break;
                    }
                }
                if (resize == ResizeAnchor.TopLeft)
                    return ConnectorDirection.BeginConnector;
                if (resize == ResizeAnchor.BottomRight)
                    return ConnectorDirection.EndConnector;
            }
            return connction;
        }

        /// <summary>
        /// Returns the position of a handle on rect, shifted by tw and th. Edge handles sit at the
        /// midpoint of their edge, and the offset on that centered axis is ignored. An unknown
        /// handle gives the default point.
        /// </summary>
        private Point GetResizeAnchorPoint(Rectangle rect, ResizeAnchor resizeAnchor, double tw = 0, double th = 0)
        {
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                    return new Point(rect.Left + tw, rect.Top + th);
                case ResizeAnchor.Top:
                    return new Point((rect.Right + rect.Left) / 2, rect.Top + th);
                case ResizeAnchor.TopRight:
                    return new Point(rect.Right + tw, rect.Top + th);
                case ResizeAnchor.Right:
                    return new Point(rect.Right + tw, (rect.Bottom + rect.Top) / 2);
                case ResizeAnchor.BottomRight:
                    return new Point(rect.Right + tw, rect.Bottom + th);
                case ResizeAnchor.Bottom:
                    return new Point((rect.Right + rect.Left) / 2, rect.Bottom + th);
                case ResizeAnchor.BottomLeft:
                    return new Point(rect.Left + tw, rect.Bottom + th);
                case ResizeAnchor.Left:
                    return new Point(rect.Left + tw, (rect.Bottom + rect.Top) / 2);
                default:
                    return default(Point);
            }
        }

        /// <summary>
        /// Returns the point that stays fixed while a handle is dragged: the opposite corner for a
        /// corner handle, and the midpoint of the opposite edge for an edge handle.
        /// </summary>
        private Point GetOppositeAnchorPoint(Rectangle rect, ResizeAnchor resizeAnchor)
        {
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                    return new Point(rect.Right, rect.Bottom);
                case ResizeAnchor.Top:
                    return new Point((rect.Right + rect.Left) / 2, rect.Bottom);
                case ResizeAnchor.TopRight:
                    return new Point(rect.Left, rect.Bottom);
                case ResizeAnchor.Right:
                    return new Point(rect.Left, (rect.Bottom + rect.Top) / 2);
                case ResizeAnchor.BottomRight:
                    return new Point(rect.Left, rect.Top);
                case ResizeAnchor.Bottom:
                    return new Point((rect.Right + rect.Left) / 2, rect.Top);
                case ResizeAnchor.BottomLeft:
                    return new Point(rect.Right, rect.Top);
                case ResizeAnchor.Left:
                    return new Point(rect.Right, (rect.Bottom + rect.Top) / 2);
                default:
                    return default(Point);
            }
        }

        #endregion QueryPaintObjects
    }
}
