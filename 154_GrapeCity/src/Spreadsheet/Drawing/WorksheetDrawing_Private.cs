/*
 * Keeps a worksheet's drawing layer consistent as objects are added, removed, replaced or
 * re-anchored. Each top-level object sits in the z-ordered _drawingObjects array, the name and id
 * lookups, the spatialIndex tree keyed by anchor cells, and the paintingObjects set; shapes are
 * also filed in _shapes and one per-type list for charts, notes, form controls or pictures. Add
 * and Remove keep all of these in step and renumber z-orders after each insert or removal.
 * Placement changes re-key an object in spatialIndex and convert its anchors between cell-relative
 * and origin-relative offsets. After form-control changes, OnGroupBoxOrOptionButtonChanged
 * rebuilds which option buttons belong to which group box from their positions.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using System.Buffers;
using System.Linq.Expressions;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class WorksheetDrawing : Charts.IChartObjects, IShapes, IPictures, FormControls.IButtons, FormControls.IDropDowns, FormControls.ICheckBoxes, FormControls.ISpinners,
        FormControls.IListBoxes, FormControls.IOptionButtons, FormControls.IGroupBoxes, FormControls.ILabels, FormControls.IScrollBars, Slicers.ISlicers
    {
        /// <summary>
        /// Walks a drawing object, descending into groups, and reports whether it holds an option
        /// button or group box control. With a null stateDict it is a pure query and returns at the
        /// first hit. With a dictionary it visits every form control so
        /// ActionData.CreateControlData can record each one's state, and still returns whether any
        /// option button or group box was seen.
        /// </summary>
        private bool ProcessControlStates(DrawingObject drawingObject, Dictionary<uint, Shape.StateData> stateDict)
        {
            var result = false;
            bool needData = stateDict != null;
            // The do/while(false) block only gives a breakable scope, so each case can jump to the
            // single return at the end.
            do
            {
                if (drawingObject is GroupShape)
                {
                    GroupShape gShp = (GroupShape)drawingObject;
                    int count = gShp._childShapes._size;
                    Shape[] childList = gShp._childShapes._innerArray;
                    for (int i = 0; i < count; i++)
                    {
                        result |= ProcessControlStates(childList[i], stateDict);
                        // In query mode one match is enough, so the remaining children are
                        // skipped.
                        if (!needData && result) break;
                    }
                    // A group has no control of its own, so once its children are done it leaves
                    // the block.
                    break;
                }
                var ctrlShape = drawingObject as FormControls.ControlShape;
                if (ctrlShape == null) break;
                // Assigned rather than ORed, because a non-group object has no earlier child
                // results to keep.
                result = ctrlShape.Control is FormControls.OptionButton || ctrlShape.Control is FormControls.GroupBox;
                if (needData)
                {
                    ActionData.CreateControlData(ctrlShape, stateDict);
                }
                else if (result)
                {
                    return true;
                }
            } while (false);
            return result;
        }

        /// <summary>
        /// Recursively walks a composite shape. For every picture that carries a camera tool, it
        /// clones that tool from the owning worksheet into wsheet and attaches the clone to the
        /// picture.
        /// </summary>
        private void CloneCameraTools(ICompositeShape c, Worksheet wsheet)
        {
            int count = c.Count;
            for (int i = 0; i < count; i++)
            {
                IShape shape = c[i];
                Picture pic = shape as Picture;
                if (pic == null)
                {
                    // Only composite shapes can hold further pictures; any other non-picture shape
                    // just falls through to continue.
                    ICompositeShape cmtShp = shape as ICompositeShape;
                    if (cmtShp != null)
                    {
                        CloneCameraTools(cmtShp, wsheet);
                    }
                    continue;
                }

                // Pictures without a camera tool have nothing to clone and are left as they are.
                if (pic._cameraTool == null) continue;

                Camera camera = pic.CloneCameraTool(ownerWorksheet, wsheet);
                pic.Attach(camera);
            }
        }

        /// <summary>
        /// Moves an object to new anchors and re-keys its spatialIndex entry. The old entry has to
        /// be removed with the old coordinates before the anchors are overwritten, or the tree
        /// would keep a stale rectangle. MoveAndSize objects are indexed by their full start-to-end
        /// cell range, Move objects only by their start cell. For any other placement the switch
        /// does nothing, so the anchors stay unchanged.
        /// </summary>
        internal void UpdateAnchorPoints(DrawingObject drawingObject, ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint)
        {
            switch (drawingObject._placement)
            {
                case Placement.MoveAndSize:
                    spatialIndex.Remove(
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        drawingObject._endAnchorPoint.Column,
                        drawingObject._endAnchorPoint.Row, drawingObject);
                    drawingObject._startAnchorPoint = startAnchorPoint;
                    drawingObject._endAnchorPoint = endAnchorPoint;
                    spatialIndex.Insert(
                        startAnchorPoint.Column,
                        startAnchorPoint.Row,
                        endAnchorPoint.Column,
                        endAnchorPoint.Row, drawingObject);
                    break;
                case Placement.Move:
                    // A Move object occupies a single point in the index, so the start column and
                    // row serve as both corners.
                    int column = drawingObject._startAnchorPoint.Column;
                    int row = drawingObject._startAnchorPoint.Row;
                    spatialIndex.Remove(column, row,
                         column, row, drawingObject);
                    drawingObject._startAnchorPoint = startAnchorPoint;
                    drawingObject._endAnchorPoint = endAnchorPoint;
                    spatialIndex.Insert(
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row, drawingObject);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Wraps a slicer in a new GraphicFrame and adds it through Add, so it gets a unique name
        /// and id, a z-order and index entries like any other object. The Create shape event
        /// reaches the UI manager only when fireEvent is set and a UI manager is attached to the
        /// workbook set.
        /// </summary>
        internal void AddSlicer(Slicers.Slicer slicer, bool notifyUI, bool fireEvent = false)
        {
            GraphicFrame frame = new GraphicFrame(slicer);
            Add(frame);
            frame.NotifyUI(notifyUI);
            if (fireEvent)
            {
                var worksheet = ownerWorksheet;
                var workbookSet = worksheet._workbookSet;
                if (workbookSet._isUIManagerAttached)
                {
                    ShapeEventArgs e = new ShapeEventArgs(frame, ShapeChangeType.Create);
                    workbookSet._uiManager.OnShapeChanged(worksheet, e);
                }
            }
        }

        /// <summary>
        /// Registers an object by name and id. It returns false and changes nothing when the name
        /// is already registered, so a second call for the same object has no effect. Group
        /// children are registered recursively.
        /// </summary>
        internal bool AddToLookup(DrawingObject drawingObject)
        {
            if (drawingObjectsByName.ContainsKey(drawingObject._cNvPr._name))
                return false;

            // Runs after the name check, so an object whose name is free but whose id collides,
            // here or among chart drawing objects, gets a fresh name and id before insertion.
            RegenerateNameIdIfNeeded(drawingObject);

            drawingObjectsByName.Add(drawingObject._cNvPr._name, drawingObject);
            drawingObjectsById.Add(drawingObject._cNvPr._id, drawingObject);
            GroupShape groupShape = drawingObject as GroupShape;
            if (groupShape != null)
            {
                var childList = groupShape._childShapes._innerArray;
                int count = groupShape._childShapes._size;
                for (int i = 0; i < count; i++)
                {
                    Shape shape = childList[i];
                    // Each child is renamed first if needed, so a child whose name clashes is
                    // given a new name before the check at the top of the recursive call.
                    RegenerateNameIdIfNeeded(shape);
                    this.AddToLookup(shape);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks for clashes against this drawing's own name and id tables.
        /// </summary>
        internal bool NeedToRegenerateName(DrawingObject drawingObj)
        {
            return NeedToRegenerateName(drawingObj, this.drawingObjectsByName, this.drawingObjectsById);
        }

        /// <summary>
        /// Returns true when the object's name or id already belongs to a different object in the
        /// given name table, the given id table, or among chart drawing objects found by
        /// ExistDrawingObjectInChart and ExistDrawingObjectIdInChart. Each nested if passes only
        /// when its lookup misses or finds drawingObj itself, so an object that is already
        /// registered is not a clash with itself. False comes back only when all four checks pass.
        /// </summary>
        internal bool NeedToRegenerateName(DrawingObject drawingObj, Dictionary<string, DrawingObject> drawingObjectLookup, Dictionary<UInt32, DrawingObject> drawingObjectIdLookup)
        {
            DrawingObject existedDrawingObject;
            if (!drawingObjectLookup.TryGetValue(drawingObj._cNvPr._name, out existedDrawingObject) || drawingObj == existedDrawingObject)
                if (!drawingObjectIdLookup.TryGetValue(drawingObj._cNvPr._id, out existedDrawingObject) || drawingObj == existedDrawingObject)
                    if (!ExistDrawingObjectInChart(drawingObj._cNvPr._name, out existedDrawingObject) || drawingObj == existedDrawingObject)
                        if (!ExistDrawingObjectIdInChart(drawingObj._cNvPr._id, out existedDrawingObject) || drawingObj == existedDrawingObject)
                            return false;
            return true;
        }

        internal void RegenerateNameIdIfNeeded(DrawingObject drawingObj)
        {
            // Objects with no clash keep their current name and id; otherwise they are reset and
            // GenerateNameID assigns new ones against this drawing.
            if (NeedToRegenerateName(drawingObj))
            {
                drawingObj.ResetNameId(true);
                drawingObj.GenerateNameID(this);
            }
        }


        /// <summary>
        /// Unregisters an object and, recursively, its group children. The name removal doubles as
        /// the membership test: if the name was not registered, the id entry and the children are
        /// left alone. Both keys come from the object's current name and id, so these must still
        /// match what was registered.
        /// </summary>
        internal void RemoveFromLookup(DrawingObject drawingObject)
        {
            string name = drawingObject._cNvPr._name;
            if (drawingObjectsByName.Remove(name))
            {
                drawingObjectsById.Remove(drawingObject._cNvPr._id);
                GroupShape groupShape = drawingObject as GroupShape;
                if (groupShape != null)
                {
                    Shape[] childList = groupShape._childShapes._innerArray;
                    int count = groupShape._childShapes._size;
                    for (int i = 0; i < count; i++)
                    {
                        Shape shape = childList[i];
                        this.RemoveFromLookup(shape);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an object during loading. Without an owning worksheet it only appends to _shapes
        /// and _drawingObjects and registers the names; z-order, spatial index, painting and type
        /// lists are skipped. With a worksheet the object goes through the full Add.
        /// </summary>
        internal void Import(Shape drawingObject)
        {
            if (ownerWorksheet == null)
            {
                _shapes.Add(drawingObject);
                _drawingObjects.Add(drawingObject);
                AddToLookup(drawingObject);
            }
            else
            {
                Add(drawingObject);
                GroupShape groupShape = drawingObject as GroupShape;
                if (groupShape != null && groupShape._childShapes._size == 1)
                {
                    // don't really group single child groups, but keep the parent metadata in case
                    // additional children are added to the group
                    groupShape.Ungroup(false, false, null, false, true);
                }
            }
        }

        /// <summary>
        /// Calls LoadFormulaBindings on each shape in the array with the given updateText flag.
        /// Only the first _size slots of the backing array are read, and an empty array does
        /// nothing.
        /// </summary>
        internal void LoadFormulaBindings(ref DynamicArray<Shape> array, bool updateText = true)
        {
            int count = array._size;
            if (count > 0)
            {
                var arr = array._innerArray;
                for (int i = 0; i < count; i++)
                {
                    var shape = arr[i];
                    shape.LoadFormulaBindings(updateText);
                }
            }
        }


        /// <summary>
        /// Puts shape in replacedShape's place. The new shape takes the old anchors, anchor mode,
        /// text body and shape properties, but keeps its own CanEditText, and its own fill and line
        /// when it has them. It then takes over the old z-order.
        /// </summary>
        internal void Replace(Shape replacedShape, Shape shape)
        {
            shape._startAnchorPoint = replacedShape._startAnchorPoint;
            shape._endAnchorPoint = replacedShape._endAnchorPoint;
            shape._anchor = replacedShape._anchor;
            shape._txBody = replacedShape._txBody;

            // CanEditText, fill and line are saved before ShapeProperties is reassigned and
            // restored afterwards, so the new shape does not lose them.
            var hasCanEditText = shape.CanEditText;
            var fillObject = shape.ShapeProperties._fill;
            var lineProperties = shape.ShapeProperties._lineProperties;
            shape.ShapeProperties = replacedShape.ShapeProperties;
            shape.CanEditText = hasCanEditText;

            if (fillObject != null)
            {
                shape.ShapeProperties._fill = fillObject;
            }
            if (lineProperties != null)
            {
                shape.ShapeProperties._lineProperties = lineProperties;
            }

            // A text link is inherited only when the new shape has none of its own.
            if (string.IsNullOrEmpty(shape._textLink) && !string.IsNullOrEmpty(replacedShape._textLink))
            {
                shape._textLink = replacedShape._textLink;
            }

            // The z-order is read before Remove renumbers the others. With removeComplete false
            // the old shape keeps its connector links, its chart's associated object, its
            // group-box membership and its WorksheetDrawing reference. Add then inserts shape at
            // that index without group-box detection, so the objects after it keep their relative
            // order.
            int orgZorder = replacedShape._arrayIndex;
            Remove(replacedShape, false);
            Add(shape, orgZorder, false);
        }

        /// <summary>
        /// Marks the object as legacy before adding it, which makes Add leave it out of
        /// spatialIndex and paintingObjects.
        /// </summary>
        internal void AddLegacy(DrawingObject drawingObject, int index = -1)
        {
            drawingObject.IsLegacy = true;
            Add(drawingObject, index);
        }

        /// <summary>
        /// Central insertion path. It first resolves clashes: a duplicate name resets the name and
        /// id, passing whether a nonzero id is also taken; a free name with a duplicate nonzero id
        /// resets only the id. It then generates the final name and id, registers the lookups and
        /// attaches the object to this drawing. An index of -1 appends; any other index is clamped
        /// to the count and later objects are renumbered. Indexing, list filing and painting
        /// registration follow.
        /// </summary>
        internal void Add(
            DrawingObject drawingObject,
            int index = -1,
            bool autoDetectGroupBox = true,
            bool setWorksheetDrawing = true)
        {
            string name = drawingObject._cNvPr._name;

            if (!string.IsNullOrEmpty(name) && drawingObjectsByName.ContainsKey(name))
            {
                uint id = drawingObject._cNvPr._id;
                // An id of 0 is treated as unassigned, so it never counts as a clash.
                drawingObject.ResetNameId(id == 0 ? false : drawingObjectsById.ContainsKey(id));
            }
            else
            {
                uint id = drawingObject._cNvPr._id;
                if (id != 0 && drawingObjectsById.ContainsKey(id))
                {
                    drawingObject.ResetId();
                }
            }

            drawingObject.GenerateNameID(this);
            AddToLookup(drawingObject);
            if (setWorksheetDrawing) drawingObject.SetWorksheetDrawing(this, false);
            // Appending uses the current count as the z-order: with 3 objects present, the new one
            // gets z-order 3 at the end of the array.
            if (index == -1)
            {
                drawingObject.SetZOrderDirect(_drawingObjects._size);
                _drawingObjects.Add(drawingObject);
            }
            else
            {
                // Clamping keeps Insert in range: with 3 objects, an index of 10 becomes 3, which
                // is the same as appending.
                if (index > _drawingObjects._size)
                    index = _drawingObjects._size;

                drawingObject.SetZOrderDirect(index);
                _drawingObjects.Insert(index, drawingObject);

                var drawingObjects = _drawingObjects._innerArray;
                int count = _drawingObjects._size;
                // Every object after the insertion point moves up one slot, so its z-order is
                // rewritten to match. This keeps the invariant that ZOrder equals the position in
                // _drawingObjects, which Remove depends on.
                for (int i = index + 1; i < count; i++)
                {
                    drawingObjects[i].SetZOrderDirect(i);
                }
            }

            // Only non-legacy objects on a normal worksheet get a spatialIndex entry, and only for
            // the MoveAndSize and Move placements the switch handles.
            if (!drawingObject.IsLegacy && Worksheet.Type == _WorksheetType.Worksheet)
            {
                switch (drawingObject._placement)
                {
                    case Placement.MoveAndSize:
                        spatialIndex.Insert(
                            drawingObject._startAnchorPoint.Column,
                            drawingObject._startAnchorPoint.Row,
                            drawingObject._endAnchorPoint.Column,
                            drawingObject._endAnchorPoint.Row, drawingObject);
                        break;
                    case Placement.Move:
                        spatialIndex.Insert(
                            drawingObject._startAnchorPoint.Column,
                            drawingObject._startAnchorPoint.Row,
                            drawingObject._startAnchorPoint.Column,
                            drawingObject._startAnchorPoint.Row, drawingObject);
                        break;
                }
            }

            var shape = drawingObject as Shape;
            if (shape != null)
            {
                switch (shape.Type)
                {
                    // Comments go only into the notes list, not into _shapes.
                    case ShapeType.Comment:
                        AddShapeToTypeList(shape, index >= 0, autoDetectGroupBox);
                        break;
                    default:
                        // A shape that is currently being edited, or is the source image of an
                        // active crop, is kept out of _shapes and its type list.
                        if (ShapeEditingData == null || (ShapeEditingData.Shape != shape && ShapeEditingData._croppingSourceImage != shape))
                        {
                            AddShapeToLists(shape, index >= 0, autoDetectGroupBox);
                        }
                        break;
                }
            }

            // Containers receive the final name, which may differ from the one the object arrived
            // with if it was regenerated above.
            var conObj = drawingObject as IDrawingObjectContainer;
            if (conObj != null)
            {
                conObj.UpdateName(this, drawingObject._cNvPr._name);
            }

            // Legacy and hidden objects are never painted. On a chart sheet a chart frame is also
            // left out, while other objects there are still painted.
            if (!drawingObject.IsLegacy && !drawingObject.HiddenNonVisualDrawing)
            {
                if ((this.Worksheet.Type != _WorksheetType.Chart) ||
                    !((drawingObject is GraphicFrame) && ((GraphicFrame)drawingObject).Type == ShapeType.Chart))
                    paintingObjects.Add(drawingObject);
            }

        }

        /// <summary>
        /// Changes how an object is anchored and rewrites its anchors to match; objects that reject
        /// the placement are left alone. Objects inside a chart, found through FindChartShape, are
        /// re-anchored by the chart from their rectangle. All others are removed from spatialIndex
        /// under the old placement, have their anchors converted, and are reinserted under the new
        /// one.
        /// </summary>
        internal void UpdateDrawingObjectPlacement(DrawingObject drawingObject, Placement placement)
        {
            if (!drawingObject.AcceptPlacement(placement)) return;

            Shape shape = drawingObject.FindChartShape();
            if (shape != null)
            {
                // In this branch spatialIndex is never touched; the chart derives the anchors from
                // a rectangle measured at scale 1.
                ChartObject chartObject = (ChartObject)((GraphicFrame)shape).GraphicObject;
                GrapeCity.Drawing.Rectangle container, shapeRect;
                if (Worksheet.Type == _WorksheetType.Chart)
                {
                    // in chartsheet,
                    // drawing objects use relative position,
                    // chart uses absolute position.
                    const double scale = 1.0;
                    GetBoundsForChartSheet(scale, out var width, out var height);
                    container = new GrapeCity.Drawing.Rectangle(0, 0, width, height);
                    shapeRect = GetShapeRectInChartSheet((Shape)drawingObject, (int)scale);
                }
                else
                {
                    container = GetRectangleFromAnchorPoints(null, chartObject,  Worksheet.View.DisplayFormulas, true, 1.0);
                    // Moving the container to the origin makes it chart-relative, so shapeRect is
                    // measured inside the chart rather than in sheet coordinates.
                    container.Location = new GrapeCity.Drawing.Point();
                    shapeRect = shape.CalculateRect(null, drawingObject, container);
                }
                // The placement is assigned before the rectangle is corrected and converted, so
                // both steps see the new mode.
                drawingObject._placement = placement;
                CorrectDrawingObjectRectangle(drawingObject, ref shapeRect);
                // Clipping to the container keeps the new anchors inside the chart's bounds.
                shapeRect = GrapeCity.Drawing.Rectangle.Intersect(shapeRect, container);
                chartObject.UpdateDrawingObjectAnchorPoints(GetShape(drawingObject), ref shapeRect, ref container, true);
                return;
            }

            AnchorPoint newStart = drawingObject._startAnchorPoint;
            AnchorPoint newEnd = drawingObject._endAnchorPoint;
            // FreeFloating anchors store their position as offsets measured from
            // AnchorPoint.Origin instead of from a cell.
            AnchorPoint originStart = AnchorPoint.Origin;
            Placement oldPlacement = drawingObject._placement;
            var rtree = spatialIndex;
            // The old entry must be removed under the old placement's keys before the anchors
            // change.
            switch (drawingObject._placement)
            {
                case Placement.MoveAndSize:
                    rtree.Remove(
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        drawingObject._endAnchorPoint.Column,
                        drawingObject._endAnchorPoint.Row,
                        ref drawingObject);
                    break;
                case Placement.Move:
                    rtree.Remove(
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        ref drawingObject);
                    break;
            }
            switch (placement)
            {
                case Placement.MoveAndSize:
                    if (oldPlacement == Placement.FreeFloating)
                        newStart = MoveBy(originStart, newStart.ColumnOffset, newStart.RowOffset, 1.0);
                    // The end offsets are read as a size measured from the new start.
                    newEnd = MoveBy(newStart, newEnd.ColumnOffset, newEnd.RowOffset, 1.0);
                    rtree.Insert(newStart.Column, newStart.Row, newEnd.Column, newEnd.Row, drawingObject);
                    break;
                case Placement.Move:
                    if (oldPlacement == Placement.FreeFloating)
                    {
                        newStart = MoveBy(originStart, newStart.ColumnOffset, newStart.RowOffset, 1.0);
                    }
                    else
                    {
                        // The end becomes a size rather than a cell: for a MoveAndSize object from
                        // B2 to D5, the start stays at B2 and the end holds the B2-to-D5 distance
                        // as offsets with row and column 0.
                        GetDistance(ref newStart, ref newEnd, out var columnOffset, out var rowOffset, 1.0, 1.0);
                        newEnd = new AnchorPoint(0, rowOffset, 0, columnOffset);
                    }
                    // Move objects are reinserted as a single point at their start cell.
                    rtree.Insert(newStart.Column, newStart.Row, newStart.Column, newStart.Row, drawingObject);
                    break;
                case Placement.FreeFloating:
                    // A FreeFloating start becomes row and column 0 with offsets equal to its
                    // distance from the origin; it gets no spatialIndex entry.
                    GetDistance(ref originStart, ref newStart, out var columnOffset1, out var rowOffset1, 1.0, 1.0);
                    if (oldPlacement == Placement.MoveAndSize)
                    {
                        // A MoveAndSize end is turned into a size first, while the start is still
                        // a cell anchor.
                        GetDistance(ref newStart, ref newEnd, out var columnOffset2, out var rowOffset2, 1.0, 1.0);
                        newEnd = new AnchorPoint(0, rowOffset2, 0, columnOffset2);
                    }
                    newStart = new AnchorPoint(0, rowOffset1, 0, columnOffset1);
                    break;
            }

            drawingObject._startAnchorPoint = newStart;
            drawingObject._endAnchorPoint = newEnd;
            // _anchor is capped: if it ranks above the new placement in Placement's order, it is
            // reset to MoveAndSize.
            if (drawingObject._anchor > placement)
            {
                drawingObject._anchor = Placement.MoveAndSize;
            }
            drawingObject._placement = placement;
        }


        /// <summary>
        /// Takes an object and, recursively, its group children out of painting. An object with a
        /// cached layout loses its Layouted flag. If it also has a cached painting rectangle, it is
        /// removed from floatingObjectTree using the stored corners; otherwise it is removed from
        /// paintingObjects.
        /// </summary>
        internal void RemoveFromPaintingLayout(DrawingObject drawingObject)
        {
            if (drawingObject.IsCachedLayout)
            {
                drawingObject._state &= ~DrawingObjectState.Layouted;
                if ((drawingObject._state & DrawingObjectState.CachedPaintingRect) != 0)
                {
                    floatingObjectTree.Remove(
                        drawingObject._paintX, drawingObject._paintY,
                        drawingObject._paintX2, drawingObject._paintY2,
                        drawingObject);
                    // The flag is cleared after removal so a later call does not try to remove the
                    // same rectangle again.
                    drawingObject._state &= ~DrawingObjectState.CachedPaintingRect;
                }
                else
                {
                    paintingObjects.Remove(drawingObject);
                }
            }
            else
            {
                paintingObjects.Remove(drawingObject);
            }
            GroupShape groupShape = drawingObject as GroupShape;
            if (groupShape != null)
            {
                Shape[] shapes = groupShape._childShapes._innerArray;
                int count = groupShape._childShapes._size;
                for (int i = 0; i < count; i++)
                {
                    RemoveFromPaintingLayout(shapes[i]);
                }
            }
        }

        /// <summary>
        /// Central removal path. An object whose name is not registered is only dropped from
        /// painting. A registered object has Add's work undone: lookups, external variables,
        /// selection, spatial index, connectors, _shapes and type lists, then the z-order array or
        /// the parent group; any edit or crop aimed at it is stopped. With removeComplete false, as
        /// Replace uses it, connector links, associated chart objects, group-box membership and the
        /// WorksheetDrawing reference stay.
        /// </summary>
        internal void Remove(DrawingObject drawingObject, bool removeComplete = true)
        {
            RemoveFromPaintingLayout(drawingObject);
            // The name table serves as the membership test, so the object must still carry the
            // name it was registered under.
            if (drawingObjectsByName.ContainsKey(drawingObject._cNvPr._name))
            {
                RemoveFromLookup(drawingObject);
                var shape = drawingObject as Shape;
                if (shape != null)
                {
                    shape.DeleteExternalVariables(false, removeComplete);
                    if (shape.Selected)
                        selectedShapes.Remove(shape);
                }

                // Only parentless, non-legacy objects on a normal worksheet are taken out of
                // spatialIndex here.
                if (drawingObject._parent == null && !drawingObject.IsLegacy && Worksheet.Type == _WorksheetType.Worksheet)
                {
                    RemoveFromAnchorTree(drawingObject);
                }

                if (shape != null)
                {
                    var cShape = shape as ConnectionShape;
                    if (cShape != null)
                    {
                        // A connector detaches its own two ends; any other shape goes through
                        // RemoveConnectors instead.
                        if (removeComplete)
                        {
                            if (cShape.IsBeginConnected())
                                cShape.BeginDisconnect();
                            if (cShape.IsEndConnected())
                                cShape.EndDisconnect();
                        }
                    }
                    else if (removeComplete)
                    {
                        shape.RemoveConnectors();
                    }

                    RemoveShapeFromLists(shape, removeComplete);
                }

                if (removeComplete)
                    drawingObject.WorksheetDrawing = null;

                if (drawingObject._parent == null)
                {
                    // ZOrder is used as the array index, which relies on Add and earlier removals
                    // keeping it equal to the position. Later objects then shift down and are
                    // renumbered: removing z-order 1 of 4 turns the old 2 and 3 into 1 and 2.
                    int index = drawingObject.ZOrder;
                    _drawingObjects.RemoveAt(index);

                    var drawingObjects = _drawingObjects._innerArray;
                    int count = _drawingObjects._size;
                    for (; index < count; index++)
                    {
                        drawingObjects[index].SetZOrderDirect(index);
                    }
                }
                else
                {
                    // Grouped children live in their parent's collection rather than
                    // _drawingObjects, so the parent removes them.
                    ICompositeShape parentGroup = (ICompositeShape)drawingObject._parent;
                    parentGroup.Remove((IShape)drawingObject, false, true);
                }


                // Sessions are checked last, so none is left pointing at an object that has been
                // taken out of the drawing.
                if (ShapeEditingData != null
                    && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.DrawingObject
                    && drawingObject == ShapeEditingData.Shape)
                {
                    StopEditingShape();
                }

                if (ShapeEditingData != null
                    && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture
                    && drawingObject == ShapeEditingData.TargetPicture)
                {
                    StopCropping(false);
                }
            }
        }

        /// <summary>
        /// Deletes the spatialIndex entry with the same keys Add used: the full range for
        /// MoveAndSize, the start cell alone for Move. Other placements have no entry, and the
        /// anchors must still be those used at insertion.
        /// </summary>
        private void RemoveFromAnchorTree(DrawingObject drawingObject)
        {
            switch (drawingObject._placement)
            {
                case Placement.MoveAndSize:
                    spatialIndex.Remove(
                        drawingObject._startAnchorPoint.Column,
                        drawingObject._startAnchorPoint.Row,
                        drawingObject._endAnchorPoint.Column,
                        drawingObject._endAnchorPoint.Row, drawingObject);
                    break;
                case Placement.Move:
                    int column = drawingObject._startAnchorPoint.Column;
                    int row = drawingObject._startAnchorPoint.Row;
                    spatialIndex.Remove(column, row, column, row, drawingObject);
                    break;
            }
        }

        /// <summary>
        /// Reverses AddShapeToLists. The shape is dropped from _shapes, HyperlinkCount is
        /// decremented when it has a hyperlink, and the shape and its direct group children are
        /// removed from their type lists.
        /// </summary>
        private void RemoveShapeFromLists(Shape shape, bool removeComplete)
        {
            _shapes.Remove(shape);
            if (shape._cNvPr._hyperlink != null) HyperlinkCount--;

            this.RemoveShapeInTypeList(shape, removeComplete);
            GroupShape groupShape = shape as GroupShape;
            if (groupShape != null)
            {
                int count = groupShape._childShapes._size;
                Shape[] childList = groupShape._childShapes._innerArray;
                for (int i = 0; i < count; i++)
                {
                    Shape childShape = childList[i];
                    RemoveShapeInTypeList(childShape, removeComplete);
                }
            }
        }

        /// <summary>
        /// Removes a shape from the list matching its ShapeType; types without a list are ignored.
        /// </summary>
        internal void RemoveShapeInTypeList(Shape shape, bool removeComplete)
        {
            switch (shape.Type)
            {
                case ShapeType.Chart:
                    {
                        GraphicFrame graphicFrame = (GraphicFrame)shape;
                        var chartObject = (ChartObject)graphicFrame.GraphicObject;
                        // The chart list holds the ChartObject inside the frame, not the frame
                        // itself.
                        _chartObjects.Remove(chartObject);
                        if (removeComplete)
                        {
                            // With removeComplete, the chart's associated object is deleted as
                            // well, when it has one.
                            var assoc = ((ChartObject)((GraphicFrame)shape).GraphicObject).AssociatedObject;
                            if (assoc != null)
                                assoc.Delete();
                        }
                        break;
                    }
                case ShapeType.Comment:
                    _cellNotes.Remove((CellNote)shape);
                    break;
                case ShapeType.FormControl:
                    var controlShape = (FormControls.ControlShape)shape;
                    _controlShapes.Remove(controlShape);
                    // With removeComplete, an option button is also taken out of its group box.
                    if (removeComplete)
                        RemoveFromGroupBox(controlShape);
                    break;
                case ShapeType.Picture:
                case ShapeType.LinkedPicture:
                    _pictures.Remove((Picture)shape);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Files a shape in the list for its type. With orderChanged, meaning Add was given an
        /// explicit index, it uses AddUniqueSorted with the default comparer, which keeps the list
        /// sorted and without duplicates. Otherwise the shape is simply appended.
        /// </summary>
        internal void AddShapeToTypeList(Shape shape, bool orderChanged, bool autoDetectGroupBox = true)
        {
            if (orderChanged)
            {
                switch (shape.Type)
                {
                    case ShapeType.Chart:
                        {
                            GraphicFrame graphicFrame = (GraphicFrame)shape;
                            // Charts are stored as their ChartObject and sorted with the
                            // ChartObject comparer.
                            _chartObjects.AddUniqueSorted((ChartObject)graphicFrame.GraphicObject, Comparer<ChartObject>.Default);
                            break;
                        }
                    case ShapeType.Comment:
                        var cellNote = (CellNote)shape;
                        _cellNotes.AddUniqueSorted(cellNote, Comparer<Shape>.Default);
                        break;
                    case ShapeType.FormControl:
                        {
                            var controlShape = (FormControls.ControlShape)shape;
                            _controlShapes.AddUniqueSorted(controlShape, Comparer<Shape>.Default);
                            // A new group box or option button can change which buttons each box
                            // contains, so membership is rebuilt unless the caller turns this off
                            // with autoDetectGroupBox.
                            if (autoDetectGroupBox && (controlShape.Control is FormControls.GroupBox || controlShape.Control is FormControls.OptionButton))
                                OnGroupBoxOrOptionButtonChanged();
                        }
                        break;
                    case ShapeType.Picture:
                    case ShapeType.LinkedPicture:
                        _pictures.AddUniqueSorted((Picture)shape, Comparer<Shape>.Default);
                        break;
                }
            }
            else
            {
                switch (shape.Type)
                {
                    case ShapeType.Chart:
                        GraphicFrame graphicFrame = (GraphicFrame)shape;
                        _chartObjects.Add((ChartObject)graphicFrame.GraphicObject);
                        break;
                    case ShapeType.Comment:
                        var cellNote = (CellNote)shape;
                        _cellNotes.Add(cellNote);
                        break;
                    case ShapeType.FormControl:
                        {
                            var controlShape = (FormControls.ControlShape)shape;
                            _controlShapes.Add(controlShape);
                            if (autoDetectGroupBox && (controlShape.Control is FormControls.GroupBox || controlShape.Control is FormControls.OptionButton))
                                OnGroupBoxOrOptionButtonChanged();
                        }
                        break;
                    case ShapeType.Picture:
                    case ShapeType.LinkedPicture:
                        _pictures.Add((Picture)shape);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the shape to _shapes and its type list with the same sorted-or-append rule. It
        /// increments HyperlinkCount for a hyperlinked shape, which RemoveShapeFromLists later
        /// decrements.
        /// </summary>
        private void AddShapeToLists(Shape shape, bool orderChanged, bool autoDetectGroupBox = true)
        {
            if (orderChanged)
                _shapes.AddUniqueSorted(shape, Comparer<Shape>.Default);
            else
                _shapes.Add(shape);
            AddShapeToTypeList(shape, orderChanged, autoDetectGroupBox);
            if (shape._cNvPr._hyperlink != null) HyperlinkCount++;
        }

        /// <summary>
        /// Only option buttons carry group-box membership: a button that has a box is removed from
        /// that box's list, and other control types are ignored.
        /// </summary>
        private void RemoveFromGroupBox(FormControls.ControlShape controlShape)
        {
            var control = controlShape.Control;
            FormControls.OptionButton radio;
            switch (control.FormControlType)
            {
                case FormControl.OptionButton:
                    radio = (FormControls.OptionButton)control;
                    if (radio._groupBox != null)
                        radio._groupBox.RemoveOptionButton(radio);
                    break;
            }
        }

        /// <summary>
        /// Collects the objects in an anchor range from two sources: this drawing's top-level
        /// objects, then the user shapes of the chart framed by the first entry of _shapes. Results
        /// of both passes are concatenated in that order.
        /// </summary>
        private DrawingObject[] FindObjectsInAnchorRange(ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, bool isOverlapped, bool queryGroupobject)
        {
            DynamicArray<DrawingObject> drawingObjectList = new DynamicArray<DrawingObject>(0);
            CollectObjectsInRange(ref drawingObjectList, _drawingObjects, ref startAnchorPoint, ref endAnchorPoint, isOverlapped, queryGroupobject);
            Shape shape = _shapes._innerArray[0];
            ChartObject chartObject = ((GraphicFrame)shape).GraphicObject as ChartObject;
            // The user shapes are copied into an array so they can be wrapped in a DynamicArray
            // for CollectObjectsInRange.
            DrawingObject[] userShape = chartObject._userShapes.ToArray();

#pragma warning disable CS0618
            DynamicArray<DrawingObject> chartDrawingObjects = new DynamicArray<DrawingObject>(userShape);
#pragma warning restore CS0618

            CollectObjectsInRange(ref drawingObjectList, chartDrawingObjects, ref startAnchorPoint, ref endAnchorPoint, isOverlapped, queryGroupobject);
            return drawingObjectList.ToArray();
        }

        /// <summary>
        /// Appends matching objects to drawingObjectsQueried. With isOverlapped, each object
        /// decides through IsOverlapped. Otherwise the test uses anchor cells: an object with
        /// exactly the query's start and end cells is compared by offsets, and any other object
        /// matches when the cell ranges intersect, inclusive at both ends.
        /// </summary>
        private void CollectObjectsInRange(ref DynamicArray<DrawingObject> drawingObjectsQueried, DynamicArray<DrawingObject> drawingObjects, ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, bool isOverlapped, bool queryGroupobject)
        {
            int count = drawingObjects._size;
            DrawingObject[] drawingObjectsArray = drawingObjects._innerArray;

            for (int i = 0; i < count; i++)
            {
                DrawingObject drawingObject = drawingObjectsArray[i];
                if (isOverlapped)
                {
                    if (drawingObject.IsOverlapped(ref startAnchorPoint, ref endAnchorPoint))
                        drawingObjectsQueried.Add(drawingObject);
                }
                else
                {
                    int sRow = startAnchorPoint.Row;
                    int sCol = startAnchorPoint.Column;
                    int eRow = endAnchorPoint.Row;
                    int eCol = endAnchorPoint.Column;
                    AnchorPoint checkSP;
                    AnchorPoint checkEP;
                    drawingObject.GetAnchorPoints(out checkSP, out checkEP);
                    if (sRow == checkSP.Row && sCol == checkSP.Column && eRow == checkEP.Row &&
                        eCol == checkEP.Column)
                    {
                        // With the same cells at both ends only the offsets can separate the
                        // rectangles: a query ending at row offset 5 misses an object whose start
                        // row offset is 10 within that cell.
                        double startRowOffset = startAnchorPoint.RowOffset;
                        double startColumnOffset = startAnchorPoint.ColumnOffset;
                        double endRowOffset = endAnchorPoint.RowOffset;
                        double endColumnOffset = endAnchorPoint.ColumnOffset;
                        if (startRowOffset <= checkEP.RowOffset &&
                            startColumnOffset <= checkEP.ColumnOffset &&
                            endRowOffset >= checkSP.RowOffset &&
                            endColumnOffset >= checkSP.ColumnOffset)
                        {
                            drawingObjectsQueried.Add(drawingObject);
                        }
                    }
                    else if (sRow <= checkEP.Row && sCol <= checkEP.Column && eRow >= checkSP.Row &&
                             eCol >= checkSP.Column)
                    {
                        // Inclusive range test: a query over rows 2–4 and columns 2–4 matches an
                        // object over rows 3–9 and columns 3–6, since 2<=9, 2<=6, 4>=3 and 4>=3.
                        drawingObjectsQueried.Add(drawingObject);
                    }
                }
                if (queryGroupobject)
                {
                    GroupShape group = drawingObject as GroupShape;
                    if (group != null)
                    {
                        // Children are always tested with IsOverlapped, whatever isOverlapped
                        // says, and are added even when the group itself did not match.
                        for (int childCount = 0, j = group._childShapes._size; childCount < j; childCount++)
                        {
                            DrawingObject childDrawingObject = group._childShapes._innerArray[childCount];
                            if (childDrawingObject.IsOverlapped(ref startAnchorPoint, ref endAnchorPoint))
                                drawingObjectsQueried.Add(childDrawingObject);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds group-box membership from scratch from the current form controls, pairing each
        /// option button with the group boxes whose area contains it.
        /// </summary>
        internal void OnGroupBoxOrOptionButtonChanged()
        {
            DynamicArray<FormControls.GroupBox> groupBoxes = new DynamicArray<FormControls.GroupBox>(0);
            DynamicArray<FormControls.OptionButton> optionButtons = new DynamicArray<FormControls.OptionButton>(0);
            // groupBoxCount first holds the number of control shapes, then is reused for the
            // button count and the box count.
            int groupBoxCount = _controlShapes._size;
            if (groupBoxCount != 0)
            {
                FormControls.ControlShape[] controlShapes = _controlShapes._innerArray;
                for (int i = 0; i != groupBoxCount; i++)
                {
                    FormControls.ControlShape csp = controlShapes[i];
                    FormControls.GroupBox groupBox;
                    FormControls.OptionButton optionButton;
                    var control = csp.Control;
                    groupBox = control as FormControls.GroupBox;
                    if (groupBox != null)
                        groupBoxes.Add(groupBox);
                    else
                    {
                        optionButton = control as FormControls.OptionButton;
                        if (optionButton != null)
                            optionButtons.Add(optionButton);
                    }
                }
            }

            groupBoxCount = optionButtons._size;
            FormControls.OptionButton[] optionButtons1 = optionButtons._innerArray;
            for (int i = 0; i < groupBoxCount; i++)
            {
                // Every button starts out ungrouped, so one that no longer lies inside any box
                // ends up with no group.
                optionButtons1[i]._groupBox = null;
            }

            // With no boxes or no buttons there is nothing to pair, and the buttons stay
            // ungrouped.
            if (groupBoxes._size != 0 && optionButtons._size != 0)
            {
                groupBoxCount = groupBoxes._size;
                FormControls.GroupBox[] groupBoxes1 = groupBoxes._innerArray;
                for (int index = 0; index < groupBoxCount; ++index)
                {
                    FormControls.GroupBox group = groupBoxes1[index];
                    // Each box's list is cleared before it is refilled, so buttons that moved out
                    // of it do not remain.
                    group._optionButtons.Clear();
                    // The box control's Parent is its ControlShape, which supplies the anchor
                    // range the box covers.
                    FormControls.ControlShape controlShape = (FormControls.ControlShape)group.Parent;
                    AnchorPoint sp;
                    AnchorPoint ep;
                    controlShape.GetAnchorPoints(out sp, out ep);
                    // Objects under the box's own anchor range are queried and each is passed to
                    // AddOptionButtonsToGroup; a null result leaves the box empty.
                    DrawingObject[] drawingObjects = QueryObjects(ref sp, ref ep, true, true, true, true);
                    if (drawingObjects != null)
                    {
                        for (int j = 0; j < drawingObjects.Length; j++)
                        {
                            AddOptionButtonsToGroup(group, drawingObjects[j]);
                        }
                    }
                }
            }

            // Runs whenever any box or button exists, even if only one kind does, so buttons that
            // were just ungrouped still go through the correction.
            if (groupBoxes._size != 0 || optionButtons._size != 0)
                CorrectOptionButtonWhenGroupModified(true, groupBoxes._innerArray, groupBoxes._size);
        }
    }
}
