/*
 * Works out where drawing objects sit on a worksheet and supplies helpers for creating, copying
 * and arranging shapes. Anchor points (a row or column plus an offset) become pixel rectangles at
 * a given zoom through the owning worksheet's layout manager; chart sheets skip the layout manager
 * and read the anchor offsets directly. A nested shape gets its rectangle by first computing its
 * parent's or root's rectangle and then mapping itself inside it. The same geometry drives
 * scroll-offset arithmetic along an axis, placement of comment indicators and popup notes, and
 * connector end points. Other helpers match a shape's class to its auto shape type, apply default
 * styles, find slicers, mirror or flip shapes, and reorder objects within the shared
 * _drawingObjects array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Core;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using Point = GrapeCity.Drawing.Point;
using Rectangle = GrapeCity.Drawing.Rectangle;
using ScrollBar = GrapeCity.Spreadsheet.FormControls.ScrollBar;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// 负责管理工作表上的绘图元素。
    /// </summary>
    public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IDropDowns, ICheckBoxes, ISpinners, IListBoxes, IOptionButtons, IGroupBoxes, ILabels, IScrollBars, ISlicers
    {
        /// <summary>
        /// Moves a scroll position along one axis by offset, skipping hidden items through the
        /// visible-block bitmap. index is the item and pos the unscaled distance into it; both are
        /// updated in place. postion acts as the item limit, so the last usable index is postion -
        /// 1. Example at zoom 1 with every item 20 wide and all visible: index 3, pos 5, offset 40
        /// gives longt 45; 20 is consumed for item 3 and 20 for item 4, leaving index 5 and pos 5.
        /// </summary>
        private void ScrollAxisOffset(ref int index, ref double pos, ref double offset, IntervalBitmap blocks,
            WorksheetAxisStorage axis, int postion, double zoomFactor = 1D)
        {
            // A positive offset walks forward; zero or negative offsets use the backward branch
            // below.
            if (offset > 0)
            {
                int start;
                int end;
                // A negative start means no visible block was found, so index and pos are left
                // exactly as they were.
                int blockIndex = blocks.FirstVisibleBlock(true, index, out start, out end);
                if (start < 0)
                    return;

                // A hidden index snaps to the first visible item after it, measured from that
                // item's leading edge.
                if (index != start)
                {
                    index = start;
                    pos = 0;
                }

                // The walk runs in zoomed units, so pos is scaled here and divided back by
                // zoomFactor at the end.
                double longt = pos * zoomFactor + offset;
                double a = Utils.GetScaleSize(axis.GetSize(index), zoomFactor);
                // If the new position still falls inside the current item, only pos changes.
                if (longt >= a)
                {
                    bool found = false;
                    while (!found)
                    {
                        // Reached only when the current item's scaled size is zero and nothing is
                        // left to consume, so the position settles at the start of that item.
                        if (longt == 0)
                        {
                            if (start == int.MaxValue)
                                break;
                            index = start;
                            pos = 0;
                            break;
                        }

                        // restart sends the walk back to reload the item size after the code moves
                        // on to another block.
                        bool restart = false;
                        while (!found && !restart)
                        {
                            a = Utils.GetScaleSize(axis.GetSize(start), zoomFactor);
                            // Each pass either places the remainder inside the current item or
                            // subtracts that item's size and advances.
                            while (true)
                            {
                                if (longt < a)
                                {
                                    index = start;
                                    pos = longt;
                                    found = true;
                                    break;
                                }

                                // The whole item is consumed; what remains must be placed in a
                                // later item.
                                longt -= a;
                                // The current visible block is used up, so the walk continues in
                                // the next visible block.
                                if (start + 1 > end)
                                {
                                    blockIndex = blocks.NextVisibleBlock(blockIndex, out start, out end);
                                    // The walk continues in the new block unless the code decides
                                    // the axis is exhausted; in that case it falls through to
                                    // clamp the position.
                                    if (start <= postion - 1 || blockIndex != blocks._elementCount)
                                    {
                                        restart = true;
                                        break;
                                    }
                                    // Clamps at the last visible item: it steps back to the
                                    // previous block, takes its final item, adds that item's size
                                    // back, and sets a just above longt so the next check places
                                    // the position inside that item.
                                    blocks.PreviousVisibleBlock(blockIndex -= 1, out start, out end);
                                    start = end;
                                    longt += Utils.GetScaleSize(axis.GetSize(start), zoomFactor);
                                    a = (int) longt + 1;
                                }
                                else
                                {
                                    // Advancing stops at postion - 1; moving to the next item
                                    // breaks out so its size is reloaded.
                                    if (start != postion - 1)
                                    {
                                        ++start;
                                        break;
                                    }
                                    // At the last allowed item the consumed size is added back and
                                    // a is raised just above longt, so the position stays inside
                                    // this item and does not run past the axis limit.
                                    longt += Utils.GetScaleSize(axis.GetSize(start), zoomFactor);
                                    a = (int) longt + 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No item boundary is crossed, so the scaled sum becomes the new in-item
                    // position.
                    pos = longt;
                }
            }
            else
            {
                int start;
                int end;
                // For a backward move the visible block at or before index is located; a negative
                // end means none exists and the values stay unchanged.
                int lastVisible = blocks.FirstVisibleBlock(false, index, out start, out end);
                if (end < 0)
                    return;

                // A hidden index snaps to the last visible item before it, positioned at that
                // item's far edge (its full unscaled size).
                if (index != end)
                {
                    index = end;
                    pos = axis.GetSize(end);
                }

                double longt = pos * zoomFactor + offset;
                if (longt < 0)
                {
                    // At the first item the position may go negative. The method returns at once
                    // because it already divides by zoomFactor here.
                    if (index == 0)
                    {
                        pos = longt / zoomFactor;
                        return;
                    }

                    // Moves to the item just before the current one, which may belong to the
                    // previous visible block.
                    if (start == end)
                        lastVisible = blocks.PreviousVisibleBlock(lastVisible, out start, out end);
                    else
                        --end;
                    bool found = false;
                    while (!found)
                    {
                        // With no earlier visible block, the position is pinned to item 0 and the
                        // negative remainder is kept as pos.
                        if (start < 0)
                        {
                            index = 0;
                            pos = longt;
                            break;
                        }

                        while (true)
                        {
                            // Adds earlier item sizes until the running position is no longer
                            // negative; that item then holds the new position.
                            longt += Utils.GetScaleSize(axis.GetSize(end), zoomFactor);
                            if (longt >= 0)
                            {
                                index = end;
                                pos = longt;
                                found = true;
                                break;
                            }

                            // The block's first item has been passed, so the walk moves to the
                            // previous visible block and reloads start and end.
                            if (end == start)
                            {
                                lastVisible = blocks.PreviousVisibleBlock(lastVisible, out start, out end);
                                break;
                            }

                            --end;
                        }
                    }
                }
                else
                {
                    pos = longt;
                }
            }

            // Converts the zoomed in-item distance back to unscaled units for the caller.
            pos = pos / zoomFactor;
        }

        /// <summary>
        /// Returns the painting rectangle enlarged by the object's own InflatePaintingRectangle,
        /// because an object can draw outside its anchored bounds.
        /// </summary>
        public virtual Rectangle GetDisplayRectangle(DrawingObject drawingObject, Rectangle paintingRectangle,
            bool applyRightToLeft = true, bool getPaintingRegionOnly = false)
        {
            drawingObject.InflatePaintingRectangle(ref paintingRectangle);
            return paintingRectangle;
        }

        /// <summary> Returns the rectangle by given <paramref name="drawingObject"/> that must be redraw.
        /// The method can be overridden in the future to provide canvas-specific location updates.</summary>        
        public virtual Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject,
            Rectangle rect)
        {
            // The rectangle is a value passed by ref to the inflater, so the caller's own rect
            // argument is not changed.
            drawingObject.InflatePaintingRectangle(ref rect);
            return rect;
        }

        /// <summary> Returns the rectangle by given <paramref name="drawingObject"/> that must be redraw.
        /// The method can be overridden in the future to provide canvas-specific location updates.</summary>        
        public virtual Rectangle GetDisplayRectangle(IDrawingContext context, DrawingObject drawingObject)
        {
            // Gets the object's stored or painting-free rectangle first, then applies the same
            // inflation as the overload above.
            var rect = GetRectangle(context, drawingObject);
            return GetDisplayRectangle(drawingObject, rect, true, false);
        }


        #region WPF

        /// <summary>
        /// Delegates to the builder's own shape-rectangle calculation; the method is virtual so a
        /// rendering surface can supply different bounds.
        /// </summary>
        public virtual Rectangle GetGeometryBounds(FreeFormBuilder builder)
        {
            return builder.CalculateShapeRect();
        }

        #endregion

        /// <summary>
        /// For nested objects this recurses up the parent chain: the parent's rectangle is computed
        /// first, and the parent's CalculateRect then maps the child into it.
        /// </summary>
        public Rectangle GetRectangle(IDrawingContext context, DrawingObject drawingObject, bool getPaintingRect = false)
        {
            if (drawingObject._parent != null)
                return drawingObject._parent.CalculateRect(context, drawingObject,
                    GetRectangle(context, drawingObject._parent, getPaintingRect));
            // When a painting rectangle is asked for and the object has a visual element, the
            // painted rectangle is returned and its scale output is discarded.
            if (getPaintingRect)
            {
                var visual = drawingObject.VisualElement;
                if (visual != null)
                {
                    double scale;
                    return GetPaintRect(drawingObject, out scale);
                }
            }
            // Top-level objects without a painting request use the cached layout bounds.
            return GetBounds(drawingObject);
        }

        internal Rectangle GetBounds(DrawingObject drawingObject)
        {
            // Layout runs only when the cached bounds are stale, so later calls reuse BoundsCore
            // without measuring again.
            if (!drawingObject.IsCachedLayout)
            {
                PerformLayout(false, drawingObject);
            }
            return drawingObject.BoundsCore;
        }

        /// <summary>
        /// Builds the pixel rectangle of a shape at the given horizontal and vertical scales.
        /// Children and chart-sheet objects are placed relative to a root rectangle; top-level
        /// worksheet shapes are measured from their anchor points according to their placement
        /// mode. With getOriginBounds set, CorrectDrawingObjectRectangle is applied to the result;
        /// without it, a quarter-turn rotation swaps the width and height.
        /// </summary>
        public Rectangle GetRectangle(IDrawingContext context, DrawingObject shape,
            double scaleX, double scaleY, bool getOriginBounds = false)
        {
            bool isChart = this.Worksheet.Type == _WorksheetType.Chart;
            if (shape.Parent != null || isChart)
            {
                // On a chart sheet the first shape in the drawing serves as the root; elsewhere
                // the shape's own root in its group tree does.
                DrawingObject rootShape = isChart ? this.Worksheet._drawing._shapes._innerArray[0] : shape.Root;

                Rectangle rootShapeRect;
                if (isChart)
                {
                    double chartWidth, chartHeight;
                    // A chart sheet's root fills the area reported by GetBoundsForChartSheet,
                    // starting at 0,0.
                    GetBoundsForChartSheet(scaleX, out chartWidth, out chartHeight);
                    rootShapeRect = new Rectangle(0, 0, chartWidth, chartHeight);
                }
                else
                {
                    rootShapeRect = GetRectangle(context, rootShape, scaleX, scaleY, getOriginBounds);
                }
                
                // The root maps the nested shape into its own rectangle; only the vertical scale
                // is passed on here.
                Rectangle shapeRect = rootShape.CalculateRect(context, shape, rootShapeRect, scaleY);
                if (!getOriginBounds)
                {
                    // This path casts to Shape, so any object reaching it with a parent or on a
                    // chart sheet must be a Shape.
                    var transform = ((Shape)shape).ShapeProperties._transform2D;
                    var rotation = Math.Round(transform.Rotation, MidpointRounding.AwayFromZero);
                    // Exactly one flip mirrors the angle, so 30 degrees with only a horizontal
                    // flip becomes 330.
                    if (transform._flipH ^ transform._flipV)
                        rotation = 360 - GeometryHelper.ToPositiveDegree(rotation);
                    // Splits the angle into 45-degree sectors; for example 90 degrees gives 2 and
                    // 200 degrees gives about 4.4.
                    var quadrant = GeometryHelper.ToPositiveDegree(rotation) / 45;
                    //important!!!
                    //Only when the angle of the object is (45,135) or (225,315), the width and height of the object will be swapped.
                    if ((quadrant >= 1 && quadrant < 3) || (quadrant >= 5 && quadrant < 7))
                    {
                        // Turning the rectangle a quarter turn about its centre and taking the
                        // bounding box swaps width and height while keeping the centre, so 100x40
                        // becomes 40x100.
                        var points = GeometryHelper.Rotate(shapeRect, Math.PI / 2D);
                        GeometryHelper.MinMax(points, out var left, out var right, out var top, out var bottom);
                        shapeRect = new Rectangle(left, top, right, bottom);
                    }
                }
                return shapeRect;
            }

            // A top-level shape whose layout is stale is laid out first so its anchors are
            // current; a shape not yet attached to a drawing skips this.
            if (shape.WorksheetDrawing != null && !shape.IsCachedLayout)
            {
                PerformLayout(false, shape);
            }
            var anchorPoint = AnchorPoint.Origin;
            double x = 0, y = 0, width = 0, height = 0;
            var startAnchorPoint = shape._startAnchorPoint;
            var endAnchorPoint = shape._endAnchorPoint;
            bool measure = true;
            // MoveAndSize measures from both anchors; Move keeps a fixed size; FreeFloating on
            // ordinary sheets treats the anchor offsets as absolute pixels; any other placement
            // leaves a zero rectangle at the origin.
            switch (shape._placement)
            {
                case Placement.MoveAndSize:
                    {
                        // The anchors are corrected on local copies; the shape's stored anchors
                        // are not reassigned here.
                        TryCorrectAnchorPoints(shape, ref startAnchorPoint, ref endAnchorPoint);
                        break;
                    }
                case Placement.Move:
                    {
                        TryCorrectAnchorPoints(shape, ref startAnchorPoint, ref endAnchorPoint);
                        GetDistance(ref anchorPoint, ref startAnchorPoint, out x, out y, scaleX, scaleY);
                        // In Move mode the end anchor's offsets hold the shape's width and height;
                        // when both are zero the width and height stay 0.
                        if (!(endAnchorPoint.RowOffset == 0 && endAnchorPoint.ColumnOffset == 0))
                        {
                            double endx, endy;
                            // The start position is measured unscaled so that adding the size
                            // offsets yields an unscaled end anchor, which is then measured again
                            // at the requested scale.
                            GetDistance(ref anchorPoint, ref startAnchorPoint, out endx, out endy);
                            endAnchorPoint = MoveBy(AnchorPoint.Origin, endx + shape._endAnchorPoint.ColumnOffset,
                                endy + shape._endAnchorPoint.RowOffset);
                            GetDistance(ref startAnchorPoint, ref endAnchorPoint, out width, out height, scaleX, scaleY);
                        }
                        measure = false;
                        break;
                    }
                case Placement.FreeFloating:
                    {
                        // On sheet types below SlideShow, the start offsets are x and y and the
                        // end offsets are width and height, all in unscaled units.
                        if (this.Worksheet.Type < _WorksheetType.SlideShow)
                        {
                            x = shape._startAnchorPoint.ColumnOffset;
                            y = shape._startAnchorPoint.RowOffset;
                            width = shape._endAnchorPoint.ColumnOffset;
                            height = shape._endAnchorPoint.RowOffset;
                            // A hovering note that is not set to stay visible is pulled inside the
                            // layout before its anchors are rebuilt.
                            if (shape is CellNote note && note.IsHovering && !note.PermanentVisible) //pull the popup notes into the sheet area  
                            {
                                var noteRect = new Rectangle(x, y, x + width, y + height);
                                PullRectangleInsideLayout(ref noteRect);
                                x = noteRect.X;
                                y = noteRect.Y;
                                width = noteRect.Width;
                                height = noteRect.Height;
                            }
                            // The anchors are rebuilt from the origin so the measurement below
                            // applies the requested scale to the free-floating position.
                            startAnchorPoint = MoveBy(AnchorPoint.Origin, x, y);
                            endAnchorPoint = MoveBy(startAnchorPoint, width, height);
                        }
                        break;
                    }
                default:
                    measure = false;
                    break;
            }
            // Move and unknown placements have already set their numbers; the others are measured
            // here from the origin and between their anchors.
            if (measure)
            {
                GetDistance(ref anchorPoint, ref startAnchorPoint, out x, out y, scaleX, scaleY);
                GetDistance(ref startAnchorPoint, ref endAnchorPoint, out width, out height, scaleX, scaleY);
            }
            // Rectangle takes left, top, right and bottom here, so the right and bottom edges are
            // built from the width and height.
            var result = new Rectangle(x, y, x + width, y + height);
            if (getOriginBounds)
                CorrectDrawingObjectRectangle(shape, ref result);
            return result;
        }

        /// <summary>
        /// Rounding the zoom to 7 decimals makes nearly equal zoom values give the same rectangle.
        /// When formulas are displayed the horizontal scale is doubled, so at zoom 1.5 the scales
        /// become 3 across and 1.5 down.
        /// </summary>
        public Rectangle GetRectangleFromAnchorPoints(IDrawingContext context, DrawingObject shape, bool displayFormula,
            bool getOriginBounds = true, double zoomFactor = 1D)
        {
            zoomFactor = Math.Round(zoomFactor, 7);
            double zoomScaleX = zoomFactor;
            double zoomScaleY = zoomFactor;
            if (displayFormula)
            {
                zoomScaleX *= 2D;
            }
            return GetRectangle(context, shape, zoomScaleX, zoomScaleY, getOriginBounds);
        }

        public Rectangle GetRectangle(ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint,
            ref AnchorPoint anchorPoint, double scaleX = 1D, double scaleY = 1D)
        {
            // On a chart sheet the anchor offsets are already coordinates. They are returned
            // unscaled, and the reference anchor is ignored.
            if (this.Worksheet.Type == _WorksheetType.Chart)
            {
                return new Rectangle(startAnchorPoint.ColumnOffset, startAnchorPoint.RowOffset,
                    endAnchorPoint.ColumnOffset, endAnchorPoint.RowOffset);
            }
            var layoutManager = this.ownerWorksheet._layoutManager;
            double x, y, width, height;
            layoutManager.GetDistance(ref anchorPoint, ref startAnchorPoint, out x, out y, scaleX, scaleY);
            layoutManager.GetDistance(ref startAnchorPoint, ref endAnchorPoint, out width, out height, scaleX, scaleY);
            return new Rectangle(x, y, x + width, y + height);
        }

        public void GetDistance(ref AnchorPoint anchorPoint, ref AnchorPoint targetPoint, out double width,
            out double height, double scaleX = 1D, double scaleY = 1D)
        {
            // On chart sheets the distance is the scaled difference of the offsets, for example
            // offsets 10 and 60 at scale 2 give 100; other sheets ask the layout manager, which
            // accounts for row and column sizes.
            if (this.ownerWorksheet.Type == _WorksheetType.Chart)
            {
                width = (targetPoint.ColumnOffset - anchorPoint.ColumnOffset) * scaleX;
                height = (targetPoint.RowOffset - anchorPoint.RowOffset) * scaleY;
            }
            else
            {
                this.ownerWorksheet._layoutManager.GetDistance(ref anchorPoint, ref targetPoint, out width, out height, scaleX, scaleY);
            }
        }

        public void UnionAnchorPoints(out AnchorPoint startAnchorPoint, out AnchorPoint endAnchorPoint)
        {
            // Passes a snapshot array of every drawing object to the overload that computes the
            // combined anchor span.
            UnionAnchorPoints(_drawingObjects.ToArray(), out startAnchorPoint, out endAnchorPoint);
        }

        /// <summary>
        /// Returns the input array itself when every object is visible and printable; otherwise it
        /// returns a new array holding only those, in their original order. An empty input comes
        /// back unchanged.
        /// </summary>
        public DrawingObject[] GetPrintableDrawingObjects(DrawingObject[] drawingObjects)
        {
            for (int i = drawingObjects.Length, j = 0; j < i; j++)
            {
                var drawingObject = drawingObjects[j];
                // At the first excluded object, the earlier objects are copied in one block and
                // the rest are filtered one by one.
                if (!drawingObject.Visible || !drawingObject.PrintObject)
                {
                    List<DrawingObject> result = new List<DrawingObject>();
                    if (j > 0)
                    {
                        var source = new List<DrawingObject>(drawingObjects);
                        result.AddRange(source.GetRange(0, j));
                    }
                    for (; j < drawingObjects.Length; j++)
                    {
                        drawingObject = drawingObjects[j];
                        if (drawingObject.Visible && drawingObject.PrintObject)
                        {
                            result.Add(drawingObject);
                        }
                    }
                    return result.ToArray();
                }
            }
            return drawingObjects;
        }

        /// <summary>
        /// Makes the shape's class match its auto shape type: connector and line types need
        /// ConnectionShape, callout types need CalloutShape, and every other type needs a plain
        /// Shape. A shape that already matches is returned as is; otherwise a new object of the
        /// right class is filled through CopyTo and returned, and the caller must use the returned
        /// object.
        /// </summary>
        internal static Shape TransformShape(Shape shape)
        {
            switch (shape.ShapeProperties._autoShapeType)
            {
                case AutoShapeType.Line:
                case AutoShapeType.StraightConnector1:
                case AutoShapeType.BentConnector2:
                case AutoShapeType.BentConnector3:
                case AutoShapeType.BentConnector4:
                case AutoShapeType.BentConnector5:
                case AutoShapeType.CurvedConnector2:
                case AutoShapeType.CurvedConnector3:
                case AutoShapeType.CurvedConnector4:
                case AutoShapeType.CurvedConnector5:
                    {
                        if (shape is ConnectionShape)
                            return shape;
                        var result = new ConnectionShape(shape.ShapeProperties._autoShapeType);
                        shape.CopyTo(result, true);
                        return result;
                    }
                case AutoShapeType.Callout1:
                case AutoShapeType.Callout2:
                case AutoShapeType.Callout3:
                case AutoShapeType.Callout1Accent:
                case AutoShapeType.Callout2Accent:
                case AutoShapeType.Callout3Accent:
                case AutoShapeType.Callout1Border:
                case AutoShapeType.Callout2Border:
                case AutoShapeType.Callout3Border:
                case AutoShapeType.Callout1BorderAccent:
                case AutoShapeType.Callout2BorderAccent:
                case AutoShapeType.Callout3BorderAccent:
                    {
                        if (shape is CalloutShape)
                            return shape;
                        var result = new CalloutShape(shape.ShapeProperties._autoShapeType);
                        shape.CopyTo(result, true);
                        return result;
                    }
                default:
                    {
                        // A shape that changed away from a connector or callout type loses its
                        // special class here.
                        if (shape is ConnectionShape || shape is CalloutShape)
                        {
                            var result = new Shape(shape.ShapeProperties._autoShapeType);
                            shape.CopyTo(result, true);
                            return result;
                        }
                        return shape;
                    }
            }
        }

        /// <summary>Whether the two shapes' rectangles do not overlap (edges that only touch do not).</summary>
        internal static bool IsOutofRectangle(Shape a, Shape b)
        {
            return !a.Bounds.IntersectsWith(b.Bounds);
        }

        /// <summary>
        /// Decides whether a new shape of this type gets a default fill: open outlines such as
        /// arcs, brackets, braces, Custom and three connector types get none. Callouts and the
        /// remaining connectors get one, and so does any type not listed, except Unspecified.
        /// </summary>
        internal static bool IsFill(AutoShapeType type)
        {
            switch (type)
            {
                case AutoShapeType.Custom:
                case AutoShapeType.CurvedArc:
                case AutoShapeType.LeftBracket:
                case AutoShapeType.RightBracket:
                case AutoShapeType.LeftBrace:
                case AutoShapeType.RightBrace:
                case AutoShapeType.BracketPair:
                case AutoShapeType.BracePair:
                case AutoShapeType.StraightConnector1:
                case AutoShapeType.BentConnector3:
                case AutoShapeType.CurvedConnector3:
                    return false;
                case AutoShapeType.Callout1:
                case AutoShapeType.Callout2:
                case AutoShapeType.Callout3:
                case AutoShapeType.Callout1Accent:
                case AutoShapeType.Callout2Accent:
                case AutoShapeType.Callout3Accent:
                case AutoShapeType.Callout1Border:
                case AutoShapeType.Callout2Border:
                case AutoShapeType.Callout3Border:
                case AutoShapeType.Callout1BorderAccent:
                case AutoShapeType.Callout2BorderAccent:
                case AutoShapeType.Callout3BorderAccent:
                    return true;
                case AutoShapeType.BentConnector2:
                case AutoShapeType.BentConnector4:
                case AutoShapeType.BentConnector5:
                case AutoShapeType.CurvedConnector2:
                case AutoShapeType.CurvedConnector4:
                case AutoShapeType.CurvedConnector5:
                    return true;
            }
            return type != AutoShapeType.Unspecified;
        }

        internal static Shape CreateShapeInternal(AutoShapeType type, Worksheet worksheet)
        {
            // Creates the shape class for the type, then applies the defaults and any workbook
            // theme; the result is null for Unspecified or Custom.
            var shape = GetShape(type);
            if (shape != null)
            {
                GenerateDefaultSettings(worksheet, shape);
            }
            return shape;
        }

        /// <summary>
        /// Maps an auto shape type to the class that draws it. It returns null for Unspecified and
        /// Custom, so callers must check for null.
        /// </summary>
        public static Shape GetShape(AutoShapeType type)
        {
            switch (type)
            {
                case AutoShapeType.Line:
                case AutoShapeType.StraightConnector1:
                case AutoShapeType.BentConnector2:
                case AutoShapeType.BentConnector3:
                case AutoShapeType.BentConnector4:
                case AutoShapeType.BentConnector5:
                case AutoShapeType.CurvedConnector2:
                case AutoShapeType.CurvedConnector3:
                case AutoShapeType.CurvedConnector4:
                case AutoShapeType.CurvedConnector5:
                    return new ConnectionShape(type);
                case AutoShapeType.Callout1:
                case AutoShapeType.Callout2:
                case AutoShapeType.Callout3:
                case AutoShapeType.Callout1Accent:
                case AutoShapeType.Callout2Accent:
                case AutoShapeType.Callout3Accent:
                case AutoShapeType.Callout1Border:
                case AutoShapeType.Callout2Border:
                case AutoShapeType.Callout3Border:
                case AutoShapeType.Callout1BorderAccent:
                case AutoShapeType.Callout2BorderAccent:
                case AutoShapeType.Callout3BorderAccent:
                    return new CalloutShape(type);
                case AutoShapeType.Unspecified:
                    return null;
                case AutoShapeType.Custom:
                    return null;
                case AutoShapeType.CurvedArc:
                case AutoShapeType.LeftBracket:
                case AutoShapeType.RightBracket:
                case AutoShapeType.LeftBrace:
                case AutoShapeType.RightBrace:
                case AutoShapeType.BracketPair:
                case AutoShapeType.BracePair:
                    return new Shape(type);
                default:
                    return new Shape(type);
            }
        }

        public static Shape CreateShape(AutoShapeType type)
        {
            // Same as CreateShapeInternal except that no workbook theme is applied, since no
            // worksheet is given.
            Shape shape = GetShape(type);
            if (shape != null)
            {
                GenerateDefaultSettings(shape);
            }
            return shape;
        }

        internal static void GenerateDefaultSettings(Shape shape)
        {
            // The fill default depends on the type, so a bracket gets an outline-only style while
            // a rectangle is filled.
            bool fill = IsFill(shape.ShapeProperties._autoShapeType);
            GenerateDefaultStyle(ref shape.ShapeProperties._shapeStyle, true, fill, true, true);
            GenerateDefaultTextSetting(shape);
        }

        internal static void GenerateDefaultSettings(Worksheet worksheet, Shape shape)
        {
            GenerateDefaultSettings(shape);
            // The theme step runs only when the workbook theme's _f member is set; otherwise only
            // the built-in defaults apply.
            if (worksheet.Workbook.Theme._f != null)
            {
                worksheet.Workbook.Theme._f.ApplyToShapeTree(shape, worksheet.Workbook);
            }
        }

        /// <summary>
        /// Builds a picture or a typed shape and attaches it through a new WorksheetDrawing for the
        /// worksheet. Unlike CreateShape, no default style is generated here.
        /// </summary>
        public static Shape CreateNewShape(AutoShapeType type, Worksheet worksheet, bool picture = false)
        {
            Shape shape;
            if (picture)
            {
                shape = new Picture();
            }
            else
            {
                shape = GetShape(type);
            }
            var worksheetDrawing = new WorksheetDrawing(worksheet);
            worksheetDrawing.Add(shape, -1, true, true);
            return shape;
        }

        /// <summary>
        /// Attaches the result of shape.Clone() to the worksheet, not the shape that was passed in.
        /// suspendNotify then turns off change notifications on the clone.
        /// </summary>
        public static Shape Clone(Shape shape, Worksheet worksheet, bool suspendNotify = true)
        {
            shape = shape.Clone();
            
            // Anchors with a negative row or column are reset to the origin before the clone is
            // added.
            shape.StartAnchorPoint = NormalizeAnchorPoint(shape.StartAnchorPoint);
            shape.EndAnchorPoint = NormalizeAnchorPoint(shape.EndAnchorPoint);

            var worksheetDrawing = new WorksheetDrawing(worksheet);
            worksheetDrawing.Add(shape, -1, true, true);
            if (suspendNotify)
            {
                shape.SuspendNotifying();
            }
            return shape;
        }

        /// <summary>
        /// Any negative row or column replaces the whole anchor, offsets included, with the zero
        /// anchor at cell 0,0.
        /// </summary>
        private static AnchorPoint NormalizeAnchorPoint(AnchorPoint a)
        {
            if (a.Row < 0 || a.Column < 0)
                return new AnchorPoint(0, 0, 0, 0);
            return a;
        }

        /// <summary>
        /// Works out a connector's two end points from its rectangle, flips and rotation.
        /// </summary>
        public void GetConnectionLocation(ConnectionShape shape, Rectangle shapeRect, out Point startPoint,
            out Point endPoint)
        {
            // The rectangle's centre is the pivot for rotating both ends.
            var center = new Point(shapeRect.X + (shapeRect.Width / 2), shapeRect.Y + (shapeRect.Height / 2));
            startPoint = shapeRect.Location;
            endPoint = new Point(shapeRect.Right, shapeRect.Bottom);
            // A flip swaps the ends on that axis; for a rectangle from 0,0 to 100,50 a horizontal
            // flip gives start 100,0 and end 0,50.
            if (shape.HorizontalFlip)
            {
                startPoint.X += shapeRect.Width;
                endPoint.X -= shapeRect.Width;
            }
            if (shape.VerticalFlip)
            {
                startPoint.Y += shapeRect.Height;
                endPoint.Y -= shapeRect.Height;
            }
            // Rotation is stored in degrees and converted to radians before both points are turned
            // about the centre.
            startPoint = GeometryHelper.Rotate(center, startPoint, shape.Rotation * (Math.PI / 180D));
            endPoint = GeometryHelper.Rotate(center, endPoint, (shape.Rotation * (Math.PI / 180D)));
        }

        #region Actions

        #region Flip

        public void FlipShape(Shape shape, bool horizontal)
        {
            // The ref local writes the toggled flag straight into the shape's stored transform.
            ref Transform2D transform = ref shape.ShapeProperties._transform2D;
            if (horizontal)
            {
                transform._flipH = !transform._flipH;
            }
            else
            {
                transform._flipV = !transform._flipV;
            }
        }

        /// <summary>
        /// Mirrors a set of shapes horizontally within their combined span, keeping each width.
        /// Example: if the span runs from 0 to 300, a shape covering 50 to 100 moves to 200 to 250.
        /// Rectangles are taken at zoom 1 without the origin-bounds correction.
        /// </summary>
        internal void RevertChildrenLocation(Shape[] shapes)
        {
            double minLeft = int.MaxValue;
            double maxRight = int.MinValue;
            for (int i = 0; i < shapes.Length; i++)
            {
                // The first pass finds the leftmost left edge and rightmost right edge; with an
                // empty array both loops do nothing.
                var anchorRect = GetRectangleFromAnchorPoints(null, shapes[i], false, false);
                if (minLeft > anchorRect.left)
                {
                    minLeft = anchorRect.left;
                }
                if (maxRight < anchorRect.right)
                {
                    maxRight = anchorRect.right;
                }
            }
            for (int i = 0; i < shapes.Length; i++)
            {
                var shape = shapes[i];
                var anchorRect = GetRectangleFromAnchorPoints(null, shape, false, false);
                // The new left edge reflects the old right edge across the centre of the span.
                anchorRect.X = minLeft + maxRight - anchorRect.Right;
                // The mirrored rectangle is written back to the shape's anchors, and its layout is
                // invalidated so it is measured again.
                UpdateDrawingObjectAnchorPoints(shape, ref anchorRect);
                InvalidateLayout(shape, true, false, true);
            }
        }

        #endregion

        internal void Dispose()
        {
            var innerArray = _drawingObjects._innerArray;
            int size = _drawingObjects._size;
            // Objects are disposed from the last slot to the first; the count and array are read
            // once beforehand and the list itself is not emptied.
            for (int i = size - 1; i >= 0; i--)
            {
                innerArray[i].Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Duplicates each shape through DuplicateCore and returns the copies in the same order as
        /// the input. When both pools are given, each copy keeps the id and name at the same index,
        /// so the pools must be at least as long as the input.
        /// </summary>
        internal Shape[] Duplicate(Shape[] drawingObjects, bool autoDetectGroupBox = true, string[] namePool = null, uint[] idPool = null)
        {
            var dupCount = drawingObjects.Length;
            var clonedObjs = new Shape[dupCount];
            for (var i = 0; i != dupCount; ++i)
            {
                var newShape = (Shape)drawingObjects[i].DuplicateCore(autoDetectGroupBox);
                if (idPool != null && namePool != null)
                {
                    //preserve id and name
                    newShape._cNvPr._id = idPool[i];
                    newShape._cNvPr._name = namePool[i];
                }
                clonedObjs[i] = newShape;
            }
            // Connections between the originals are redirected to the matching copies, so
            // duplicated connectors attach to duplicated shapes.
            ReconnectConnectors(drawingObjects, clonedObjs, dupCount, false);
            return clonedObjs;
        }

        #region ISlicers

        GrapeCity.Spreadsheet.Slicers.ISlicer ISlicers.Add(IWorksheet worksheet, string name, string caption, int level, int startRow, int startColumn, int maxItemCount)
        {
            return null;
        }

        /// <summary>
        /// 返回切片器个数。
        /// </summary>
        int ISlicers.Count
        {
            get
            {
                int realIndex = 0;                
                // An index of int.MaxValue never matches, so the search visits every shape and the
                // counter ends at the total number of slicers.
                FindSlicerAt(_shapes._innerArray, _shapes._size, int.MaxValue, ref realIndex);
                return realIndex;
            }
        }

        /// <summary>
        /// 获得指定索引的切片器。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        ISlicer ISlicers.this[int index]
        {
            get
            {
                int realIndex = 0;
                return FindSlicerAt(_shapes._innerArray, _shapes._size, index, ref realIndex);
            }
        }


        /// <summary>
        /// Searches depth-first through shapes and group children for the slicer at position
        /// index1. realIndex is shared across the recursion, so slicers are numbered in shape order
        /// with nested ones counted where their group sits. The result is null when there are not
        /// enough slicers.
        /// </summary>
        private static Slicer FindSlicerAt(Shape[] arr1, int size1, int index1, ref int realIndex)
        {
            for (int i = 0; i != size1; ++i)
            {
                var shape = arr1[i];
                if (shape is GraphicFrame gf)
                {
                    if (gf.GraphicObject is Slicer slicer)
                    {
                        if (realIndex == index1)
                        {
                            return slicer;
                        }

                        // A slicer before the wanted position only advances the counter.
                        realIndex += 1;
                    }
                    continue;
                }
                else if (shape is GroupShape gs)
                {
                    // Group children are searched with the same counter, so numbering continues
                    // inside the group.
                    var arr2 = gs._childShapes._innerArray;
                    var size2 = gs._childShapes._size;
                    var childSlicer = FindSlicerAt(arr2, size2, index1, ref realIndex);
                    if (childSlicer != null)
                    {
                        return childSlicer;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获得指定名称的切片器。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ISlicer ISlicers.this[string name]
        {
            get
            {
                return this.GetSlicer(name);                
            }
        }
        #endregion

        internal Slicer GetSlicer(string name)
        {
            // Returns the slicer only when the named object is a graphic frame holding one; any
            // other object or a missing name gives null.
            DrawingObject drawingObject = this.FindDrawingObject(name);
            if (drawingObject is GraphicFrame gc && gc.GraphicObject is Slicer slicer)
            {
                return slicer;
            }
            return null;
        }

            #region Fix_Bug_T160009

        protected Shape[] GetChildren(GroupShape group)
        {
            // Returns a snapshot array of the group's children, so changing the array does not
            // change the group.
            return group._childShapes.ToArray();
        }

        /// <summary>
        /// Gets the deepest shape if the shape is composite.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static Shape GetUniqueSelectedShape(Shape shape)
        {
            // Descends through composite shapes while exactly one child is selected. It returns
            // null when more than one is selected, and stops at the current shape when it is not
            // composite or reports no selection.
            while (true)
            {
                if (!(shape is ICompositeShape group))
                    break;
                var childs = group.GetSelectedChilds();
                if (childs == null)
                    break;
                if (childs.Length > 1)
                {
                    return null;
                }
                shape = childs[0];
            }

            return shape;
        }

        #endregion

        /// <summary>
        /// objects and sourceObjects are parallel lists of length n. Objects owned by this drawing
        /// take their source's array index and are sorted, then written into the last slots of the
        /// inner array in sorted order. This moves them to the top of the drawing order, and each
        /// one's _arrayIndex is updated to its new slot.
        /// </summary>
        internal void Reorder(List<DrawingObject> objects, List<DrawingObject> sourceObjects)
        {
            var n = sourceObjects.Count;
            var max = 0;
            for (int i = 0; i < n; i++)
            {
                if (objects[i].WorksheetDrawing == this)
                {
                    objects[i]._arrayIndex = sourceObjects[i]._arrayIndex;
                    max++;
                }
            }
            // List.Sort uses the objects' own comparison, which sets the order they take in the
            // top slots.
            objects.Sort();
            // Owned objects fill the last max slots, so with 10 objects and 3 owned ones they take
            // slots 7, 8 and 9.
            var begin = _drawingObjects._size - max;
            var arr = _drawingObjects._innerArray;
            for (int i = 0; i < n; i++)
            {
                if (objects[i].WorksheetDrawing == this)
                {
                    objects[i]._arrayIndex = begin;
                    arr[begin] = objects[i];
                    begin++;
                }
            }
        }

        /// <summary>
        /// The default corner for the indicator is top right; subclasses can pick another corner
        /// per cell.
        /// </summary>
        protected internal virtual RectAlignment GetCommentIndicatorPosition(int row, int column)
        {
            return RectAlignment.TopRight;
        }

        /// <summary> Gets the location of a comment indicator. </summary>
        /// <param name="context">The drawing context of the comment.</param>
        /// <param name="cellNote">The comment in the worksheet.</param>
        /// <param name="zoomFactor"></param>
        /// <returns>The location in pixels.</returns>
        public virtual Point GetCommentIndicatorLocation(IDrawingContext context,
            CellNote cellNote, double zoomFactor = -1, bool applyDisplayFormulas = true)
        {
            int row = cellNote.Comment.Row;
            int column = cellNote.Comment.Column;

            // A zoomFactor of -1 means the context's zoom including DPI is used. Displayed
            // formulas double the horizontal scale, so the indicator lines up with widened
            // columns.
            double zoomScale = zoomFactor == -1 ? Utils.ZoomScaleIncludeDpi(context) : zoomFactor;
            double zoomScaleX = (applyDisplayFormulas && this.Worksheet.View.DisplayFormulas) ? zoomScale * 2D : zoomScale;
            var point = this.GetCommentIndicatorPoint(row, column, zoomScale, applyDisplayFormulas);
            double width, height;
            // The anchor point is measured from the origin, which gives the indicator's pixel
            // position.
            GetDistance(ref AnchorPoint.Origin, ref point, out width, out height, zoomScaleX, zoomScale);
            return new Point(width, height);
        }

        /// <summary>
        /// Finds the comment cell's indicator corner in pixels, then converts that pixel offset
        /// back into an anchor point at the same zoom.
        /// </summary>
        protected AnchorPoint GetCommentIndicatorPoint(int row, int column, double zoomFactor, bool applyDisplayFormulas)
        {
            var layoutManager = this.Worksheet._layoutManager;
            double width, height;
            double zoomScaleY = zoomFactor;
            double zoomScaleX = (applyDisplayFormulas && this.Worksheet.View.DisplayFormulas) ? zoomScaleY * 2D : zoomScaleY;

            // x and y are measured to the comment cell's own top-left corner, even when that cell
            // is part of a merged range.
            AnchorPoint startPoint = new AnchorPoint(row, 0, column, 0);
            double x, y;
            GetDistance(ref AnchorPoint.Origin, ref startPoint, out x, out y, zoomScaleX, zoomScaleY);
            var position = GetCommentIndicatorPosition(startPoint.Row, startPoint.Column);
            Reference reference;
            // For a merged cell, the size is the distance across the whole merged range, so the
            // corner lands on the range's edge.
            if (layoutManager.FindMergedCell(row, column, out reference))
            {
                var start = new AnchorPoint(reference.Row, 0, reference.Column, 0);
                var end = new AnchorPoint(reference.Row + reference.RowCount, 0, reference.Column + reference.ColumnCount, 0);
                layoutManager.GetDistance(ref start, ref end, out width, out height, zoomScaleX, zoomScaleY);
            }
            else
            {
                // The width and height of a single cell are rounded up to whole pixels after
                // scaling.
                width = Math.Ceiling(layoutManager.GetColumnWidth(column) * zoomScaleX);
                height = Math.Ceiling(layoutManager.GetRowHeight(row) * zoomScaleY);
            }
            // TopLeft and any other alignment keep the top-left corner; the other cases add the
            // width and/or the height.
            switch (position)
            {
                case RectAlignment.BottomLeft:
                    y += height;
                    break;
                case RectAlignment.BottomRight:
                    y += height;
                    x += width;
                    break;
                case RectAlignment.TopRight:
                    x += width;
                    break;
            }

            startPoint = AnchorPoint.Origin;
            // MoveBy turns the pixel offset back into a row, column and offset anchor using the
            // same zoom and formula-display setting.
            this.MoveBy(ref startPoint, x, y, zoomScaleY, applyDisplayFormulas && this.Worksheet.View.DisplayFormulas);
            return startPoint;
        }

        protected internal virtual Rectangle GetPaintRectangle(Shape shape, IDrawingContext context)
        {
            double zoomScale = Utils.ZoomScaleIncludeDpi(context);
            double zoomScaleX = this.Worksheet.View.DisplayFormulas ? zoomScale * 2D : zoomScale;
            var rect = GetRectangle(context, shape, zoomScaleX, zoomScale, true);
            // Clearing the location leaves only the size, so the shape is painted from its own
            // top-left corner.
            rect.Location = default;
            return rect;
        }

        /// <summary>
        /// Places a hovering comment popup next to its cell. It first tries 15 scaled pixels right
        /// of the cell, then 15 pixels left of it, and then aligns the top 10 pixels above the
        /// cell. CanMove decides each step, and any step it refuses is skipped.
        /// </summary>
        public Rectangle GetHoveringCommentRectangle(IDrawingContext context, CellNote shape)
        {
            double zoomScale = Utils.ZoomScaleIncludeDpi(context);
            double zoomScaleX = this.Worksheet.View.DisplayFormulas ? zoomScale * 2D : zoomScale;
            var rect = GetRectangle(null, shape, zoomScaleX, zoomScale, true);

            int row = shape.Comment.Row;
            int column = shape.Comment.Column;
            var cellPoint = new AnchorPoint(row, 0, column, 0);
            AnchorPoint anchorPoint;
            // The cell rectangle spans from the comment cell to an end anchor one step beyond it;
            // for a merged cell the end anchor comes from the merged range.
            if (ownerWorksheet._layoutManager.FindMergedCell(row, column, out Reference reference))
            {
                anchorPoint = new AnchorPoint(reference.Row + 1, 0, reference.Column2 + 1, 0);
            }
            else
            {
                anchorPoint = new AnchorPoint(row + 1, 0, column + 1, 0);
            }
            var cellRect = GetRectangle(ref cellPoint, ref anchorPoint, ref AnchorPoint.Origin, zoomScaleX, zoomScale);

            // The note is brought inside the layout before the offsets are computed, so they are
            // relative to its pulled-in position.
            PullRectangleInsideLayout(ref rect);

            //the horizontal location of popup note
            var offsetX = cellRect.Right + 15 * zoomScaleX - rect.X;
            var offsetY = 0D;
            // offsetX is the move that puts the note's left edge 15 scaled pixels right of the
            // cell; CanMove receives both offsets by ref.
            var can = CanMove(new DrawingObject[] { shape }, ref offsetX, ref offsetY,
                context.RightToLeft, this.Worksheet.View.DisplayFormulas, zoomScale);
            if (can)
            {
                rect.Offset(offsetX, 0);
            }
            else
            {
                // The fallback puts the note's right edge 15 scaled pixels left of the cell's left
                // edge.
                offsetX = cellRect.X - 15 * zoomScaleX - rect.Right;
                can = CanMove(new DrawingObject[] { shape }, ref offsetX, ref offsetY,
                    context.RightToLeft, this.Worksheet.View.DisplayFormulas, zoomScale);
                if (can)
                {
                    rect.Offset(offsetX, 0);
                }
            }
            //the vertical location of popup note
            offsetY = cellRect.Top - 10 * zoomScale - rect.Y;
            // The vertical move aims the note's top 10 scaled pixels above the cell's top edge.
            var can1 = CanMove(new DrawingObject[] { shape }, ref offsetX, ref offsetY,
                context.RightToLeft, this.Worksheet.View.DisplayFormulas, zoomScale);
            if (can1)
            {
                // The top edge is kept at 1 or more, so a comment in the first row does not put
                // the popup above the visible area.
                rect.Y = Math.Max(cellRect.Top - 10 * zoomScale, 1);
            }
            return rect;
        }
    }
}
