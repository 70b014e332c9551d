/*
 * Keeps the cached geometry of a worksheet's drawing objects in step with its rows, columns and
 * objects, and answers which objects lie in a cell range. Invalidation clears an object's
 * CachedLayout flag and, for top-level objects, queues it in paintingObjects. PerformLayout later
 * drains that queue, computes each cached rectangle from anchors or from the parent, and registers
 * top-level painting bounds in floatingObjectTree. Cell-range lookups go through spatialIndex,
 * whose x axis is the column and y axis the row, and free-floating objects are checked separately.
 * Option-button groups are normalised to at most one checked button and one linked cell, and an
 * active shape-editing session is refreshed along with the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Core;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.Drawing;

public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IReadonlyArray<IButton>, IDropDowns, IReadonlyArray<IDropDown>, ICheckBoxes, IReadonlyArray<ICheckBox>, ISpinners, IReadonlyArray<ISpinner>, IListBoxes, IReadonlyArray<IListBox>, IOptionButtons, IReadonlyArray<IOptionButton>, IGroupBoxes, IReadonlyArray<IGroupBox>, ILabels, IReadonlyArray<ILabel>, IScrollBars, IReadonlyArray<IScrollBar>, GrapeCity.Spreadsheet.Slicers.ISlicers
{
    /// <summary>
    /// Recursively walks drawingObject and adds every option button it finds to groupBox. A button
    /// moves into this group only when it has no group yet or when its current group's frame
    /// overlaps this group's frame. Group shapes are searched through all their children, at any
    /// depth.
    /// </summary>
    void AddOptionButtonsToGroup(GroupBox groupBox, DrawingObject drawingObject)
    {
        // The group box's parent control shape is its frame on the sheet, and it is the rectangle
        // used for the overlap test below.
        var frame = (ControlShape)groupBox.Parent;
        ControlShape cs;
        if ((cs = drawingObject as ControlShape) != null)
        {
            if (cs.Control is OptionButton o)
            {
                // o._groupBox.Parent is the frame of the group the button already belongs to. A
                // button whose current frame does not overlap this frame keeps its existing group.
                if (o._groupBox == null || (o._groupBox.Parent).Overlaps(frame))
                {
                    groupBox.AddOptionButton(o);
                }
                // An option button is a leaf, so the search stops here instead of falling through
                // to the group-shape branch.
                return;
            }
        }

        if (drawingObject is GroupShape g)
        {
            // The child list's backing array and size are read directly; only the first count
            // entries of the array are valid.
            int count = g._childShapes._size;
            Shape[] items = g._childShapes._innerArray;
            for (int i = 0; i != count; i++)
            {
                AddOptionButtonsToGroup(groupBox, items[i]);
            }
        }
    }
    /// <summary>
    /// Makes each option-button set consistent. Every button after the first gives up its linked
    /// cell, passing it to the first button if the first had none. Only the first checked button
    /// stays checked, and the first button writes the 1-based position of that checked button to
    /// the cell, or 0 when none is checked. The sheet-level set, meaning buttons with no group box,
    /// is handled only when updateWorksheetDrawingCellValue is true. Afterwards each of the first
    /// length groups in effectedGroup is handled.
    /// </summary>
    internal void CorrectOptionButtonWhenGroupModified(bool updateWorksheetDrawingCellValue, GroupBox[] effectedGroup, int length)
    {
        if (updateWorksheetDrawingCellValue)
        {
            var shapes = _controlShapes._innerArray;
            int count = _controlShapes._size;
            // Counts buttons up to and including the first checked one, so it ends as the checked
            // button's 1-based position. Example: A unchecked, B checked, C checked gives 1, then
            // 2, then no further increment, so the value is 2 and C is unchecked.
            int sheetDrawingCellValue = 0;
            bool containsCheckedOptionButton = false;
            OptionButton firstOb = null;
            bool originalLinkedCell = false;

            for (int i = 0; i < count; i++)
            {
                var ctrl = shapes[i].Control;
                if (ctrl.FormControlType != FormControl.OptionButton)
                    continue;
                var ob = (OptionButton)ctrl;
                // Only buttons without a group box belong to the sheet-level set; grouped buttons
                // are handled in the second loop.
                if (ob._groupBox == null)
                {
                    // A non-zero counter means the first ungrouped button has already been seen
                    // and stored in firstOb.
                    if (sheetDrawingCellValue != 0)
                    {
                        if (ob.IsLinkedCellAvailable())
                        {
                            if (!originalLinkedCell)
                            {
                                firstOb.LinkedCell = ob.LinkedCell;//preserve original worksheet.drawing cell value.
                                originalLinkedCell = true;
                            }

                            // Only one button per set may keep a linked cell, so any later one is
                            // cleared after its cell has been handed to the first button when
                            // needed.
                            ob.LinkedCell = "";
                        }
                    }
                    else
                    {
                        firstOb = ob;
                        // Records whether the first button already owns a linked cell, so that
                        // only the earliest later cell is ever copied to it.
                        originalLinkedCell = firstOb.IsLinkedCellAvailable();
                    }

                    // Once a checked button has been found, the counter is frozen and any further
                    // checked buttons are unchecked.
                    if (containsCheckedOptionButton)
                    {
                        if (ob.Checked)
                        {
                            ob.Checked = false;
                        }
                    }
                    else
                    {
                        sheetDrawingCellValue++;
                        if (ob.Checked)
                        {
                            containsCheckedOptionButton = true;
                        }
                    }
                }
            }

            if (firstOb != null)
            {
                // With no checked button the value written is 0 rather than the count of buttons
                // seen.
                firstOb.SetValueToCellInternal(containsCheckedOptionButton ? sheetDrawingCellValue : 0, false);
            }
        }

        // Only the first length entries of effectedGroup are processed, so the array may be longer
        // than the number of groups in use.
        for (int i = 0; i < length; i++)
        {
            bool containsCheckedOptionButton = false;
            OptionButton firstOb = null;
            int sheetDrawingCellValue = 0;

            var group = effectedGroup[i];
            var innerArray = group._optionButtons._innerArray;
            int size = group._optionButtons._size;
            // An empty group has no first button to hold the value, so nothing is written for it.
            if (size != 0)
            {
                // The first button in the group's list is handled before the loop: it seeds
                // firstOb, the checked state and a count of 1.
                OptionButton ob = innerArray[0];
                firstOb = ob;
                bool originalLinkedCell = ob.IsLinkedCellAvailable();
                containsCheckedOptionButton = ob.Checked;
                sheetDrawingCellValue++;
                for (int j = 1; j < size; j++)
                {
                    ob = innerArray[j];
                    // Same hand-over as the sheet-level pass: the first available later cell moves
                    // to firstOb if firstOb had none, and every later button's linked cell is
                    // cleared.
                    if (ob.IsLinkedCellAvailable())
                    {
                        if (!originalLinkedCell)
                        {
                            firstOb.LinkedCell = ob.LinkedCell;
                            originalLinkedCell = true;
                        }
                        ob.LinkedCell = "";
                    }

                    if (containsCheckedOptionButton)
                    {
                        if (ob.Checked)
                        {
                            ob.Checked = false;
                        }
                    }
                    else
                    {
                        if (ob.Checked)
                        {
                            containsCheckedOptionButton = true;
                        }
                        sheetDrawingCellValue++;
                    }
                }

                if (firstOb != null)
                {
                    firstOb.SetValueToCellInternal(containsCheckedOptionButton ? sheetDrawingCellValue : 0, false);
                }
            }
        }
    }

    /// <summary>
    /// Drops the cached layout of every top-level object and all of its descendants. When
    /// clearShapeEditingData is set, it also rebuilds the path of the shape being edited.
    /// </summary>
    internal void InvalidatePaintingRectangle(bool clearShapeEditingData = false)
    {
        int count = _drawingObjects._size;
        var items = _drawingObjects._innerArray;
        for (int i = 0; i < count; i++)
        {
            // Ancestors are excluded because top-level objects have no group parent to climb to.
            ClearCachePaintingLayout(items[i], includeAncestors: false, includeDescendants: true, clearShapeEditingData: clearShapeEditingData);
        }

        var editingData = ShapeEditingData;
        if (editingData != null & clearShapeEditingData)
        {
            var shape = editingData.Shape;
            // Only primitive auto shapes have a path that is rebuilt here; NotPrimitive shapes are
            // skipped.
            if (shape != null && shape.AutoShapeType != AutoShapeType.NotPrimitive) //gh-712521
            {
                BuildCustomPath(shape, true);
            }
        }
    }

    /// <summary>
    /// With a null argument, recurses over every top-level object without walking up. Otherwise it
    /// queues the object for repainting if its layout was cached, clears that flag and resets its
    /// drawing cache. It then optionally walks down through composite children and up through
    /// GroupShape parents, and finally clears any matching shape-editing cache.
    /// </summary>
    public void ClearCachePaintingLayout(DrawingObject drawingObject = null, bool includeAncestors = true, bool includeDescendants = false, bool clearShapeEditingData = false)
    {
        if (drawingObject == null)
        {
            int count = _drawingObjects._size;
            var items = _drawingObjects._innerArray;
            for (int i = 0; i < count; i++)
            {
                ClearCachePaintingLayout(items[i], false, includeDescendants, clearShapeEditingData);
            }
        }
        else
        {
            if (drawingObject.IsCachedLayout)
            {
                // InvalidatePainting is called while CachedLayout is still set, and the flag is
                // removed right afterwards.
                InvalidatePainting(drawingObject);
                drawingObject._state &= ~DrawingObjectState.CachedLayout;
            }
            drawingObject.ResetDrawingCache();
            if (includeDescendants)
            {
                if (drawingObject is ICompositeShape g)
                {
                    for (int i = g.Count, j = 0; j != i; j++)
                    {
                        // Children are walked downward only, with ancestors off, so a child never
                        // climbs back to the parent that is already being cleared.
                        ClearCachePaintingLayout((DrawingObject)g[j], false, true, clearShapeEditingData);
                    }
                }
            }
            // Parents are walked upward only, with descendants off, so siblings of the starting
            // object are not cleared.
            if (includeAncestors && drawingObject._parent is GroupShape g2)
            {
                ClearCachePaintingLayout(g2, true, false, clearShapeEditingData);
            }

            ClearEditingCacheIfNeed(drawingObject, clearShapeEditingData);
        }
    }

    /// <summary>
    /// Invalidates one object and, by default, every descendant. Unlike ClearCachePaintingLayout,
    /// it never walks up to parents, and a GraphicFrame also carries the invalidation to the
    /// graphic object it hosts.
    /// </summary>
    public void InvalidateLayout(DrawingObject drawingObject, bool resetGeometryDrawing = true, bool clearShapeEditingData = false, bool includeDescendants = true)
    {
        if (resetGeometryDrawing)
        {
            drawingObject.ResetDrawingCache();
            if (drawingObject is Picture p)
            {
                // A picture fed by a camera tool shows a live range, so that view is invalidated
                // along with the geometry.
                if (p._cameraTool != null)
                {
                    p.InvalidateCamera();
                }
            }
        }

        if (includeDescendants)
        {
            if (drawingObject is ICompositeShape g)
            {
                // The child count is read once before the loop starts.
                for (int i = g.Count, j = 0; j < i; j++)
                {
                    InvalidateLayout((DrawingObject)g[j], resetGeometryDrawing, clearShapeEditingData, includeDescendants);
                }
            }
        }

        if (drawingObject is GraphicFrame gf)
        {
            // The hosted graphic object is a separate DrawingObject with its own cache, so it is
            // invalidated through the same call with the same flags.
            InvalidateLayout(gf.GraphicObject, resetGeometryDrawing, clearShapeEditingData, includeDescendants);
        }

        // Only objects with a computed layout need to be requeued for painting; the flag is
        // cleared after queuing, as in ClearCachePaintingLayout.
        if (drawingObject.IsCachedLayout)
        {
            InvalidatePainting(drawingObject);
            drawingObject._state &= ~DrawingObjectState.CachedLayout;
        }

        ClearEditingCacheIfNeed(drawingObject, clearShapeEditingData);
    }

    /// <summary>
    /// Acts only while a shape-editing session is editing shape nodes. If shape is the edited
    /// shape, its editing cache is cleared. If shape is a group, its children are searched
    /// recursively, so invalidating a group also reaches an edited shape nested inside it.
    /// </summary>
    internal void ClearEditingCacheIfNeed(DrawingObject shape, bool clearShapeEditingData = false)
    {
        var editingData = ShapeEditingData;
        if (editingData != null && editingData._editingShapeNodes)
        {
            if (object.ReferenceEquals(editingData.Shape, shape))
            {
                editingData.ClearCache(clearShapeEditingData);
            }
            else
            {
                if (shape is GroupShape groupShape)
                {
                    for (int i = groupShape._childShapes._size, j = 0; j < i; j++)
                    {
                        ClearEditingCacheIfNeed(groupShape._childShapes._innerArray[j], clearShapeEditingData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues a top-level object for PerformLayout and removes its old painting bounds from
    /// floatingObjectTree. It ignores objects that are being laid out right now, objects with a
    /// parent, which are painted through their top-level ancestor, and legacy objects.
    /// </summary>
    internal void InvalidatePainting(DrawingObject drawingObject)
    {
        if ((drawingObject._state & DrawingObjectState.CalculatingLayout) != 0
            || drawingObject._parent != null
            || drawingObject.IsLegacy
            )
            return;

        if ((drawingObject._state & DrawingObjectState.CachedPaintingRect) != 0)
        {
            drawingObject._state &= ~DrawingObjectState.CachedPaintingRect;
            // A negative _paintX2 marks an object that PerformLayout did not insert into the tree
            // because it was hidden or off-sheet, so there is no entry to remove.
            if (drawingObject._paintX2 >= 0)
            {
                floatingObjectTree.Remove(drawingObject._paintX, drawingObject._paintY, drawingObject._paintX2, drawingObject._paintY2, drawingObject);
            }
            paintingObjects.Add(drawingObject);
        }
        else if (paintingObjects.IndexOf(drawingObject) == -1)
        {
            paintingObjects.Add(drawingObject);
        }
    }

    /// <summary>
    /// Reacts to a change in row or column layout over a cell range. Every indexed object in the
    /// range gets OnLayoutChanged, selected shapes among them are reported to the UI as moved or
    /// sized, and a picture being cropped restarts cropping when its anchors fall in the range.
    /// Legacy comments in the range have their cached layout invalidated.
    /// </summary>
    internal void LayoutChanged(int row, int column, int row2, int column2)
    {
        //gh-519322: Should recalculate shapes which are already computed.
        if (row == -1)
        {
            // A row of -1 means whole columns changed, so the row span becomes every row.
            row = 0;
            row2 = int.MaxValue;
        }

        if (column == -1)//For column editing
        {
            column = 0;
            column2 = int.MaxValue;
        }
        // spatialIndex takes column bounds as x and row bounds as y, which is why the column comes
        // first in the query.
        var rtree = spatialIndex;
        int[] s;
        int count;
        s = rtree.QueryIndexes(column, row, column2, row2, out count, null);
        if (count != 0)
        {
            var selectedShapes = new DynamicArray<Shape>(count);
            var diy = rtree._values;
            var nodes = rtree._nodes;
            for (int i = 0; i != count; i++)
            {
                // Each query result is a node index, and the node's Index points into the tree's
                // value array that holds the objects.
                var obj = diy[nodes[s[i]].Index];
                obj.OnLayoutChanged(false, true);
                if ((obj is Shape sp) && (sp.Selected))
                    selectedShapes.Add(sp);
            }
            if (selectedShapes._size > 0)
            {
                var w = ownerWorksheet;
                var wb = w._workbookSet;
                // Selected shapes are reported only when a UI manager is attached; otherwise the
                // collected list is simply dropped.
                if (wb._isUIManagerAttached)
                {
                    wb._uiManager.OnShapeChanged(w, new ShapeEventArgs(selectedShapes.ToArray(), ShapeChangeType.MoveOrSize));
                }
            }
        }

        if (ShapeEditingData != null && ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.CroppingPicture)
        {
            var pic = ShapeEditingData.TargetPicture;
            var shouldStopCropping = false;
            // For MoveAndSize the end anchor is tested and control then falls into the
            // start-anchor test. For Move only the start anchor matters, and other placements
            // never restart cropping. A row match or a column match is enough, so after a -1
            // expansion the test always passes: LayoutChanged(5, -1, 7, -1) widens the columns to
            // 0..int.MaxValue, so any column satisfies the second half.
            switch (pic._placement)
            {
                case Placement.MoveAndSize:
                    var endPt = pic._endAnchorPoint;
                    if ((endPt.Row >= row && endPt.Row <= row2) || ((endPt.Column >= column && endPt.Column <= column2)))
                    {
                        shouldStopCropping = true;
                    }
                    goto case Placement.Move;
                case Placement.Move:
                    var startPt = pic._startAnchorPoint;
                    if ((startPt.Row >= row && startPt.Row <= row2) || ((startPt.Column >= column && startPt.Column <= column2)))
                    {
                        shouldStopCropping = true;
                    }
                    break;
            }

            if (shouldStopCropping)
            {
                //need to refresh detail cropping layout
                StopCropping(false);
                // Cropping is stopped and started again on the same picture so that its cropping
                // layout is rebuilt from the new cell geometry.
                StartCropping(pic, false);
            }
        }

        //gh#992541: Should recalculate comments which are already computed.
        if (Worksheet.IsCommentStorageAvailable())
        {
            // Only legacy comments are visited, and only a note whose layout was already computed
            // is invalidated, with its editing cache cleared as well.
            CommentStorage commentStorage = Worksheet.CommentStorage;
            foreach (KeyValuePair<CellReference, CommentBase> kvp in
                commentStorage.EnumerateNonEmptyItems(row, column, row2, column2))
            {
                CommentBase c = kvp.Value;
                if (c.IsLegacyComment())
                {
                    CellNote n = ((Comment)c)._cellNote;
                    if (n.IsCachedLayout)
                    {
                        InvalidateLayout(n, true, true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Invalidates every indexed object in the cell range whose layout is cached, together with its
    /// descendants. It then invalidates the note of every comment in the range that is permanently
    /// visible, whether or not that note was cached.
    /// </summary>
    internal void InvalidateLayout(int row, int column, int row2, int column2)
    { 
        var rtree = spatialIndex;
        int[] s;
        int count;
        s = rtree.QueryIndexes(column, row, column2, row2, out count, null);
        if (count != 0)
        {
            var objects = rtree._values;
            var nodes = rtree._nodes;
            for (int i = 0; i != count; i++)
            {
                var obj = objects[nodes[s[i]].Index];
                if (obj.IsCachedLayout)
                {
                    InvalidateLayout(obj, true, true, true);
                }

                // Inside the loop, a transforming shape that is anchored to cells and is a
                // primitive has its path rebuilt for each object found, not only when the hit
                // object is the edited shape.
                if (ShapeEditingData != null && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.TransformingShape)
                {
                    var shape = ShapeEditingData.Shape;
                    if (shape._placement != Placement.FreeFloating && shape.AutoShapeType != AutoShapeType.NotPrimitive)
                    {
                        BuildCustomPath(shape, true);
                    }
                }
            }
        }

        //gh#992541: Should recalculate comments which are already computed.
        var comments = Worksheet.CommentStorage.EnumerateNonEmptyValues(row, column, row2, column2).ToList();
        foreach (CommentBase c in comments)
        {
            if (c is Comment comment && comment._cellNote.PermanentVisible)
            {
                InvalidateLayout(comment._cellNote, true, true, true); //we should recalculate comment size instantly, because its size might be changed when AutoSize property is enabled.
            }
        }
    }

    /// <summary>
    /// Invalidates every object that lies at or to the right of and below the anchor cell.
    /// Cell-anchored objects are found through spatialIndex using the cell span from the anchor to
    /// int.MaxValue. Objects with registered painting bounds are found through floatingObjectTree,
    /// measured from the anchor cell's top-left corner.
    /// </summary>
    internal void InvalidateLayout(int anchorRow, int anchorColumn)
    {
        if (IsAvailable())
        {
            var rtree = spatialIndex;
            int[] s;
            int count;
            s = rtree.QueryIndexes(anchorColumn, anchorRow, int.MaxValue, int.MaxValue, out count, null);
            if (count != 0)
            {
                var objects = rtree._values;
                var nodes = rtree._nodes;
                for (int i = 0; i != count; i++)
                {
                    var obj = objects[nodes[s[i]].Index];
                    if (obj.IsCachedLayout)
                    {
                        InvalidateLayout(obj, true, true, true);
                    }

                    if (ShapeEditingData != null)
                    {
                        var editingData = ShapeEditingData;
                        if (editingData.EditingType == ShapeEditingData.ShapeEditingType.TransformingShape)
                        {
                            var shape = editingData.Shape;
                            if (shape._placement != Placement.FreeFloating && shape.AutoShapeType != AutoShapeType.NotPrimitive)
                            {
                                BuildCustomPath(editingData.Shape, true);
                            }
                        }
                    }
                }
            }

            var rtreeFloating = floatingObjectTree;
            // The anchor cell's top-left corner is turned into a distance from the sheet origin at
            // scale 1. Painting bounds are stored in those same distance units, so the result can
            // be used to query floatingObjectTree.
            var tl = new AnchorPoint(anchorRow, 0.0, anchorColumn, 0.0);
            double l, t;
            GetDistance(ref AnchorPoint.Origin, ref tl, out l, out t, 1.0, 1.0);
            // The query runs to double.MaxValue, so everything whose painting bounds reach past
            // the anchor corner on both axes is returned.
            s = rtreeFloating.QueryIndexes(l, t, double.MaxValue, double.MaxValue, out count);
            if (count != 0)
            {
                var objects = rtreeFloating._values;
                var nodes = rtreeFloating._nodes;
                for (int i = 0; i != count; i++)
                {
                    var obj = objects[nodes[s[i]].Index];
                    if (obj.IsCachedLayout)
                    {
                        InvalidateLayout(obj, true, true, true);
                    }

                    if (ShapeEditingData != null && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.TransformingShape)
                    {
                        var shape = ShapeEditingData.Shape;
                        if (shape._placement != Placement.FreeFloating && shape.AutoShapeType != AutoShapeType.NotPrimitive)
                        {
                            BuildCustomPath(shape, true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Brings auto-sized camera pictures into line with the range they show, but only while the
    /// camera tool has no image. For a picture, it returns the result of AutoSizeWithCameraTool.
    /// For a group, it walks the group only when the group's layout is cached and always returns
    /// false.
    /// </summary>
    bool AutoSizeCameraPictures(DrawingObject dobj, bool calculateNow)
    {
        Picture picture;
        if ((picture = dobj as Picture) != null)
        {
            if (picture._autoSize)
            {
                var tool = picture._cameraTool;
                if (tool != null && tool.Image == null)
                {
                    return picture.AutoSizeWithCameraTool(false, calculateNow);
                }
            }
        }
        else
        {
            if (dobj is GroupShape group)
            {
                if ((group._state & DrawingObjectState.CachedLayout) != 0)
                {
                    var items = group._childShapes._innerArray;
                    int count = group._childShapes._size;
                    for (int i = 0; i < count; i++)
                    {
                        switch (items[i].Type)
                        {
                            case ShapeType.Picture:
                            case ShapeType.LinkedPicture:
                                var p = (Picture)items[i];
                                // A child whose layout is cached or is being calculated is
                                // skipped. Children that do qualify are resized immediately with
                                // calculateNow true, whatever the caller passed in.
                                if (p._autoSize && ((p._state & (DrawingObjectState.CachedLayout | DrawingObjectState.CalculatingLayout)) == 0))
                                {
                                    var tool = p._cameraTool;
                                    if (tool != null && tool.Image == null)
                                    {
                                        p.AutoSizeWithCameraTool(false, calculateNow: true);
                                    }
                                }

                                break;
                            case ShapeType.Group:
                                AutoSizeCameraPictures(items[i], calculateNow);
                                break;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Computes cached layout, and when painting is true the painting bounds as well. It works
    /// either on a single object or, when drawingObject is null, on every object in
    /// paintingObjects. Pictures that auto-sized during a non-painting pass are reported to their
    /// shapes and to the UI manager once the loop has finished.
    /// </summary>
    internal void PerformLayout(bool painting, DrawingObject drawingObject = null)
    {
        GrapeCity.Drawing.Rectangle rect = default;
        List<Shape> artReferenceReferenceRangeList = null;
        DrawingObject[] items;
        int count, i;
        var worksheet = Worksheet;
        var ws = worksheet._workbookSet;
        // One drawing context is shared by every object in this pass, including recursive parent
        // layouts, and it is disposed after the loop.
        var drawingContext = ws._factory.CreateDrawingContext(worksheet.Workbook, null, true);
        if (drawingObject == null)
        {
            // Starting at -1 with a null object makes the first iteration skip the body; the
            // increment then loads items[0].
            i = -1;
            count = paintingObjects._size;
            items = paintingObjects._innerArray;
            if (painting)
            {
                // The queue's array and count have already been captured, so clearing the queue
                // here marks everything as handled before the loop runs.
                paintingObjects.Clear();
            }
        }
        else
        {
            // With count 0, the increment after the single object ends the loop at once.
            i = count = 0;
            items = null;

            if (painting && drawingObject.Parent == null)
            {
                paintingObjects.Remove(drawingObject);
            }
        }

        while (true)
        {
            // Objects whose painting bounds are already cached are skipped. So are objects that
            // are in the middle of layout, which stops the parent recursion below from looping
            // back to them.
            if (drawingObject != null && (drawingObject._state & (DrawingObjectState.CachedPaintingRect | DrawingObjectState.CalculatingLayout)) == 0)
            {
                // While this flag is set, InvalidatePainting ignores the object, so invalidations
                // triggered during its own layout do not requeue it.
                drawingObject._state |= DrawingObjectState.CalculatingLayout;
                //When an embedded picture with the autoSize setting is enabled, the picture's size must synchronize with camera tool's reference.
                bool isPictureResized = AutoSizeCameraPictures(drawingObject, false);
                if (isPictureResized)
                {
                    artReferenceReferenceRangeList ??= new();
                    artReferenceReferenceRangeList.Add((Shape)drawingObject);
                }
                var parent = drawingObject.Parent;
                if (parent != null)
                {
                    //1. This drawing object is a graphical object, the values of the position and the size must be calculated through the parent object.

                    if (!parent.IsCachedLayout)
                    {
                        //recalculate parent
                        PerformLayout(painting, parent);//if there has been no calculation, do calculation first.
                    }

                    // The parent's rectangle is moved to the origin before the child is placed, so
                    // the child's cached position is relative to its parent.
                    rect = GetRectangle(drawingContext, parent, false); //parent rectangle.
                    rect.Location = default;
                    // The final argument to CalculateRect is 1, the same scale used for the other
                    // layout calls in this method.
                    rect = parent.CalculateRect(drawingContext, drawingObject, rect, 1);
                    drawingObject._cachedX = rect.left;
                    drawingObject._cachedY = rect.top;
                    drawingObject._cachedWidth = rect.Width;
                    drawingObject._cachedHeight = rect.Height;

                    //gh-595761: The object owning GraphicObject should set its position and size
                    if (drawingObject is GraphicFrame graphicFrame)
                    {
                        var graphicObject = graphicFrame.GraphicObject;
                        graphicObject._cachedX = rect.left;
                        graphicObject._cachedY = rect.top;
                        graphicObject._cachedWidth = rect.Width;
                        graphicObject._cachedHeight = rect.Height;
                    }
                }
                else
                {
                    //2. This drawing object is available as an independent object, the positions and sizes are calculated by the owner object if this drawing object has its owner.
                    if (drawingObject.IsCachedLayout && (drawingObject._state & DrawingObjectState.CachedPaintingRect) != 0)
                    {
                        //OPTIMIZE: current object's cached size is already used.
                        rect = new GrapeCity.Drawing.Rectangle(drawingObject._cachedX, drawingObject._cachedY, drawingObject._cachedX + drawingObject._cachedWidth, drawingObject._cachedY + drawingObject._cachedHeight);
                    }
                    else
                    {
                        // The edge values l, t, r and b are filled only at the end of this branch,
                        // from the possibly corrected rectangle.
                        double l = 0, t = 0, r = 0, b = 0;
                        AnchorPoint sp = drawingObject._startAnchorPoint;
                        AnchorPoint ep;
                        // On a chart sheet, the object that owns the first chart gets its end
                        // anchor from the sheet's bounds at scale 1, starting from cell (0,0),
                        // instead of from its stored end anchor. Only the end point returned by
                        // TryGetAnchorPoint is kept, and the start anchor stays as stored.
                        if (worksheet.Type == _WorksheetType.Chart && ownerWorksheet._drawing?._chartObjects.Length > 0 &&
                        drawingObject == ownerWorksheet._drawing._chartObjects._innerArray[0].Parent)
                        {//gh-316377 First the chart will not change its position with its sheet
                            ownerWorksheet._drawing.GetBoundsForChartSheet(1, out var cw, out var ch);
                            ownerWorksheet._drawing.TryGetAnchorPoint(0, 0, cw, ch, out var start, out ep);
                        }
                        else
                        {
                            ep = drawingObject._endAnchorPoint;
                        }


                        // sp and ep are local copies, so whatever TryCorrectAnchorPoints changes
                        // here applies only to this layout and not to the stored anchors.
                        TryCorrectAnchorPoints(drawingObject, ref sp, ref ep);

                        bool visible = IsVisible(drawingObject);
                        bool correctRectangle = true;

                        switch (drawingObject._placement)
                        {
                            case Placement.MoveAndSize:
                                if (visible)
                                {
                                    // For MoveAndSize, the rectangle runs between the two anchor
                                    // cells, measured from the sheet origin.
                                    rect = GetRectangle(ref sp, ref ep, ref AnchorPoint.Origin, 1, 1);
                                }
                                else
                                {
                                    // A hidden MoveAndSize object is collapsed to a zero-size
                                    // rectangle, and the correction step is switched off so that
                                    // it does not reshape that collapsed rectangle.
                                    rect = GrapeCity.Drawing.Rectangle.Empty;
                                    if (rect.Width == 0 || rect.Height == 0) // gh:969389 and gh:964976
                                    {
                                        if (rect.Width == 0)
                                        {
                                            rect.right = rect.left;
                                        }

                                        if (rect.Height == 0)
                                        {
                                            rect.top = rect.bottom;
                                        }

                                        correctRectangle = false;
                                    }
                                }
                                break;
                            case Placement.Move:
                                if (visible)
                                {
                                    // For Move, the start anchor gives the position and the end
                                    // anchor's offsets hold the width and height. Example: a start
                                    // at distance (120, 40) with ColumnOffset 80 and RowOffset 30
                                    // gives left 120, top 40, right 200, bottom 70.
                                    GetDistance(ref AnchorPoint.Origin, ref sp, out rect.left, out rect.top, 1, 1);
                                    rect.right = (drawingObject._cachedX = rect.left) + (drawingObject._cachedWidth = ep.ColumnOffset);
                                    rect.bottom = (drawingObject._cachedY = rect.top) + (drawingObject._cachedHeight = ep.RowOffset);
                                }
                                else
                                {
                                    rect = GrapeCity.Drawing.Rectangle.Empty;
                                }
                                break;
                            default:
                                // For free-floating objects, the start anchor's offsets are
                                // absolute x and y, and the end anchor's offsets are the width and
                                // height. No cell lookup is involved.
                                rect.right = (rect.left = drawingObject._cachedX = sp.ColumnOffset)
                                    + (drawingObject._cachedWidth = ep.ColumnOffset);
                                rect.bottom = (rect.top = drawingObject._cachedY = sp.RowOffset)
                                    + (drawingObject._cachedHeight = ep.RowOffset);
                                break;
                        }

                        if (correctRectangle)
                        {
                            CorrectDrawingObjectRectangle(drawingObject, ref rect);
                        }
                        l = rect.left;
                        t = rect.top;
                        r = rect.right;
                        b = rect.bottom;
                        // The cached fields are written again from the final rectangle, replacing
                        // the values assigned inside the Move and default cases before the
                        // correction step.
                        drawingObject._cachedX = l;
                        drawingObject._cachedY = t;
                        drawingObject._cachedWidth = r - l;
                        drawingObject._cachedHeight = b - t;
                    }//End of else. if(drawingObject.IsCachedLayout && (drawingObject._state & DrawingObjectState.CachedPaintingRect)!=0) else
                }
                drawingObject._state |= DrawingObjectState.CachedLayout;

                if (parent == null)
                {
                    //3. Register the drawing surface area of this object.
                    if (painting)
                    {
                        // Any earlier painting bounds are removed first, so the object never has
                        // two entries in floatingObjectTree.
                        if ((drawingObject._state & DrawingObjectState.CachedPaintingRect) != 0)
                        {
                            if (drawingObject._paintX2 >= 0)
                            {
                                floatingObjectTree.Remove(drawingObject._paintX, drawingObject._paintY, drawingObject._paintX2, drawingObject._paintY2, drawingObject);
                            }
                        }

                        bool visible = IsVisible(drawingObject);
                        if (!visible)
                        {
                            drawingObject._paintX2 = -1;
                        }
                        else
                        {

                            // The painting rectangle comes from GetDisplayRectangle, which can
                            // differ from the layout rectangle cached above.
                            rect = GetDisplayRectangle(drawingContext, drawingObject);

                            double l = rect.left, t = rect.top, r = rect.right, b = rect.bottom;
                            // Bounds that lie fully above or left of the sheet, or that are
                            // inverted, are not inserted. Otherwise left and top are clamped at 0.
                            // Example: (-10, 5, 30, 20) is inserted as (0, 5, 30, 20), while a
                            // right edge of -5 gives _paintX2 = -1.
                            if ((r >= 0) && (b >= 0) && (l <= r) && (t <= b)) // gh:969389 or gh:964976
                            {
                                l = Math.Max(0, l);
                                t = Math.Max(0, t);
                                // The stored painting bounds are updated only when layoutVersion
                                // is 0, but the tree insertion below happens in every case.
                                if (layoutVersion == 0)
                                {
                                    drawingObject._paintX = l;
                                    drawingObject._paintY = t;
                                    drawingObject._paintX2 = r;
                                    drawingObject._paintY2 = b;
                                }
                                floatingObjectTree.Insert(l, t, r, b, drawingObject);
                            }
                            else
                            {
                                drawingObject._paintX2 = -1;
                            }
                        }
                        // The flag is set even for hidden objects, so they are not laid out again
                        // until they are invalidated.
                        drawingObject._state |= DrawingObjectState.CachedPaintingRect;
                    }
                }
                drawingObject._state &= ~DrawingObjectState.CalculatingLayout;
            }

            if (++i >= count)
            {
                break;
            }
            drawingObject = items[i];
        }

        if (drawingContext != null)
        {
            drawingContext.Dispose();
        }

        // Resize notifications are sent only after a non-painting pass, and only for objects whose
        // own auto-size reported a change.
        if (!painting && artReferenceReferenceRangeList != null)
        {
            // The expression-structure setting of the calculation engine is turned into the flag
            // passed to each shape's NotifyUI.
            bool isFormulaInUse = !worksheet._workbookSet._calcEngine.IsPreventChangingExpressionRangeStructure;
            var resizzedShapes = artReferenceReferenceRangeList.ToArray();
            for (int j = 0; j < resizzedShapes.Length; j++)
            {
                resizzedShapes[j].NotifyUI(true, isFormulaInUse, true);
            }
            if (ws._isUIManagerAttached)
            {
                ws._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(resizzedShapes, ShapeChangeType.Resize));
            }
        }
    }
    /// <summary>
    /// Decides whether a drawing object should get a non-empty layout. Cell notes follow the
    /// visibility of their own row and column, or of their merged range. MoveAndSize objects follow
    /// the rows and columns between their anchors. Move objects follow their start cell only when
    /// they have no width or height. Every other case is visible.
    /// </summary>
    internal bool IsVisible(DrawingObject drawingObject)
    {
        LayoutManager f;
        if (drawingObject is CellNote note)
        {
            f = ownerWorksheet.LayoutManager;
            int row = note.Comment.Row;
            int column = note.Comment.Column;
            Reference mergedRangeAddress;
            // For a note on a merged cell, the merged range's column span and row span are tested
            // instead of the single cell.
            if (f.FindMergedCell(row, column, out mergedRangeAddress))
            {
                return !(f.GetColumnAxisVisibility().IsFilled(mergedRangeAddress.Column, mergedRangeAddress.Column2) ||
                    f.GetRowAxisVisibility().IsFilled(mergedRangeAddress.Row, mergedRangeAddress.Row2));
            }
            return !(f.GetColumnAxisVisibility().Get(column) || f.GetRowAxisVisibility().Get(row));
        }

        //Note that, In case that the placement is FreeFloating, step 1 is skipped and proceed to step2.
        //1.check the visibility of row. (When row is not visible, the shape is invisible.)
        if (drawingObject._placement == Placement.MoveAndSize)
        {
            LayoutManager layoutManager = Worksheet._layoutManager;
            int startRow = drawingObject._startAnchorPoint.Row;
            int startColumn = drawingObject._startAnchorPoint.Column;
            int endRow = drawingObject._endAnchorPoint.Row;
            int endColumn = drawingObject._endAnchorPoint.Column;
            // Both the row span and the column span between the anchors must report ContainsEmpty;
            // if either check fails, the object is treated as hidden.
            return layoutManager.GetRowAxisVisibilityAsIntervalBitmap(startRow, endRow, false).ContainsEmpty(startRow, endRow) &&
                   layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(startColumn, endColumn).ContainsEmpty(startColumn, endColumn);

        }
        else
        {
            //2.Check size of the shape in case that this drawing object is a resizable or fixed size object.
            if (drawingObject._placement == Placement.Move)
            {
                f = Worksheet._layoutManager;
                Shape shape = (Shape)drawingObject;
                // For Move placement, the end anchor's offsets hold the object's width and height
                // rather than a cell position.
                double width = shape._endAnchorPoint.ColumnOffset;
                double height = shape._endAnchorPoint.RowOffset;

                //Special care must be taken with autoSze Picture.
                //Since ExtendedOffset is used only when adding/loading/cloning pictures,
                //only cached size of picture is only used for ExtendedOffset not EndAnchorPoint
                Picture pic;
                // An auto-sized camera picture with a non-empty reference takes its size from that
                // referenced range, because its end offsets may not reflect the current size.
                if ((pic = drawingObject as Picture) != null && pic._autoSize && pic._cameraTool != null)
                    if (!pic._cameraTool.Reference.IsEmpty)
                        f.GetDistance(pic._cameraTool.Reference, out width, out height, 1, 1);
                
                int row = shape._startAnchorPoint.Row;
                int column = shape._startAnchorPoint.Column;
                // A zero-width or zero-height object has no extent of its own, so its visibility
                // depends on its start row and column being shown. Objects with a real size stay
                // visible here.
                if (width == 0 || height == 0)
                {
                    return f.GetRowAxisVisibilityAsIntervalBitmap(row, row, false).ContainsEmpty(row, row) &&
                     f.GetColumnAxisVisibilityAsIntervalBitmap(column, column).ContainsEmpty(column, column);
                }
            }
        }
        return true;
    }
    /// <summary>
    /// A negative row widens the query to all rows, from 0 to _rowCount - 1, and a negative column
    /// likewise widens it to all columns, before the query runs.
    /// </summary>
    internal DrawingObject[] QueryObjectsAutoCorrect(int row, int column, int row2, int column2, bool includeFreeFloating, bool overlapped)
    {
        if (row < 0)
        {
            row = 0;
            row2 = Worksheet._rowCount - 1;
        }

        if (column < 0)
        {
            column = 0;
            column2 = Worksheet._columnCount - 1;
        }

        return QueryObjects(row, column, row2, column2, includeFreeFloating, overlapped);
    }

    /// <summary>
    /// Turns cell bounds into anchors with zero offsets, so each bound points at the top-left
    /// corner of its cell.
    /// </summary>
    public DrawingObject[] QueryObjects(int row, int column, int row2, int column2, bool includeFreeFloating, bool overlapped = false)
    {
        var startAnchorPoint = new AnchorPoint(row, 0, column, 0);
        var endAnchorPoint = new AnchorPoint(row2, 0, column2, 0);
        return QueryObjects(ref startAnchorPoint, ref endAnchorPoint, includeFreeFloating, overlapped);
    }

    /// <summary>
    /// Returns the objects indexed in the cell range, optionally only those that actually overlap
    /// it. It can also add overlapping children of groups and free-floating objects collected from
    /// the same anchors. The result is null when there are no index hits and no free-floating hits,
    /// and it can be an empty array when index hits exist but are all filtered out.
    /// </summary>
    internal DrawingObject[] QueryObjects(ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, bool includeFreeFloating, bool overlapped = false, bool includeOffset = false, bool includeChild = false)
    {
        if (Worksheet.Type == _WorksheetType.Chart)
        {
            // Chart sheets are searched by anchors directly rather than through spatialIndex.
            return FindObjectsInAnchorRange(ref startAnchorPoint, ref endAnchorPoint, overlapped, includeChild);
        }
        var rtree = spatialIndex;
        int startRow = startAnchorPoint.Row,
            startColumn = startAnchorPoint.Column,
            endRow = endAnchorPoint.Row,
            endColumn = endAnchorPoint.Column;
        int[] s = rtree.QueryIndexes(startColumn, startRow, endColumn, endRow, out int count, null);
        if (count == 0)
        {
            if (includeFreeFloating)
            {
                var selectedFloating = CollectDrawingObjectsByAnchors(startAnchorPoint, endAnchorPoint, checkIntercept: overlapped, true, includeOffset);
                if (selectedFloating._size != 0)
                {
                    return selectedFloating.ToArray();
                }
            }
            return null;
        }

        var selected = new DynamicArray<DrawingObject>(count);
        var diy = rtree._values;
        var nodes = rtree._nodes;
        for (int i = 0; i != count; i++)
        {
            var obj = diy[nodes[s[i]].Index];
            // With overlapped false, every index hit is taken; with it true, each hit must also
            // pass the anchor overlap test, including offsets when includeOffset is set.
            if (overlapped == false ||
                (obj.IsOverlapped(ref startAnchorPoint, ref endAnchorPoint, includeOffset)))
                selected.Add(obj);

            // Each group child is added on its own overlap test, which does not depend on the
            // overlapped flag or on whether the group itself was added.
            if (includeChild && (obj is GroupShape gs))
            {
                for (int j = 0, cnt = gs._childShapes._size; j < cnt; j++)
                {
                    DrawingObject child = gs._childShapes._innerArray[j];
                    if (child.IsOverlapped(ref startAnchorPoint, ref endAnchorPoint, includeOffset))
                        selected.Add(child);
                }
            }
        }

        // Free-floating objects are not in spatialIndex, so they are collected from the anchors
        // and appended after the cell-anchored results.
        if (includeFreeFloating)
        {
            var selectedFloating = CollectDrawingObjectsByAnchors(startAnchorPoint, endAnchorPoint, checkIntercept: overlapped, true, includeOffset);
            if ((count = selectedFloating._size) != 0)
            {
                var items = selectedFloating._innerArray;
                for (int i = 0; i != count; i++)
                {
                    selected.Add(items[i]);
                }
            }
        }

        return selected.ToArray();
    }

    /// <summary>
    /// Reports whether any object touches the cell range. Cell-anchored objects are checked through
    /// spatialIndex unless only comments are wanted. Free-floating objects are checked by turning
    /// their pixel position and size back into cells.
    /// </summary>
    internal bool IsContainsShape(int row, int column, int row2, int column2, QueryShapeType queryShapeType = QueryShapeType.All)
    {
        if (queryShapeType != QueryShapeType.Comment)
        {
            _ = spatialIndex.QueryIndexes(column, row, column2, row2, out int count, null);
            if (count != 0)
            {
                return true;
            }
        }

        int i;
        DrawingObject drawingObject;
        DrawingObject[] items;
        int count1 = _drawingObjects._size;
        if (count1 != 0) //qc#840417
        {
            items = _drawingObjects._innerArray;
            for (i = 0; i < count1; i++)
            {
                drawingObject = items[i];
                if (drawingObject._placement == Placement.FreeFloating)
                {
                    // A free-floating object counts when comments are requested and it is a cell
                    // note, or whenever shapes are requested.
                    if (((queryShapeType & QueryShapeType.Comment) != 0 && drawingObject is CellNote) ||
                        ((queryShapeType & QueryShapeType.Shape) != 0))
                    {
                        //gh#844773: Inserting a object and pasting another one is blocked if shape is isolated partially in a cell.
                        var startAnchorPoint = MoveBy(AnchorPoint.Origin, drawingObject._startAnchorPoint.ColumnOffset,
                            drawingObject._startAnchorPoint.RowOffset);

                        // The end cell is found by moving from the start anchor by the width and
                        // height held in the end anchor's offsets.
                        var endAnchorPoint = MoveBy(startAnchorPoint, drawingObject._endAnchorPoint.ColumnOffset,
                            drawingObject._endAnchorPoint.RowOffset);

                        // Both cell spans are inclusive, so a range that only shares a boundary
                        // cell with the object still counts as containing it.
                        if (row <= endAnchorPoint.Row && column <= endAnchorPoint.Column &&
                            row2 >= startAnchorPoint.Row && column2 >= startAnchorPoint.Column)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
}
