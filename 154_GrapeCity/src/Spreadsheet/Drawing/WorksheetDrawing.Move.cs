/*
 * Moves and resizes drawing objects on a worksheet or chart sheet by pixel offsets, which are
 * stored as row and column anchor points. The MoveBy overloads first ask CanMove whether the
 * offset keeps the objects within bounds. Each object is then moved in one of three ways: through
 * its composite root, through the first shape for legacy objects, or through MoveByInternal, which
 * shifts anchor points with the ref MoveBy and re-indexes the spatial tree.
 * ShouldRefineAnchorAfterMove then checks whether the moved bounds spill outside their cells, and
 * one extra pass applies any correction. MoveOrLayoutConnector re-routes or drags connectors
 * attached to moved shapes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IDropDowns, ICheckBoxes, ISpinners, IListBoxes, IOptionButtons, IGroupBoxes, ILabels, IScrollBars, ISlicers
    {
        /// <summary>
        /// Keeps a resized object in place by shifting it sideways after the resize, so the net
        /// horizontal shift of the resize rectangle is undone. Objects with no parent are handled
        /// one by one. Group children are handled as one union, and only when they are not inside a
        /// chart; otherwise nothing is moved.
        /// </summary>
        private void ResizeObjectsAlongAnchor(DrawingObject drawingObject, DrawingObject[] drawingObjects, ResizeAnchor anchor, Size size, bool autoSquareValue, bool playginAxis)
        {
            // With no list given, the single object is the only one processed.
            if (drawingObjects == null)
                drawingObjects = [drawingObject];
            // The reference rotation comes from the object being dragged, and each other object's
            // rotation is measured relative to it.
            double num1 = drawingObject is Shape shape ? shape.Rotation : 0.0;
            if (drawingObject.Parent == null)
            {
                int index = 0;
                for (; index < drawingObjects.Length; ++index)
                {
                    // Each entry is cast to Shape below, so every element must be a Shape.
                    var drawingObject1 = drawingObjects[index];
                    Rectangle rectangle1 = GetRectangle(null, drawingObject1, false);
                    double rotation = ((Shape)drawingObject1).Rotation;
                    double num2 = rotation - num1;
                    ResizeAnchor anchor1;
                    Size scale;
                    // The drag anchor and scale are turned into the frame of this object's
                    // relative rotation, so that a rotated shape grows along its own axes.
                    NormalizeResizeAnchor(anchor, size, num2, out anchor1, out scale);
                    Rectangle resizeRectangle = GetResizeRectangle(drawingObject, drawingObject1, anchor1, scale, autoSquareValue, true, true, false, false, playginAxis, 1.0);
                    // On the alternative axis the resize rectangle is scaled by 0.5 horizontally
                    // and 1.0 vertically before the shift is measured.
                    if (playginAxis)
                        resizeRectangle.Scale(0.5, 1.0);
                    // This sums how far the right and left edges moved and negates it. Example:
                    // right edge 10 further out, left edge unchanged, gives -10, which moves the
                    // root back by 10.
                    double horizontal = -(resizeRectangle.Right - rectangle1.Right + resizeRectangle.Left - rectangle1.Left);
                    MoveByInternal(drawingObject1.Root, horizontal, 0.0, true);
                }
            }
            else if (drawingObjects[0].FindChartShape() == null)
            {
                // The root must be a GroupShape here. Its rectangle's location is reset to zero so
                // that child rectangles are computed in the group's local space.
                GroupShape root = (GroupShape)drawingObject.Root;
                Rectangle rectangle1 = GetRectangle(null, root, false);
                rectangle1.Location = new Point();
                // Only leaf shapes are collected, so nested groups are flattened, and there must
                // be at least one child.
                Shape[] childrenShapes = GetChildrenShapes(root);
                Rectangle rectangle2 = ((DrawingObject)root).CalculateRect(null, childrenShapes[0], rectangle1);
                // Only selected children are resized; unselected ones still count, unchanged, in
                // the union.
                if (childrenShapes[0].Selected)
                {
                    double num2 = childrenShapes[0].Rotation - num1;
                    ResizeAnchor anchor1;
                    Size scale;
                    NormalizeResizeAnchor(anchor, size, num2, out anchor1, out scale);
                    // The child's new size comes from its current size times the normalized scale,
                    // and the ref overload of GetResizeRectangle may adjust anchor, width and
                    // height.
                    double width = rectangle2.Width * scale.Width;
                    double height = rectangle2.Height * scale.Height;
                    rectangle2 = GetResizeRectangle(childrenShapes[0], rectangle2, ref anchor1, ref width, ref height, autoSquareValue, true, true, false, playginAxis, 1.0, false);
                }
                CorrectDrawingObjectRectangle(childrenShapes[0], ref rectangle2);
                for (int index = 1; index < childrenShapes.Length; ++index)
                {
                    Rectangle rectangle3 = ((DrawingObject)root).CalculateRect(null, childrenShapes[index], rectangle1);
                    if (childrenShapes[index].Selected)
                    {
                        double num2 = childrenShapes[index].Rotation - num1;
                        ResizeAnchor anchor1;
                        Size scale;
                        NormalizeResizeAnchor(anchor, size, num2, out anchor1, out scale);
                        double width = rectangle3.Width * scale.Width;
                        double height = rectangle3.Height * scale.Height;
                        rectangle3 = GetResizeRectangle(childrenShapes[index], rectangle3, ref anchor1, ref width, ref height, autoSquareValue, true, true, false, playginAxis, 1.0, false);
                    }
                    CorrectDrawingObjectRectangle(childrenShapes[index], ref rectangle3);
                    // The union grows to cover every child's corrected rectangle, giving the new
                    // extent of the whole group.
                    rectangle2.Union(rectangle3);
                }
                if (playginAxis)
                    rectangle2.Scale(0.5, 1.0);
                // This compares the union with the group's local width. Example: group width 100,
                // union from 0 to 110 gives -(110 - 100 + 0) = -10.
                double horizontal = -(rectangle2.Right - rectangle1.Width + rectangle2.Left);
                MoveByInternal(drawingObject.Root, horizontal, 0.0, true);
            }
        }

        /// <summary>
        /// Moves the edges named by the anchor by the given offsets while keeping the opposite
        /// edges fixed. When an edge is dragged past the opposite one, the rectangle flips, and
        /// each side is kept at a minimum of 5.
        /// </summary>
        private void ResizeRectangleByAnchor(ref Rectangle rect, ResizeAnchor resizeAnchor, double xOffset, double yOffset)
        {
            double x = rect.X;
            double y = rect.Y;
            double width = rect.Width;
            double height = rect.Height;
            // Pure Top and Bottom anchors match no case here, so the width stays unchanged.
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.BottomLeft:
                case ResizeAnchor.Left:
                    // Left anchors move the left edge, so a positive offset shrinks the width.
                    // Example: X=10, width 20, offset 5 gives X=15, width 15.
                    width -= xOffset;
                    if (width <= 0.0)
                    {
                        // The left edge crossed the right edge, and the right edge becomes the new
                        // left. Example: X=10, width 20, offset 25 gives width -5, so X=30 and
                        // width 5.
                        x = rect.Right;
                        width = Math.Max(-width, 5.0);
                    }
                    else
                    {
                        x += xOffset;
                        width = Math.Max(width, 5.0);
                    }
                    break;
                case ResizeAnchor.TopRight:
                case ResizeAnchor.Right:
                case ResizeAnchor.BottomRight:
                    // Right anchors move the right edge. Example: X=10, width 20, offset -30 gives
                    // width -10, so X=0 and width 10.
                    width += xOffset;
                    if (width <= 0.0)
                    {
                        x = rect.X + width;
                        width = Math.Max(-width, 5.0);
                    }
                    else if (width < 5.0)
                        width = 5.0;
                    break;
            }
            // Pure Left and Right anchors match no case here, so the height stays unchanged.
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                case ResizeAnchor.Top:
                case ResizeAnchor.TopRight:
                    height -= yOffset;
                    if (height <= 0.0)
                    {
                        // The top edge crossed the bottom edge, so the old bottom becomes the new
                        // top, as in the horizontal flip above.
                        y = rect.Bottom;
                        height = Math.Max(-height, 5.0);
                        break;
                    }
                    y += yOffset;
                    height = Math.Max(height, 5.0);
                    break;
                case ResizeAnchor.BottomRight:
                case ResizeAnchor.Bottom:
                case ResizeAnchor.BottomLeft:
                    height += yOffset;
                    if (height <= 0.0)
                    {
                        // A negative height means the bottom edge went above the top edge, so the
                        // new top is the old top plus that negative height.
                        y = rect.Y + height;
                        height = Math.Max(-height, 5.0);
                        break;
                    }
                    if (height < 5.0)
                    {
                        height = 5.0;
                        break;
                    }
                    break;
            }
            // The Rectangle constructor receives left, top, right and bottom, so width and height
            // are converted back into edges.
            rect = new Rectangle(x, y, x + width, y + height);
        }


        /// <summary>
        /// Pulls the rectangle inside the worksheet.
        /// </summary>
        /// <param name="rect">The rectangle to pull.</param>
        public void PullRectangleInsideLayout(ref Rectangle rect)
        {
            // On a chart sheet the rectangle is clamped edge by edge to the sheet bounds measured
            // at scale 1.
            if (Worksheet.Type == _WorksheetType.Chart)
            {
                var chart = (ChartObject)((GraphicFrame)_drawingObjects._innerArray[0]).GraphicObject;
                GetBoundsForChartSheet(1.0, out var width, out var height);
                var rect2 = new Rectangle(0.0, 0.0, width, height);
                rect.left = Math.Max(rect.left, 0);
                rect.top = Math.Max(rect.top, 0);
                rect.right = Math.Min(rect.right, rect2.Width);
                rect.bottom = Math.Min(rect.bottom, rect2.Height);
            }
            else 
            {
                double num1, num2;
                // On a worksheet the rectangle is shifted back inside its cells by the correction
                // that ShouldRefineAnchorAfterMove reports. Left and top are then kept
                // non-negative, and width and height are never left negative.
                if (ShouldRefineAnchorAfterMove(rect.left, rect.top, rect.right, rect.bottom, out num1, out num2))
                {
                    rect.left += num1;
                    rect.top += num2;
                    rect.right += num1;
                    rect.bottom += num2;
                    if (rect.left < 0.0)
                        rect.left = 0.0;
                    if (rect.top < 0.0)
                        rect.top = 0.0;
                    if (rect.Width < 0.0)
                        rect.Width = 0.0;
                    if (rect.Height < 0.0)
                        rect.Height = 0.0;
                }
            }
        }
        /// <summary>
        /// Reports whether moving the objects by the offsets keeps them within bounds. The offsets
        /// are passed by ref and may change: they are mirrored for right-to-left group children,
        /// and they are corrected when refineInvalidData is set. The first object decides whether
        /// the chart rule or the cell rule applies.
        /// </summary>
        internal bool CanMove(DrawingObject[] drawingObjects, ref double horizontal,ref double vertical, bool isRightToLeft, bool applyDisplayFormulas, double zoomFactor, bool refineInvalidData = false)
        {
            int length = drawingObjects.Length;
            Shape shape = drawingObjects[0].FindChartShape();
            // Group children outside charts are laid out mirrored in right-to-left mode, so the
            // horizontal offset is negated. The caller also sees this change, even when false is
            // returned.
            if (isRightToLeft && drawingObjects[0]._parent != null && shape == null)
                horizontal = -horizontal;
            Rectangle unionRectangle = GetUnionRectangle(drawingObjects, drawingObjects.Length, applyDisplayFormulas, zoomFactor, isRightToLeft);
            // Shapes inside a chart must stay entirely within the chart's area. That area is the
            // chart sheet bounds, or the anchored rectangle of the chart shape.
            if (shape != null)
            {
                Rectangle rectangle;
                if (Worksheet.Type == _WorksheetType.Chart)
                {
                    GetBoundsForChartSheet(1.0, out var width, out var height);
                    rectangle = new Rectangle(0.0, 0.0, width, height);
                }
                else
                    rectangle = GetRectangleFromAnchorPoints(null, shape, applyDisplayFormulas, true, zoomFactor);
                return unionRectangle.X + horizontal >= rectangle.X && unionRectangle.Right + horizontal <= rectangle.Right && unionRectangle.Y + vertical >= rectangle.Y && unionRectangle.Bottom + vertical <= rectangle.Bottom;
            }
            else
            {
                double num1, num2;
                // For cell-anchored objects the moved bounds are tested against their cells. A
                // needed correction is either folded into the offsets, for UI moves, or makes the
                // move fail.
                if (ShouldRefineAnchorAfterMove(unionRectangle.X + horizontal, unionRectangle.Y + vertical, unionRectangle.Right + horizontal, unionRectangle.Bottom + vertical, out num1, out num2, zoomfactor: zoomFactor))
                {
                    if (refineInvalidData)
                    {
                        // Example: a move that would push the bottom 15 pixels past its row gets
                        // vertical reduced by 15 and is allowed.
                        horizontal += num1;
                        vertical += num2;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Gets the paint area for the given shape.
        /// </summary>
        public virtual Rectangle GetPaintRect(DrawingObject shape, out double zoomScale)
        {
            // The paint rectangle is the anchored rectangle at the view's display-formula setting,
            // with no extra zoom.
            zoomScale = 1.0;
            return GetRectangleFromAnchorPoints(null, shape, Worksheet._view.DisplayFormulas);
        }

        /// <summary>
        /// Moves a set of drawing objects, or the current processing set when none is given, by
        /// pixel offsets. After the first pass it checks whether the union bounds left their cells;
        /// if so, the loop runs once more with the correction as the offsets. Chart shapes are
        /// never corrected this way.
        /// </summary>
        internal void MoveBy(DrawingObject[] drawingObjects, double horizontal, double vertical, bool skipConnectedConnectors, bool isUIAction, bool applyDisplayFormulas = false, bool isRightToLeft = false, bool autoDetachConnector = true)
        {
            int length;
            if (drawingObjects != null)
                length = drawingObjects.Length;
            else
            {
                var processingDrawingObjects = GetProcessingDrawingObjects(false);
                drawingObjects = processingDrawingObjects;
                if (drawingObjects == null)
                    return;
                length = drawingObjects.Length;
            }
            // UI actions let CanMove correct the offsets instead of cancelling. Other callers get
            // no move at all when the offsets would leave the cells.
            if (!CanMove(drawingObjects, ref horizontal, ref vertical, isRightToLeft, applyDisplayFormulas, 1, refineInvalidData: isUIAction))
                return;
            // In right-to-left mode the selected children are also moved horizontally through
            // MoveSelectedChildren before the main pass.
            if (isRightToLeft)
                MoveSelectedChildren(drawingObjects, horizontal, 0.0);
            // The starting bounds are captured once. Later iterations advance them by the applied
            // offsets instead of measuring again.
            Rectangle unionRectangle1 = GetUnionRectangle(drawingObjects, length, applyDisplayFormulas);
            double x1 = unionRectangle1.X;
            double y = unionRectangle1.Y;
            double right = unionRectangle1.Right;
            double bottom = unionRectangle1.Bottom;
            bool shouldSkipMoveWithRefinedOffsets = drawingObjects[0].FindChartShape() != null;
            while (true)
            {
                HashSet<GroupShape> hashSet = new HashSet<GroupShape>();
                // Connectors joined at both ends are not moved directly; they are collected and
                // re-laid out after all the other shapes have moved.
                DynamicArray<ConnectionShape> dynamicArray = new DynamicArray<ConnectionShape>(0);
                for (int index = 0; index < length; ++index)
                {
                    ConnectionShape shape1;
                    if (skipConnectedConnectors)
                    {
                        shape1 = drawingObjects[index] as ConnectionShape;
                        if (shape1 != null && shape1.IsBeginConnected() && shape1.IsEndConnected())
                        {
                            dynamicArray.Add(shape1);
                            continue;
                        }
                    }
                    Shape childShape = drawingObjects[index] as Shape;
                    double horizontal1 = horizontal;
                    double vertical1 = vertical;
                    // For UI moves, a shape's CanMove setting can cancel the move or limit it to
                    // one axis. Programmatic moves ignore it.
                    if (isUIAction && childShape != null)
                    {
                        switch (childShape.CanMove)
                        {
                            case Moving.None:
                                continue;
                            case Moving.Horizontal:
                                vertical1 = 0.0;
                                break;
                            case Moving.Vertical:
                                horizontal1 = 0.0;
                                break;
                        }
                    }
                    DrawingObject root = drawingObjects[index].Root;
                    // Children of composite shapes are moved through their root, which refreshes
                    // the UI. Groups that hold the selection are collected so their anchors can be
                    // recalculated once after the loop.
                    if (root != drawingObjects[index] && root is ICompositeShape compositeShape)
                    {
                        compositeShape.Move(childShape, horizontal1, vertical1, applyDisplayFormulas);
                        root.NotifyUI(false, true);
                        if (childShape._parent is GroupShape)
                        {
                            var targetSelectedShape = FindTargetSelectedShape(childShape);
                            if (targetSelectedShape is GroupShape)
                                hashSet.Add((GroupShape)targetSelectedShape);
                        }
                        if (autoDetachConnector)
                        {
                            // A moved child connector keeps only ends attached to shapes that are
                            // themselves selected. Ends attached to unselected shapes are
                            // disconnected.
                            if (childShape is ConnectionShape connectionShape)
                            {
                                if (connectionShape._beginConnectionPoint._shape != null && !connectionShape._beginConnectionPoint._shape.Selected)
                                    connectionShape.BeginDisconnect();
                                if (connectionShape._endConnectionPoint._shape != null && !connectionShape._endConnectionPoint._shape.Selected)
                                    connectionShape.EndDisconnect();
                            }
                        }
                    }
                    else if (drawingObjects[index].IsLegacy)
                        ((ICompositeShape)_shapes._innerArray[0]).Move((Shape)drawingObjects[index], horizontal1, vertical1, applyDisplayFormulas);
                    else
                        MoveByInternal(drawingObjects[index], horizontal1, vertical1, isUIAction, applyDisplayFormulas);
                }

                int count1 = dynamicArray._size;
                if (count1 != 0)
                {
                    ConnectionShape[] innerArray = dynamicArray._innerArray;
                    for (int index = 0; index < count1; ++index)
                        innerArray[index].AutoLayout(true, applyDisplayFormulas, true);
                }
                // Only groups whose transform was dirtied by the moves are recalculated and
                // repainted.
                foreach (var shape in hashSet)
                {
                    if (shape.IsDirtyTransform)
                    {
                        shape.RecalculateAnchorPoint(true, applyDisplayFormulas, true);
                        shape.NotifyUI(true, true);
                    }
                }
                // Chart shapes stop after one pass, and so does every object on the corrective
                // second pass.
                if (shouldSkipMoveWithRefinedOffsets)
                    return;
                // This advances the remembered bounds by the applied offsets and asks whether they
                // now spill outside their cells. If so, horizontal and vertical are overwritten
                // with the correction, and the loop moves every object again by it.
                if (!ShouldRefineAnchorAfterMove(x1 += horizontal, y += vertical, right += horizontal, bottom += vertical, out horizontal, out vertical))
                    return;
                right += horizontal;
                bottom += vertical;
                shouldSkipMoveWithRefinedOffsets = true;
                length = drawingObjects.Length;
            }
        }

        /// <summary>
        /// Maps the minimum and maximum pixel corners to anchor points from the origin and returns
        /// the shift needed to bring them back inside their cells. Example: row size 20 with an end
        /// offset of 35 gives vertical -15. When the end fits but the start offset is -4, vertical
        /// is +4. The end edge is checked first, so only one side per axis is corrected.
        /// </summary>
        internal bool ShouldRefineAnchorAfterMove(
          double newMinX,
          double newMinY,
          double newMaxX,
          double newMaxY,
          out double horizontal,
          out double vertical,
          double zoomfactor = 1.0)
        {
            AnchorPoint point1 = MoveBy(AnchorPoint.Origin, newMinX, newMinY, zoomfactor);
            AnchorPoint point2 = MoveBy(AnchorPoint.Origin, newMaxX, newMaxY, zoomfactor);
            horizontal = 0.0;
            vertical = 0.0;
            int size;
            if (point2.RowOffset > (size = ownerWorksheet._layoutManager._rowAxis.GetSize(point2.Row)))
                vertical = size - point2.RowOffset;
            else if (point1.RowOffset < 0.0)
                vertical = -point1.RowOffset;
            if (point2.ColumnOffset > (size = ownerWorksheet._layoutManager._columnAxis.GetSize(point2.Column)))
                horizontal = size - point2.ColumnOffset;
            else if (point1.ColumnOffset < 0.0)
                horizontal = -point1.ColumnOffset;
            // True whenever either axis needs a correction.
            return vertical != 0.0 || horizontal != 0.0;
        }

        /// <summary>
        /// Moves one drawing object, then measures its real bounds again. If they spill outside
        /// their cells, it moves once more by the correction, so at most two passes run.
        /// </summary>
        internal void MoveBy(
          DrawingObject drawingObject,
          double horizontal,
          double vertical,
          bool applyDisplayFormulas = false, bool isUIAction = false)
        {
            bool skipMovementWithRefinedOffsets = false;
            if (!CanMove(new DrawingObject[] { drawingObject }, ref horizontal, ref vertical, false, applyDisplayFormulas, 1, isUIAction))
                return;
            while (true)
            {
                DrawingObject root = drawingObject.Root;
                // Children of composite shapes move through their root; top-level objects go
                // through MoveByInternal with correction of their anchor parameters.
                if (root != drawingObject && root is ICompositeShape compositeShape && drawingObject is Shape childShape)
                {
                    compositeShape.Move(childShape, horizontal, vertical, applyDisplayFormulas);
                    int count = childShape.Connectors.Length;
                    if (count > 0)
                    {
                        for (int index = 0; index < count; ++index)
                        {
                            ConnectionShape connector = childShape.Connectors[index];
                            if (connector.IsBeginConnected())
                                connector.IsEndConnected();
                        }
                    }
                }
                else
                    MoveByInternal(drawingObject, horizontal, vertical, true, applyDisplayFormulas);
                Rectangle unionRectangle = GetUnionRectangle(new DrawingObject[] { drawingObject }, 1, applyDisplayFormulas);
                double x = unionRectangle.X;
                double y= unionRectangle.Y;
                double right = unionRectangle.Right;
                double bottom = unionRectangle.Bottom;
                // On the second pass the flag is already set, so the loop ends without checking
                // again.
                if (skipMovementWithRefinedOffsets || !ShouldRefineAnchorAfterMove(x, y, right, bottom, out horizontal, out vertical))
                    return;
                skipMovementWithRefinedOffsets = true;
            }
        }

        /// <summary>
        /// Shifts an object's anchor points by pixel offsets according to its anchor and placement
        /// mode. It keeps the spatial index in step for top-level objects, and then disconnects or
        /// drags connectors.
        /// </summary>
        internal void MoveByInternal(DrawingObject drawingObject, double horizontal, double vertical, bool correctParameters, bool applyDisplayFormulas = false, double zoomFactor = 1.0)
        {
            InvalidateLayout(drawingObject, false, false);
            // The old anchors are copied first so that the spatial index entry can be removed
            // under the cells it was filed under.
            var startAnchorPoint = drawingObject._startAnchorPoint;
            var endAnchorPoint = drawingObject._endAnchorPoint;
            bool value;
            switch (drawingObject._anchor)
            {
                // Move-and-size objects shift both anchors. The single | evaluates both MoveBy
                // calls, so the end anchor moves even when the start anchor's cell changes.
                case Placement.MoveAndSize when drawingObject._placement == Placement.MoveAndSize:
                    if (correctParameters)
                        TryCorrectAnchorPoints(drawingObject, ref drawingObject._startAnchorPoint, ref drawingObject._endAnchorPoint);
                    value = MoveBy(ref drawingObject._startAnchorPoint, horizontal, vertical, zoomFactor, applyDisplayFormulas) | MoveBy(ref drawingObject._endAnchorPoint, horizontal, vertical, zoomFactor, applyDisplayFormulas);
                    break;
                // Objects that move but do not resize shift only the start anchor, after it is
                // corrected against the sheet's row and column counts.
                case Placement.MoveAndSize when drawingObject._placement == Placement.Move:
                case Placement.Move when drawingObject._placement != Placement.FreeFloating:
                    if (correctParameters)
                        CorrectAnchorPoints(ref drawingObject._startAnchorPoint, ownerWorksheet._rowCount, ownerWorksheet._columnCount);
                    value = MoveBy(ref drawingObject._startAnchorPoint, horizontal, vertical, zoomFactor, applyDisplayFormulas);
                    break;
                // Free-floating objects hold an absolute pixel position in the start offsets. That
                // position is turned into a cell anchor, moved, and converted back to a distance
                // from the origin. The result is never reported as a cell change, so the index is
                // not touched.
                default:
                    value = false;
                    var point = AnchorPoint.Origin;
                    MoveBy(ref point, drawingObject._startAnchorPoint.ColumnOffset, drawingObject._startAnchorPoint.RowOffset, 1.0, false);
                    MoveBy(ref point, horizontal, vertical, zoomFactor, applyDisplayFormulas);
                    GetDistance(ref AnchorPoint.Origin, ref point, out var horizontal1, out var vertical1, 1.0, 1.0);
                    drawingObject._startAnchorPoint.ColumnOffset = horizontal1;
                    drawingObject._startAnchorPoint.RowOffset = vertical1;
                    break;
            }
            // Only top-level objects whose anchor crossed into another cell are re-filed.
            // Move-and-size objects cover their full cell range, and Move objects cover only their
            // start cell.
            if (value && drawingObject._parent == null)
            {
                RTree<DrawingObject> tree = spatialIndex;
                switch (drawingObject._placement)
                {
                    case Placement.MoveAndSize:
                        tree.Remove(startAnchorPoint.Column, startAnchorPoint.Row, endAnchorPoint.Column, endAnchorPoint.Row, drawingObject);
                        tree.Insert(drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, drawingObject._endAnchorPoint.Column, drawingObject._endAnchorPoint.Row, drawingObject);
                        break;
                    case Placement.Move:
                        tree.Remove(startAnchorPoint.Column, startAnchorPoint.Row, startAnchorPoint.Column, startAnchorPoint.Row, drawingObject);
                        tree.Insert(drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, drawingObject._startAnchorPoint.Column, drawingObject._startAnchorPoint.Row, drawingObject);
                        break;
                }
            }
            if (drawingObject is ConnectionShape connectionShape)
            {
                // Unlike the array MoveBy, this checks whether the connected shape's root is
                // selected, so a connector keeps ends attached to any shape inside a selected
                // group.
                if (connectionShape._beginConnectionPoint._shape != null && !connectionShape._beginConnectionPoint._shape.Root.Selected)
                    connectionShape.BeginDisconnect();
                if (connectionShape._endConnectionPoint._shape != null && !connectionShape._endConnectionPoint._shape.Root.Selected)
                {
                    connectionShape.EndDisconnect();
                }
            }
            else
            {
                if (!(drawingObject is Shape shape))
                    return;
                MoveOrLayoutConnector(shape, horizontal, vertical, applyDisplayFormulas);
            }
        }

        /// <summary>
        /// Walks a group down to its leaves and moves or re-routes the connectors of each leaf.
        /// Nested groups recurse, and leaves use the overload with moveChild set to false.
        /// </summary>
        internal void MoveOrLayoutConnector(Shape shape, double horizontal, double vertical, bool applyDisplayFormulas = false)
        {
            if (shape is GroupShape groupShape)
            {
                int count = groupShape._childShapes._size;
                Shape[] innerArray = groupShape._childShapes._innerArray;
                for (int index = 0; index != count; ++index)
                {
                    Shape childShape = innerArray[index];
                    if (childShape is GroupShape)
                        MoveOrLayoutConnector(childShape, horizontal, vertical, applyDisplayFormulas);
                    else
                        MoveOrLayoutConnector(childShape, horizontal, vertical, false, applyDisplayFormulas);
                }
            }
            else
                MoveOrLayoutConnector(shape, horizontal, vertical, false, applyDisplayFormulas);
        }

        /// <summary>
        /// For each connector of the shape, this acts only when moveChild is set or when the
        /// connector and the shape belong to different selected targets. Connectors inside the same
        /// selection are moved with that selection instead.
        /// </summary>
        internal void MoveOrLayoutConnector(
          Shape shape,
          double horizontal,
          double vertical,
          bool moveChild,
          bool applyDisplayFormulas = false, bool updateParentBoundary = true)
        {
            int count = shape.Connectors.Length;
            if (count == 0)
                return;
            IReadonlyArray<ConnectionShape> connectors = shape.Connectors;
            for (int index = 0; index != count; ++index)
            {
                if (moveChild || FindTargetSelectedShape(shape) != FindTargetSelectedShape(connectors[index]))
                {
                    Shape beginConnectedShape = connectors[index]._beginConnectionPoint._shape;
                    Shape endConnectedShape = connectors[index]._endConnectionPoint._shape;
                    // A connector joined at both ends and not itself selected is re-routed between
                    // the current rectangles of its two shapes. On a chart sheet those rectangles
                    // come from the chart sheet bounds.
                    if (beginConnectedShape != null && endConnectedShape != null)
                    {
                        if (!connectors[index].Selected)
                        {
                            Rectangle startRect;
                            if (Worksheet.Type == _WorksheetType.Chart)
                                startRect = GetShapeRectInChartSheet(beginConnectedShape);
                            else
                                startRect = GetRectangleFromAnchorPoints(null, beginConnectedShape, applyDisplayFormulas);
                            Rectangle endRect;
                            if (Worksheet.Type == _WorksheetType.Chart)
                                endRect = GetShapeRectInChartSheet(endConnectedShape);
                            else 
                                endRect = GetRectangleFromAnchorPoints(null, endConnectedShape, applyDisplayFormulas);
                            connectors[index].AutoLayout(startRect, endRect, true, updateParentBoundary, applyDisplayFormulas, true, null);
                        }
                    }
                    else if (!connectors[index].Selected && FindTargetSelectedShape(connectors[index]) != FindTargetSelectedShape(shape) | moveChild)
                        MoveBy(new ConnectionShape[] { connectors[index] }, horizontal, vertical, false, false, applyDisplayFormulas, false, false);
                }
            }
        }

        /// <summary>
        /// Helper method to get the rectangle of the shape in the chart worksheet.
        /// </summary>
        /// <param name="shape"><see cref="Shape"/> to locate.</param>
        /// <param name="dpiScale">The scaling of the DPI.</param>
        /// <returns>Rectangle of the shape.</returns>
        internal Rectangle GetShapeRectInChartSheet(Shape shape, int dpiScale = 1)
        {
            // The shape's rectangle is computed relative to the first shape on the sheet, across
            // the whole chart sheet at the given DPI scale.
            GetBoundsForChartSheet(dpiScale, out var width, out var height);
            return ((DrawingObject)GetShape(0)).CalculateRect(null, shape, new Rectangle(0.0, 0.0, width, height));
        }

        /// <summary>
        /// Gets the union rectangle of the given draiwng objects.
        /// </summary>
        /// <param name="drawingObjects">The drawing objects to union.</param>
        /// <param name="length">The dimension of the array to enumerate (from the starting index 0).</param>
        /// <param name="displayFormulas">Whether display formulas.</param>
        /// <param name="zoomFactor">The zoom factor of chart.</param>
        /// <returns>The union rectangle of the given drawing objects.</returns>
        public Rectangle GetUnionRectangle(DrawingObject[] drawingObjects, int length, bool displayFormulas = false, double zoomFactor = 1.0, bool isRightToLeft = false)
        {
            // The bounds start at the extremes of the int range, so the first object replaces
            // them. With length 0 the result keeps these values, and its left lies beyond its
            // right.
            double a = 2.147483647E+09;
            double b = 2.147483647E+09;
            double c = -2147483648.0;
            double d = -2147483648.0;
            for (int index = 0; index < length; ++index)
            {
                double angle = ((IShape)drawingObjects[index]).Rotation;
                // Each of the first length entries is cast to Shape, so all of them must be
                // shapes.
                Shape shape = (Shape)drawingObjects[index];
                Shape shapeFromChart = shape.FindChartShape();
                Rectangle r;
                // Right-to-left group children outside charts are mirrored inside their root.
                // Example: root from 100 to 300 and child local right 60 place the child's X at
                // 300 - 60 = 240, and the root's top is added to Y.
                if (isRightToLeft && shape._parent != null && shapeFromChart == null)
                {
                    Rectangle rectangleFromAnchorPoints = GetRectangleFromAnchorPoints(null, shape.Root, displayFormulas, true, zoomFactor);
                    var rect = rectangleFromAnchorPoints;
                    rect.Location = new Point();
                    r = ((DrawingObject)shape.Root).CalculateRect(null, shape, rect);
                    r.X = rectangleFromAnchorPoints.Right - r.Right;
                    r.Y += rectangleFromAnchorPoints.Y;
                }
                else
                {
                    // With display formulas on, the first factor is doubled, matching the doubled
                    // column zoom in the ref MoveBy.
                    double maxFactor = displayFormulas ? zoomFactor * 2.0 : zoomFactor;
                    double minFactor = zoomFactor;
                    r = GetRectangle(null, shape, maxFactor, minFactor, true);
                }

                double rX1;
                double rY1;
                double rX2;
                double rY2;
                // The rectangle is rotated by the shape's angle, converted from degrees to
                // radians, and its bounding extremes are taken. The union therefore covers rotated
                // corners too.
                GeometryHelper.MinMax(GeometryHelper.Rotate(r, angle * Math.PI / 180.0), out rX1, out rY1, out rX2, out rY2);
                if (a > rX1)
                    a = rX1;
                if (b > rX2)
                    b = rX2;
                if (c < rY1)
                    c = rY1;
                if (d < rY2)
                    d = rY2;
            }
            // The first two extremes are kept as minimums and the last two as maximums, then
            // passed as left, top, right, bottom.
            return new Rectangle(a, b, c, d);
        }

        /// <summary>
        /// Gets the anchor point in terms of relative offset.
        /// </summary>
        public void GetAnchorPoint(DrawingObject drawingObject, out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint)
        {
            drawingObject.GetAnchorPoints(out startAnchorPoint, out endAnchorPoint);
        }

        /// <summary>
        /// Gets the relative position.
        /// </summary>
        public void GetPercentageAnchorPoints(DrawingObject drawingObject, out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint)
        {
            // Each offset becomes a fraction of its row height or column width, clamped to 1.
            // Offsets that are zero or negative become 0. Example: offset 10 in a 40-pixel row
            // gives 0.25.
            Shape shape = drawingObject as Shape;
            drawingObject.GetAnchorPoints(out startAnchorPoint, out endAnchorPoint);
            var layoutManager = this.Worksheet._layoutManager;
            startAnchorPoint.RowOffset = startAnchorPoint.RowOffset > 0.0 ? Math.Min(startAnchorPoint.RowOffset / layoutManager.GetRowHeight(startAnchorPoint.Row), 1.0) : 0.0;
            startAnchorPoint.ColumnOffset = startAnchorPoint.ColumnOffset > 0.0 ? Math.Min(startAnchorPoint.ColumnOffset / layoutManager.GetColumnWidth(startAnchorPoint.Column), 1.0) : 0.0;
            endAnchorPoint.RowOffset = endAnchorPoint.RowOffset > 0.0 ? Math.Min(endAnchorPoint.RowOffset / layoutManager.GetRowHeight(endAnchorPoint.Row), 1.0) : 0.0;
            endAnchorPoint.ColumnOffset = endAnchorPoint.ColumnOffset > 0.0 ? Math.Min(endAnchorPoint.ColumnOffset / layoutManager.GetColumnWidth(endAnchorPoint.Column), 1.0) : 0.0;
        }

        /// <summary>
        /// Gets the anchor point in terms of respect to rectangle.
        /// </summary>
        internal protected void GetAnchorPoint(Rectangle rect, out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint, bool applyDisplayFormula = false, double zoomFactor = 1)
        {
            // The start is the rectangle's X and Y walked from the origin. The end is reached by
            // walking the width and height from the start, so the end depends on the cell sizes
            // between them.
            startAnchorPoint = AnchorPoint.Origin;
            MoveBy(ref startAnchorPoint, rect.X, rect.Y, zoomFactor, applyDisplayFormula);
            endAnchorPoint = startAnchorPoint;
            MoveBy(ref endAnchorPoint, rect.Width, rect.Height, zoomFactor, applyDisplayFormula);
        }

        /// <summary>
        /// Gets the rich text from serialized rich text.
        /// </summary>
        /// <param name="rtfText">A <see cref="string"/> containing formatting.</param>
        /// <returns>A <see cref="RichText"/> object containing formatting from <paramref name="rtfText"/>.</returns>
        internal protected virtual RichText GetRichText(string rtfText)
        {
            return new RichText(rtfText);
        }

        /// <summary>
        /// Union the anchor points of the given drawing objects.
        /// </summary>
        /// <param name="drawingObjects">The drawing objects to union.</param>
        /// <param name="unionStartAnchorPoint">The start anchor point in the union.</param>
        /// <param name="unionEndAnchorPoint">The end anchor point in the union.</param>
        public static void UnionAnchorPoints(IList<DrawingObject> drawingObjects, out AnchorPoint unionStartAnchorPoint, out AnchorPoint unionEndAnchorPoint)
        {
            // At least one object is required. Each object's anchors are read through its
            // worksheet drawing when it has one, and from its raw fields otherwise.
            DrawingObject drawingObject = drawingObjects[0];
            AnchorPoint startAnchorPoint, endAnchorPoint;
            WorksheetDrawing drawing = drawingObject.WorksheetDrawing;
            if (drawing != null)
                drawing.GetAnchorPoint(drawingObject, out startAnchorPoint, out endAnchorPoint);
            else
            {
                startAnchorPoint = drawingObject._startAnchorPoint;
                endAnchorPoint = drawingObject._endAnchorPoint;
            }

            AnchorPoint startPoint, endPoint;
            for (int index = 1; index < drawingObjects.Count; ++index)
            {
                drawingObject = drawingObjects[index];
                drawing = drawingObject.WorksheetDrawing;
                if (drawing != null)
                    drawing.GetAnchorPoint(drawingObject, out startPoint, out endPoint);
                else
                {
                    startPoint = drawingObject._startAnchorPoint;
                    endPoint = drawingObject._endAnchorPoint;
                }
                // Row and offset are compared as a pair: an earlier row wins, and within the same
                // row a smaller offset wins. Rows and columns are compared separately, so the
                // union can take its row from one object and its column from another.
                if (startPoint.Row < startAnchorPoint.Row)
                {
                    startAnchorPoint.Row = startPoint.Row;
                    startAnchorPoint.RowOffset = startPoint.RowOffset;
                }
                else if (startPoint.Row == startAnchorPoint.Row && startPoint.RowOffset < startAnchorPoint.RowOffset)
                    startAnchorPoint.RowOffset = startPoint.RowOffset;
                if (startPoint.Column < startAnchorPoint.Column)
                {
                    startAnchorPoint.Column = startPoint.Column;
                    startAnchorPoint.ColumnOffset = startPoint.ColumnOffset;
                }
                else if (startPoint.Column == startAnchorPoint.Column && startPoint.ColumnOffset < startAnchorPoint.ColumnOffset)
                    startAnchorPoint.ColumnOffset = startPoint.ColumnOffset;
                // Ends work the same way with the largest row and offset. Example: ends at (row 3,
                // 10) and (row 3, 25) give row 3 with offset 25.
                if (endPoint.Row > endAnchorPoint.Row)
                {
                    endAnchorPoint.Row = endPoint.Row;
                    endAnchorPoint.RowOffset = endPoint.RowOffset;
                }
                else if (endPoint.Row == endAnchorPoint.Row && endPoint.RowOffset > endAnchorPoint.RowOffset)
                    endAnchorPoint.RowOffset = endPoint.RowOffset;
                if (endPoint.Column > endAnchorPoint.Column)
                {
                    endAnchorPoint.Column = endPoint.Column;
                    endAnchorPoint.ColumnOffset = endPoint.ColumnOffset;
                }
                else if (endPoint.Column == endAnchorPoint.Column && endPoint.ColumnOffset > endAnchorPoint.ColumnOffset)
                    endAnchorPoint.ColumnOffset = endPoint.ColumnOffset;
            }
            unionStartAnchorPoint = startAnchorPoint;
            unionEndAnchorPoint = endAnchorPoint;
        }

        /// <summary>
        /// Moves the anchor point by the specified integral number of pixels.
        /// </summary>
        /// <param name="point"><see cref="AnchorPoint"/> to move.</param>
        /// <param name="horizontal">The number of pixels to move anchor point in horizontal direction.</param>
        /// <param name="vertical">The number of pixels to move anchor point in vertical direction.</param>
        /// <param name="zoomFactor">The chart zoom factor (1 if not chart).</param>
        public AnchorPoint MoveBy(AnchorPoint point, double horizontal, double vertical, double zoomFactor = 1.0)
        {
            // Non-ref wrapper that returns the moved point without display-formula scaling.
            MoveBy(ref point, horizontal, vertical, zoomFactor);
            return point;
        }

        /// <summary>
        /// Gets the children shape of the composite shape.
        /// </summary>
        /// <param name="root"> The root shape possibly containing group shape.</param>
        /// <param name="selectedOnly">Whether or not return only selected child shapes.</param>
        /// <returns>All the child shapes in the composite shape.</returns>
        public static Shape[] GetChildrenShapes(ICompositeShape root, bool selectedOnly = false)
        {
            // With selectedOnly set, the selected children reported by the root are returned as
            // they are. Otherwise the leaf shapes are collected depth-first, and group shapes
            // themselves are left out.
            if (selectedOnly)
                return root.GetSelectedChilds();
            DynamicArray<Shape> childs = new DynamicArray<Shape>(0);
            CollectLeafShapes(root, ref childs);
            return childs.ToArray();
        }
        /// <summary>
        /// Recurses into every GroupShape child and adds every other child, so the output order
        /// follows the tree from its first to its last child.
        /// </summary>
        private static void CollectLeafShapes(ICompositeShape root, ref DynamicArray<Shape> childs)
        {
            int count = root.Count;
            for (int i = 0; i < count; ++i)
            {
                var composite = root[i] as GroupShape;
                if (composite != null)
                    CollectLeafShapes(composite, ref childs);
                else
                {
                    childs.Add((Shape)root[i]);
                }
            }
        }

        /// <summary>
        /// Moves the anchor point by the specified integral number of pixels.
        /// </summary>
        /// <param name="point"><see cref="AnchorPoint"/> to move.</param>
        /// <param name="horizontal">The number of pixels to move anchor point in horizontal direction.</param>
        /// <param name="vertical">The number of pixels to move anchor point in vertical direction.</param>
        /// <param name="zoomFactor">The chart zoom factor (1 if not chart).</param>
        public bool MoveBy(ref AnchorPoint point, double horizontal, double vertical, double zoomFactor = 1.0, bool applyDisplayFormulas = false)
        {
            // Rows use the zoom factor as given. Columns use twice that factor when display
            // formulas are on.
            var layoutManager = ownerWorksheet._layoutManager;
            double zoomFactor1 = zoomFactor;
            double zoomFactor2 = applyDisplayFormulas ? zoomFactor1 * 2.0 : zoomFactor1;
            bool flag = false;
            if (vertical != 0.0)
            {
                int index = point.Row;
                double num = point.RowOffset;

                // The row index and offset are advanced along the row axis by the pixel amount,
                // using the visibility bitmap from the current row onward and bounded by the
                // sheet's row count.
                ScrollAxisOffset(ref index, ref num, ref vertical, layoutManager.GetRowAxisVisibilityAsIntervalBitmap(index, int.MaxValue, false), layoutManager._rowAxis, ownerWorksheet.RowCount, zoomFactor1);
                // A negative result marks the point as off-sheet with row -1 and counts as a
                // change.
                if (index < 0)
                {
                    point.Row = -1;
                    flag = true;
                }
                else
                {
                    // Only a change of row counts as a change. A move within the same row returns
                    // false for this axis, which is why MoveByInternal re-files the index only
                    // when a cell changes.
                    if (point.Row != index)
                        flag = true;
                    point.Row = index;
                    point.RowOffset = num;
                }
            }
            if (horizontal != 0.0)
            {
                int index = point.Column;
                double num = point.ColumnOffset;
                // Columns follow the same steps as rows, with the column axis, column count and
                // display-formula zoom.
                ScrollAxisOffset(ref index, ref num, ref horizontal, layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(index, int.MaxValue), layoutManager._columnAxis, ownerWorksheet.ColumnCount, zoomFactor2);
                if (index < 0)
                {
                    point.Column = -1;
                    flag = true;
                }
                else
                {
                    if (point.Column != index)
                        flag = true;

                    point.Column = index;
                    point.ColumnOffset = num;
                }
            }
            // True when either the row or the column index changed or went off-sheet.
            return flag;
        }
    }
}
