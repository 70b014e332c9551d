/*
 * Keeps track of which drawing objects on a worksheet are selected, and moves a batch of drawing
 * objects from this drawing layer onto a target one. Selection lives in two places that must
 * agree: each shape's Selected flag and the selectedShapes array of top-level selections, with
 * auxiliaryShapes also listing connectors selected alongside them. Select, Deselect, DeselectAll
 * and DeSelectChildren change both places together, then may repaint through NotifyUI and
 * InvalidateSelections and raise a selection event on the manager returned by GetEventUIManager.
 * SelectAll and SelectNextDrawingObject are built on Select and DeselectAll; stepping inside a
 * group or chart walks child trees, while stepping across the sheet walks z-order and wraps
 * around. MoveTo turns each object's anchors into absolute offsets, links slicers to caches,
 * shifts the batch to the paste origin, adds it to the target and selects it.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Drawing
{
    public partial class WorksheetDrawing : Charts.IChartObjects, IShapes, IPictures, FormControls.IButtons, IReadonlyArray<FormControls.IButton>, FormControls.IDropDowns, IReadonlyArray<FormControls.IDropDown>, Spreadsheet.FormControls.ICheckBoxes, IReadonlyArray<Spreadsheet.FormControls.ICheckBox>, Spreadsheet.FormControls.ISpinners, IReadonlyArray<Spreadsheet.FormControls.ISpinner>, Spreadsheet.FormControls.IListBoxes, IReadonlyArray<Spreadsheet.FormControls.IListBox>, Spreadsheet.FormControls.IOptionButtons, IReadonlyArray<Spreadsheet.FormControls.IOptionButton>, Spreadsheet.FormControls.IGroupBoxes, IReadonlyArray<Spreadsheet.FormControls.IGroupBox>, Spreadsheet.FormControls.ILabels, IReadonlyArray<Spreadsheet.FormControls.ILabel>, Spreadsheet.FormControls.IScrollBars, IReadonlyArray<Spreadsheet.FormControls.IScrollBar>, Slicers.ISlicers
    {
        /// <summary>
        /// Returns the manager to raise events on, and sets fireEvent to false by reference when
        /// there is no manager or it declines shape-change events for incomingEvent. Callers
        /// therefore test fireEvent alone before using the result. When fireEvent arrives false,
        /// the result is null and the flag is left as it is.
        /// </summary>
        internal UI.UIManager GetEventUIManager(ref bool fireEvent, EventArgs incomingEvent = null)
        {
            if (fireEvent)
            {
                var uiManager = Worksheet._workbookSet._uiManager;
                // Both failure cases leave by the same exit, so a caller never sees fireEvent true
                // together with a null manager.
                if (uiManager == null || !uiManager.CanFireShapeChanged(incomingEvent))
                {
                    fireEvent = false;
                    return null;
                }
                return uiManager;
            }
            return null;
        }

        /// <summary>
        /// Selects shape. With replace it becomes the only selection; without replace, an already
        /// selected top-level shape is toggled off. A top-level shape goes into selectedShapes
        /// itself. A child is selected through its root's Select(shape), and the root is what
        /// selectedShapes holds. Returns the shape acted on, or null when its action cancels, the
        /// child cannot join the current selection, or an already selected root is re-selected with
        /// replace.
        /// </summary>
        public virtual Shape Select(Shape shape, bool replace, bool fireEvent, bool fireAction = false, bool notifyUI = true, bool stopAction = true)
        {
            // Picture cropping ends when a different shape is chosen. Picking the cropped shape
            // itself or its crop source image keeps cropping going.
            if (ShapeEditingData != null && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture
                && shape != ShapeEditingData.Shape && shape != ShapeEditingData._croppingSourceImage)
            {
                StopCropping(false);
            }
            // Node editing always ends before the selection changes.
            if (ShapeEditingData != null && ShapeEditingData.IsEditingShapeNodes)
                StopEditingShape();

            // root is the top of the shape's tree; root == shape means shape is a top-level
            // object.
            Shape root = (Shape)shape.Root;
            // With fireAction, the shape's action runs first and a false result cancels the
            // selection. After that, a child whose root is not yet selected is replaced by the
            // root, so the first pick inside a group selects the whole group.
            if (fireAction && shape != null && shape.WorksheetDrawing != null)
            {
                if (!shape.FireAction(ShapeChangeType.Action))
                {
                    return null;
                }
                if (root != shape && !root.Selected)
                {
                    shape = root;
                }
            }

            // Captured before anything changes, so the cell selection is repainted only on the
            // step from no drawing selection to some.
            bool tmpContainsSelectedObj = ContainsSelectedDrawingObjects;

            // May clear fireEvent; every later event is guarded by that flag, so uiManager is only
            // used when it is non-null.
            UI.UIManager uiManager = GetEventUIManager(ref fireEvent);
            if (root == shape)
            {
                if (shape.Selected)
                {
                    // Without replace, picking a selected root deselects it. The UI is notified
                    // while the flag is still set, then the flag and the array entry are cleared
                    // together.
                    if (!replace)
                    {
                        if (notifyUI) shape.NotifyUI(false, false, true);
                        shape.Selected = false;
                        selectedShapes.Remove(shape);
                        // The cell selection is redrawn only when the last selected drawing object
                        // has gone.
                        if (notifyUI && !ContainsSelectedDrawingObjects)
                            Worksheet.InvalidateSelections();
                        if (fireEvent && shape != null)
                        {
                            uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Selection));
                        }
                        return shape;
                    }
                    // With replace on an already selected root, nothing is deselected; a cell note
                    // is only made visible, and control reaches the final return null.
                    var cellNote = shape as CellNote;
                    if (cellNote != null)
                    {
                        cellNote.VisibleCore = true;
                    }
                }
                else
                {
                    // The previous selection is copied into the event list before it is cleared,
                    // so one event reports both the objects that lost selection and the new one.
                    var shapes_event = new DynamicArray<DrawingObject>(0);
                    if (fireEvent)
                    {
                        var shapes = selectedShapes._innerArray;
                        shapes_event.Add(shapes, 0, selectedShapes._size);
                    }
                    // With replace, the others are deselected without their own events, because
                    // the combined event below covers them. Without replace and exactly one
                    // current selection, that object gets Deselect(true, true), the same call
                    // DeSelectChildren makes, and is not removed from selectedShapes here, so the
                    // new shape joins it.
                    if (replace)
                        DeselectAll(false, notifyUI, stopAction);
                    else if (selectedShapes.Length == 1)
                        selectedShapes._innerArray[0].Deselect(true, true);

                    // The flag and the array are always set together; the deselection paths rely
                    // on this.
                    shape.Selected = true;
                    selectedShapes.Add(shape);
                    if (notifyUI)
                    {
                        shape.NotifyUI(true, false, true);
                        if (!tmpContainsSelectedObj)
                            Worksheet.InvalidateSelections();
                    }
                    if (fireEvent)
                    {
                        // A comment reports its selection through OnStateChanged alone. Other
                        // shapes send one shape-changed event that also lists the earlier
                        // selection.
                        if (shape.Type == ShapeType.Comment)
                        {
                            uiManager.OnStateChanged(new DrawingObjectStateEventArgs(shape) { Selection = true });
                        }
                        else
                        {
                            shapes_event.Add(shape);
                            uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shapes_event._innerArray, shapes_event._size, ShapeChangeType.Selection));
                        }
                    }
                    return shape;
                }
            }
            else
            {
                // Child of a group or chart. If its root is the only selection, the root's current
                // child selection is cleared and the child is selected inside it. Otherwise
                // everything is deselected, with events if firing, and the root becomes the single
                // entry in selectedShapes.
                if (replace)
                {
                    DynamicArray<Shape> shapes_event = new DynamicArray<Shape>(0);
                    if (fireEvent)
                    {
                        shapes_event.Add(selectedShapes._innerArray, 0, selectedShapes._size);
                    }
                    if (root.Selected && selectedShapes.Length == 1)
                    {
                        DeSelectChildren(root, fireEvent, notifyUI);

                        // The root is already in selectedShapes, so it is not added again here.
                        root.Select(shape);
                    }
                    else
                    {
                        DeselectAll(fireEvent, notifyUI);
                        root.Select(shape);
                        selectedShapes.Add(root);
                    }
                    if (notifyUI)
                    {
                        shape.NotifyUI(false, false, true);
                        if (!tmpContainsSelectedObj)
                            Worksheet.InvalidateSelections();
                    }
                    if (fireEvent)
                    {
                        shapes_event.Add(shape);
                        uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shapes_event._innerArray, shapes_event._size, ShapeChangeType.Selection));
                    }
                }
                else
                {
                    // Without replace, a child can only join a selection made under the same root.
                    // Inside a chart, every selected child must belong to the same chart, or null
                    // is returned.
                    int cnt = SelectedDrawingObjectCount;
                    if (cnt != 0)
                    {
                        var selectedDrawingObjects = selectedShapes._innerArray;
                        Shape tmpChartShape = shape.FindChartShape(false);
                        if (tmpChartShape != null)
                        {
                            ICompositeShape compositeShape = tmpChartShape as ICompositeShape;
                            var selectedShape = compositeShape.GetSelectedChilds();
                            // Chart children selected under a different target shape than the new
                            // child have their child selection cleared, without events. This keeps
                            // a multiple selection inside a chart on one branch.
                            for (int i = 0, j = selectedShape == null ? 0 : selectedShape.Length; i < j; i++)
                            {
                                var selChild = selectedShape[i];
                                if (selChild.FindChartShape(false) != tmpChartShape)
                                {
                                    return null;
                                }
                                var tmpShape = FindTargetSelectedShape(selChild);
                                if (tmpShape != FindTargetSelectedShape(shape))
                                {
                                    DeSelectChildren(tmpShape, false);
                                }
                            }
                        }

                        // Any current selection under another root returns null before root.Select
                        // runs.
                        for (int i = 0; i < cnt; i++)
                        {
                            if (selectedDrawingObjects[i].Root != root)
                                return null;
                        }
                    }

                    root.Select(shape);

                    // When the selection was not empty, the loop above showed every entry shares
                    // this root, so the root is added only when nothing was selected.
                    if (selectedShapes.Length == 0)
                    {
                        selectedShapes.Add(root);
                        if (notifyUI)
                        {
                            Worksheet.InvalidateSelections();
                        }
                    }

                    if (notifyUI)
                    {
                        shape.NotifyUI(!shape.IsCachedLayout, false, true);
                    }

                    // A single-shape event is raised only while the shape still belongs to a
                    // drawing layer.
                    if (fireEvent && shape != null && shape.WorksheetDrawing != null)
                    {
                        uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Selection));
                    }
                }
                return shape;
            }
            return null;
        }

        /// <summary>
        /// Marks a connector as selected and records it both in auxiliaryShapes and in
        /// selectedShapes, so DeselectConnector can undo exactly these. An already selected
        /// connector is ignored, which keeps both lists free of duplicates. No repaint and no event
        /// follow.
        /// </summary>
        public void SelectConnector(Shape connector)
        {
            if (!connector.Selected)
            {
                connector.Selected = true;
                auxiliaryShapes.Add(connector);
                selectedShapes.Add(connector);
            }
        }

        /// <summary>
        /// Undoes every SelectConnector call: each recorded connector loses its flag and its
        /// selectedShapes entry, and auxiliaryShapes is then emptied. Other selections are left as
        /// they are.
        /// </summary>
        public void DeselectConnector()
        {
            int length = auxiliaryShapes._size;
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    auxiliaryShapes._innerArray[i].Selected = false;
                    selectedShapes.Remove(auxiliaryShapes._innerArray[i]);
                }
                auxiliaryShapes.Clear();
            }
        }

        /// <summary>
        /// On a chart sheet this acts only when the first selected object has a selected child: all
        /// children of that object are then selected. On other sheets a selected comment blocks the
        /// call, a single chart with a selected child gets all its children selected, and otherwise
        /// every shape is selected. isUIAction also serves as the notifyUI argument of DeselectAll.
        /// </summary>
        public void SelectAll(bool fireEvent = false, bool isUIAction = false)
        {
            if (Worksheet.Type == _WorksheetType.Chart)
            {
                if (SelectedDrawingObjectCount > 0)
                {
                    if (SelectedDrawingObjects[0].IsLegacy) return;
                    ICompositeShape childShapes = SelectedDrawingObjects[0] as ICompositeShape;
                    if (childShapes.ContainsSelectedChild())
                    {
                        DeselectAll(fireEvent, isUIAction);
                        // Children are selected through their own Select(false) after the chart's
                        // selection has been cleared.
                        for (int i = childShapes.Count, j = 0; j < i; j++)
                            childShapes[j].Select(false);
                        return;
                    }
                }
            }
            else
            {
                if (ContainsSelectedDrawingObjects)
                {
                    var tmpDrawingObject = SelectedDrawingObjects[0];
                    // A selected comment makes select-all do nothing.
                    if (tmpDrawingObject.Type == ShapeType.Comment) return;
                }
                if (SelectedDrawingObjectCount == 1 && SelectedDrawingObjects[0].Type == ShapeType.Chart)
                {
                    ICompositeShape childShapes = SelectedDrawingObjects[0] as ICompositeShape;
                    if (childShapes.ContainsSelectedChild())
                    {
                        DeselectAll(fireEvent, isUIAction);
                        for (int i = childShapes.Count, j = 0; j < i; j++)
                            childShapes[j].Select(false);
                        return;
                    }
                }
                if (_drawingObjects._size != 0)
                {
                    // Count and array are read before DeselectAll, and each shape is then added
                    // with replace false, so the selections accumulate.
                    int shapes_size = _shapes._size;
                    Shape[] shapes = _shapes._innerArray;
                    DeselectAll(fireEvent, isUIAction);
                    // Locked shapes are skipped only when the call comes from the UI and sheet
                    // protection does not allow drawing objects.
                    bool enableWhenLockedDrawingObjects = isUIAction && !ownerWorksheet.Allows(WorksheetLocks.DrawingObjects);
                    for (int i = 0; i < shapes_size; i++)
                    {
                        if (enableWhenLockedDrawingObjects && shapes[i].Locked)
                            continue;

                        Select(shapes[i], false, fireEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selection one step, forward when nextTo is true and backward otherwise. First
        /// it tries the next visible leaf inside a single selected group or chart. Failing that, it
        /// steps through the sheet's objects by z-order and wraps around. Returns true when
        /// something was selected; on false the selection is left empty.
        /// </summary>
        public bool SelectNextDrawingObject(bool nextTo, bool fireEvent = false, bool isUIAction = false)
        {
            int length = selectedShapes.Length;
            // The last entry of the selection is the starting point, and its ZOrder serves as its
            // index into _drawingObjects.
            DrawingObject selectedDrawingObject = selectedShapes._innerArray[length - 1];
            bool enableWhenLockedDrawingObjects = isUIAction && !ownerWorksheet.Allows(WorksheetLocks.DrawingObjects);
            // Stepping inside a composite needs exactly one selection that is not excluded by the
            // lock rule.
            if (length == 1 && (!enableWhenLockedDrawingObjects || !selectedDrawingObject.Locked))
            {
                ICompositeShape compositeShape = selectedDrawingObject as ICompositeShape;
                if (compositeShape != null)
                {
                    var selectedShape = FindSelectedLeaf(compositeShape, nextTo);
                    // With no selected leaf the flag starts true, so the first visible leaf in
                    // that direction is taken. Otherwise it starts false and turns true on passing
                    // the selected leaf, so the leaf after it is returned.
                    var includeSelectedShape = selectedShape == null;
                    selectedShape = FindNextVisibleChild(compositeShape, selectedShape, nextTo, ref includeSelectedShape);
                    if (selectedShape != null)
                    {
                        Select(selectedShape, true, fireEvent);
                        return true;
                    }
                }
            }
            // Runs before the scan, so the selection is cleared even when no object qualifies.
            DeselectAll(fireEvent, isUIAction);

            int cnt = _drawingObjects._size;
            var drawingObjects = _drawingObjects._innerArray;
            int idx = selectedDrawingObject.ZOrder;

            if (nextTo)
            {
                // i runs from 1 to cnt, so every index is visited once and the scan ends on idx
                // itself; a lone eligible object is selected again. Example: cnt 4, idx 2 gives k
                // = 3, 0, 1, 2.
                for (int i = 1; i <= cnt; i++)
                {
                    int k = (idx + i) % cnt;
                    if (enableWhenLockedDrawingObjects && drawingObjects[k].Locked)
                        continue;
                    if (drawingObjects[k].Visible)
                    {
                        Shape shape = drawingObjects[k] as Shape;
                        // Only shapes that allow multiple selection are eligible; other drawing
                        // objects are passed over.
                        if (shape != null && shape.CanMultipleSelect)
                        {
                            Select(shape, true, fireEvent);
                            return true;
                        }
                    }
                }
            }
            else
            {
                for (int i = 1; i <= cnt; i++)
                {
                    // Adding cnt keeps the index non-negative before the modulo. Example: cnt 4,
                    // idx 0 gives k = 3, 2, 1, 0.
                    int k = (idx - i + cnt) % cnt;
                    if (enableWhenLockedDrawingObjects && drawingObjects[k].Locked)
                        continue;
                    if (drawingObjects[k].Visible)
                    {
                        Shape shape = drawingObjects[k] as Shape;
                        if (shape != null && shape.CanMultipleSelect)
                        {
                            Select(shape, true, fireEvent);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks down from compositeShape through selected children. At each level it takes the
        /// first selected child found, scanning from the end when stepping forward and from the
        /// start when stepping back. It descends further when that child is a composite with a
        /// selected child, and returns it otherwise. Returns null when a level has no selected
        /// child.
        /// </summary>
        private Shape FindSelectedLeaf(ICompositeShape compositeShape, bool nextTo)
        {
            while (true)
            {
                ICompositeShape nextComposite = null;
                int cnt2 = compositeShape.Count;
                if (nextTo)
                {
                    for (int i = cnt2 - 1; i >= 0; i--)
                    {
                        var cs = compositeShape[i] as Shape;
                        if (cs.Selected)
                        {
                            ICompositeShape comp2 = cs as ICompositeShape;
                            if (comp2 != null && comp2.ContainsSelectedChild())
                            {
                                nextComposite = comp2;
                                break;
                            }
                            return cs;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i != cnt2; i++)
                    {
                        var cs = compositeShape[i] as Shape;
                        if (cs.Selected)
                        {
                            ICompositeShape comp2 = cs as ICompositeShape;
                            if (comp2 != null && comp2.ContainsSelectedChild())
                            {
                                nextComposite = comp2;
                                break;
                            }
                            return cs;
                        }
                    }
                }

                if (nextComposite == null)
                    return null;
                compositeShape = nextComposite;
            }
        }

        /// <summary>
        /// Searches children depth-first, in order when nextTo is true and in reverse otherwise.
        /// includeSelectedShape is shared by reference across the recursion: it stays false until
        /// selectedShape is met and then turns true, and the first visible leaf after that is
        /// returned. Composites with children are searched, not returned; empty composites count as
        /// leaves. Example: children A, B (selected), C going forward gives A skipped, B sets the
        /// flag, and C is returned if visible; with B last, null sends the caller to z-order
        /// stepping.
        /// </summary>
        private Shape FindNextVisibleChild(ICompositeShape compositeShape, DrawingObject selectedShape, bool nextTo, ref bool includeSelectedShape)
        {
            int cnt2 = compositeShape.Count;

            if (nextTo)
            {
                for (int i = 0; i != cnt2; i++)
                {
                    var cs = compositeShape[i] as Shape;
                    // A null selectedShape matches every child; the caller has already set the
                    // flag to true in that case.
                    if (selectedShape == null || cs == selectedShape)
                    {
                        if (includeSelectedShape)
                        {
                            ICompositeShape comp2 = cs as ICompositeShape;
                            if (comp2 != null && comp2.Count > 0)
                            {
                                cs = FindNextVisibleChild(comp2, selectedShape, nextTo, ref includeSelectedShape);
                                if (cs != null)
                                {
                                    return cs;
                                }
                            }
                            else
                            {
                                if (cs.Visible)
                                    return cs;
                            }
                        }
                        else
                        {
                            includeSelectedShape = true;
                        }
                    }
                    else if (cs.Visible)
                    {
                        ICompositeShape comp2 = cs as ICompositeShape;
                        if (comp2 != null && comp2.Count > 0)
                        {
                            cs = FindNextVisibleChild(comp2, selectedShape, nextTo, ref includeSelectedShape);
                            if (cs != null)
                            {
                                return cs;
                            }
                        }
                        else if (includeSelectedShape)
                        {
                            return cs;
                        }
                    }
                }
            }
            else
            {
                // Mirror of the forward loop, walking children from last to first.
                for (int i = cnt2 - 1; i >= 0; i--)
                {
                    var cs = compositeShape[i] as Shape;
                    if (selectedShape == null || cs == selectedShape)
                    {
                        if (includeSelectedShape)
                        {
                            ICompositeShape comp2 = cs as ICompositeShape;
                            if (comp2 != null && comp2.Count > 0)
                            {
                                cs = FindNextVisibleChild(comp2, selectedShape, nextTo, ref includeSelectedShape);
                                if (cs != null)
                                {
                                    return cs;
                                }
                            }
                            else
                            {
                                if (cs.Visible)
                                    return cs;
                            }
                        }
                        else
                        {
                            includeSelectedShape = true;
                        }
                    }
                    else if (cs.Visible)
                    {
                        ICompositeShape comp2 = cs as ICompositeShape;
                        if (comp2 != null && comp2.Count > 0)
                        {
                            cs = FindNextVisibleChild(comp2, selectedShape, nextTo, ref includeSelectedShape);
                            if (cs != null)
                            {
                                return cs;
                            }
                        }
                        else if (includeSelectedShape)
                        {
                            return cs;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Hook for derived drawing layers; the base answer false makes IsDisplayAdjustHandles hide
        /// handles whenever shape editing is active.
        /// </summary>
        protected internal virtual bool IsSelectingDrawingObjectRectangle()
        {
            return false;
        }

        /// <summary>
        /// Adjust handles are hidden during shape editing unless a selection rectangle is being
        /// drawn. Otherwise ValidateSelectedShapes decides over the current selection, starting
        /// from a state marked available.
        /// </summary>
        public bool IsDisplayAdjustHandles()
        {
            AdjustHandleState state = new AdjustHandleState();
            state.Available = true;
            if (ShapeEditingData != null && !IsSelectingDrawingObjectRectangle())
            {
                return false;
            }

            return ValidateSelectedShapes(selectedShapes._innerArray, selectedShapes._size, ref state);
        }

        /// <summary>
        /// With a null shape, everything is deselected and null is returned. With a shape, its
        /// target selected shape is looked up, and null is returned if that is not selected. A
        /// child is deselected inside its root. A top-level shape is removed from the selection,
        /// except that mustHaveOneSelected keeps a lone selection and returns null. A shape inside
        /// a chart is removed without repainting. Returns the shape when it was deselected.
        /// </summary>
        public Shape Deselect(Shape shape = null, bool mustHaveOneSelected = false, bool fireEvent = false, bool notifyUI = true)
        {
            if (shape != null)
            {
                // Any action in progress is stopped before the selection changes.
                StopProcessingAction();

                Shape root = FindTargetSelectedShape(shape);
                if (root.Selected)
                {
                    // The event arguments are built first so GetEventUIManager can decline them;
                    // the child branch then raises that same object.
                    var shapeEventArgs = new ShapeEventArgs(shape, ShapeChangeType.Selection);
                    UI.UIManager uiManager = GetEventUIManager(ref fireEvent, shapeEventArgs);
                    if (root != shape)
                    {
                        if (notifyUI) root.NotifyUI(false, false, true);
                        root.Deselect(shape);

                        if (notifyUI && !ContainsSelectedDrawingObjects)
                            Worksheet.InvalidateSelections();
                        if (fireEvent)
                        {
                            uiManager.OnShapeChanged(ownerWorksheet, shapeEventArgs);
                        }
                    }
                    else
                    {
                        var cellNote = shape as CellNote;
                        if (cellNote != null)
                        {
                            // A cell note stays visible after deselection only when it is set to
                            // be shown permanently.
                            cellNote.VisibleCore = cellNote.PermanentVisible;
                        }
                        Shape chartShape = shape.FindChartShape(false);
                        if (chartShape == null)
                        {
                            var selectedDrawingObjectCount = selectedShapes._size;
                            if (selectedDrawingObjectCount == 1)
                            {
                                if (mustHaveOneSelected)
                                {
                                    return null;
                                }
                                if (notifyUI) shape.NotifyUI(false, false, true);
                                shape.Deselect(false, true);

                                // The only entry is being removed, so the whole array is cleared.
                                selectedShapes.Clear();
                                if (notifyUI)
                                    Worksheet.InvalidateSelections();
                            }
                            else
                            {
                                if (notifyUI) shape.NotifyUI(false, false, true);
                                shape.Deselect(false, true);

                                selectedShapes.Remove(shape);
                                if (notifyUI && !ContainsSelectedDrawingObjects)
                                    Worksheet.InvalidateSelections();
                            }
                        }
                        else
                        {
                            // Shapes inside a chart are removed with no NotifyUI or cell-selection
                            // repaint.
                            shape.Deselect(false, true);
                            selectedShapes.Remove(shape);
                        }
                        if (fireEvent)
                        {
                            uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Selection));
                        }
                    }
                    return shape;
                }
                else
                    return null;
            }
            DeselectAll(fireEvent, notifyUI);
            return null;
        }

        /// <summary>
        /// Does nothing on an empty selection. Otherwise it clears every selected flag and the
        /// array, raises one event listing all deselected shapes, and repaints the cell selection.
        /// Actions in progress are stopped only when stopAction is set.
        /// </summary>
        internal void DeselectAll(bool fireEvent, bool notifyUI, bool stopAction = false)
        {
            int length = selectedShapes._size;
            if (length != 0)
            {
                if (stopAction)
                {
                    StopProcessingAction();
                }

                UI.UIManager uiManager = GetEventUIManager(ref fireEvent);

                Shape[] array;
                // When firing, ArrayHelper.Clone of the first length entries is taken, so the
                // event keeps its own list after selectedShapes is cleared below. Without events,
                // the live array is used directly.
                if (fireEvent)
                {
                    array = ArrayHelper.Clone(selectedShapes._innerArray, 0, length);
                }
                else
                    array = selectedShapes._innerArray;

                for (int i = 0; i != length; i++)
                {
                    if (notifyUI) array[i].NotifyUI(false, false, true);
                    array[i].Deselect(false, notifyUI);
                }
                selectedShapes.Clear();
                if (fireEvent)
                {
                    uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(array, length, ShapeChangeType.Selection));
                }
                if (notifyUI)
                    Worksheet.InvalidateSelections();
            }
        }

        /// <summary>
        /// Acts only on composites: clears the child selection of the shape found by GetShape and
        /// raises one event for it. The object stays in selectedShapes.
        /// </summary>
        public void DeSelectChildren(DrawingObject drawingObject, bool fireEvent = false, bool notifyUI = true)
        {
            ICompositeShape root = drawingObject as ICompositeShape;
            if (root != null)
            {
                if (notifyUI) drawingObject.NotifyUI(false, false, true);
                Shape shape = GetShape(drawingObject);
                if (shape != null)
                {
                    shape.Deselect(true, notifyUI);

                    UI.UIManager uiManager = GetEventUIManager(ref fireEvent);
                    if (fireEvent)
                    {
                        uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Selection));
                    }
                }
            }
        }

        /// <summary>
        /// Asks the attached UI manager to invalidate the drawing-object category for this sheet,
        /// passing the given objects along. Does nothing when no UI manager is attached.
        /// </summary>
        internal void SelectedObjectsChanged(DrawingObject[] drawingObject = null)
        {
            var workbookSet = ownerWorksheet._workbookSet;
            if (workbookSet._isUIManagerAttached)
            {
                workbookSet._uiManager.Invalidate(ownerWorksheet, -1, -1, -1, -1, UI.ActionCategory.DrawingObject, drawingObject);
            }
        }

        /// <summary>
        /// Links a slicer being copied or moved to a cache in the target workbook. A slicer that
        /// already has a cache returns true unchanged. Otherwise a same-named slicer in the target
        /// supplies the settings, or else a cache is looked up by the stored cache name. Returns
        /// false when the target has no caches, the named cache is missing, or neither route
        /// applies.
        /// </summary>
        internal static bool CopySlicer(GraphicFrame graphicFrame, Slicer slicer, WorksheetDrawing targetWorksheetDrawing, bool shouldAttach = true)
        {

            if (slicer.SlicerCache == null)
            {
                var workbook = targetWorksheetDrawing.ownerWorksheet._workbook;
                SlicerCaches slicerCaches = workbook._slicerCaches;
                if (slicerCaches == null)
                {
                    return false;
                }
                Slicer targetSlicer = slicerCaches.GetSlicer(slicer.Name);
                if (targetSlicer != null)
                {
                    // The incoming slicer is renamed against the existing one's cache, then takes
                    // its settings through CopyTo.
                    slicer.Name = slicerCaches.GenerateSlicerName(slicer.Name, targetSlicer.SlicerCache.Name);
                    targetSlicer.CopyTo(slicer, shouldAttach);

                    // _tmpStyleName holds a style name that is looked up among the target
                    // workbook's table styles, then cleared.
                    if (!string.IsNullOrEmpty(slicer._tmpStyleName))
                    {
                        slicer.Style = targetWorksheetDrawing.Worksheet._workbook._styles.
                            _workbookStyleStorage._tableStyles[slicer._tmpStyleName];
                        slicer._tmpStyleName = null;
                    }

                    // Taken by reference, so the extents written below go straight into the
                    // frame's transform.
                    ref Transform2D transform2D = ref graphicFrame.ShapeProperties._transform2D;
                    // If either extent is zero, the size is rebuilt from the anchors. MoveAndSize
                    // uses the distance between the two anchors; other placements read the end
                    // anchor's offsets as the size. Math.Abs keeps both values non-negative.
                    if (transform2D._extents.x == 0 || transform2D._extents.y == 0)
                    {
                        double columnOffset, rowOffset;
                        if (graphicFrame._placement != Placement.MoveAndSize)
                        {
                            columnOffset = graphicFrame._endAnchorPoint.ColumnOffset;
                            rowOffset = graphicFrame._endAnchorPoint.RowOffset;
                        }
                        else
                        {
                            targetWorksheetDrawing.GetDistance(ref graphicFrame._startAnchorPoint, ref graphicFrame._endAnchorPoint,
                            out columnOffset, out rowOffset, 1, 1);

                        }
                        transform2D._extents.x = Math.Abs(columnOffset);
                        transform2D._extents.y = Math.Abs(rowOffset);
                    }

                    return true;
                }
                if (!string.IsNullOrEmpty(slicer._slicerCacheName))
                {
                    SlicerCache slicerCache = workbook._slicerCaches.
                        FindSlicerCache(slicer._slicerCacheName, true);
                    if (slicerCache == null)
                    {
                        return false;
                    }
                    // With shouldAttach the cache attaches the slicer; otherwise only the field is
                    // set. MoveTo passes false here and attaches later through CopyTo.
                    if (shouldAttach)
                    {
                        slicerCache.Attach(slicer);
                    }
                    else
                    {
                        slicer._slicerCache = slicerCache;
                    }
                    if (!string.IsNullOrEmpty(slicer._tmpStyleName))
                    {
                        slicer.Style = targetWorksheetDrawing.Worksheet._workbook._styles._workbookStyleStorage._tableStyles[slicer._tmpStyleName];
                    }
                    // Both pending names are cleared whether or not a style was applied.
                    slicer._tmpStyleName = null;
                    slicer._slicerCacheName = null;

                    return true;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks a group and its nested groups, linking every slicer with CopySlicer. It stops with
        /// false at the first graphic frame that has no graphic object, or at the first slicer that
        /// cannot be linked. Other shapes are skipped, and an empty group returns true.
        /// </summary>
        private bool CopySlicersInGroup(GroupShape groupShape, WorksheetDrawing targetWorksheetDrawing, bool shouldAttach = true)
        {
            int size = groupShape._childShapes._size;
            var childShapes = groupShape._childShapes._innerArray;
            for (int i = 0; i != size; i++)
            {
                Shape shape = childShapes[i];
                if (shape is GraphicFrame graphicFrame)
                {
                    GraphicObject graphicObject = graphicFrame.GraphicObject;
                    if (graphicObject == null)
                    {
                        return false;
                    }
                    if (graphicObject is Slicer slicer)
                    {
                        if (!CopySlicer(graphicFrame, slicer, targetWorksheetDrawing, shouldAttach))
                        {
                            return false;
                        }
                    }
                }
                else if (shape is GroupShape childGroupShape)
                {
                    if (!CopySlicersInGroup(childGroupShape, targetWorksheetDrawing, shouldAttach))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Moves this layer's drawing objects into the target in two passes. The first turns each
        /// object's anchors into absolute offsets in this sheet, drops objects that cannot move,
        /// and tracks the smallest left and top offsets. The second shifts every object by the
        /// paste origin minus that minimum, turns offsets back into cell anchors in the target and
        /// adds the object. Example: minimum (50, 30) and paste origin at (200, 100) give a shift
        /// of (150, 70), so an object at (80, 30) lands at (230, 100). Returns the moved objects,
        /// or null when none moved.
        /// </summary>
        internal DrawingObject[] MoveTo(WorksheetDrawing targetWorksheetDrawing, AnchorPoint pasteOrigin, bool notifyUI,
            Dictionary<uint, Shape.StateData> shapeDatas)
        {
            var cnt = _drawingObjects._size;

            if (cnt != 0)
            {
                double minX = double.MaxValue;
                double minY = double.MaxValue;
                var drawingObjects = _drawingObjects._innerArray;
                for (int i = 0; i < cnt; i++)
                {
                    var dw = drawingObjects[i];
                    // Layout is invalidated before OnBeforeMoveTo, which may return a replacement
                    // or null. The slot is overwritten so the second pass sees the same result,
                    // and null entries are skipped there.
                    InvalidateLayout(dw, true, false, true);
                    drawingObjects[i] = dw = dw.OnBeforeMoveTo(targetWorksheetDrawing);
                    if (dw == null)
                        continue;

                    double colOffset;
                    double rowOffset;
                    Shape shape;
                    GraphicFrame graphicFrame = dw as GraphicFrame;
                    if (graphicFrame != null)
                    {
                        GraphicObject graphicObj = graphicFrame.GraphicObject;
                        if (graphicObj == null)
                        {
                            // Frames without a graphic object are dropped from the move.
                            drawingObjects[i] = null;
                            continue;
                        }
                        if (graphicObj is Slicer)
                        {
                            // Linked without attaching; the second pass attaches it through
                            // CopyTo.
                            if (!CopySlicer(graphicFrame, (Slicer)graphicObj, targetWorksheetDrawing, false))
                            {
                                drawingObjects[i] = null;
                                continue;
                            }
                        }
                        shape = graphicFrame;
                    }
                    else
                    {
                        GroupShape groupChartShape = dw as GroupShape;
                        if (groupChartShape != null)
                        {
                            if (!CopySlicersInGroup(groupChartShape, targetWorksheetDrawing, false))
                            {
                                drawingObjects[i] = null;
                                continue;
                            }
                            shape = groupChartShape;
                        }
                        else
                        {
                            shape = dw as Shape;
                        }
                    }

                    if (shape != null)
                    {
                        Transform2D transform2D = shape.ShapeProperties._transform2D;
                        // When both extents are zero, position and size are derived from the
                        // anchors before the rectangle is built.
                        if (transform2D._extents.x == 0 && transform2D._extents.y == 0)
                        {
                            GetDistance(ref AnchorPoint.Origin, ref dw._startAnchorPoint,
                                out transform2D._offset.x, out transform2D._offset.y, 1, 1);
                            GetDistance(ref dw._startAnchorPoint, ref dw._endAnchorPoint,
                                out transform2D._extents.x, out transform2D._extents.y, 1, 1);
                        }

                        GrapeCity.Drawing.Rectangle rect = new GrapeCity.Drawing.Rectangle(transform2D._offset.x, transform2D._offset.y,
                            transform2D._offset.x + transform2D._extents.x, transform2D._offset.y + transform2D._extents.y);

                        CorrectDrawingObjectRectangle(dw, ref rect);

                        // Both anchors now count from cell (0,0): the start offsets hold the
                        // corrected position, while the end offsets hold width and height, not a
                        // position. The second pass relies on this.
                        dw._startAnchorPoint.Row = 0;
                        dw._startAnchorPoint.Column = 0;
                        dw._endAnchorPoint.Row = 0;
                        dw._endAnchorPoint.Column = 0;

                        dw._startAnchorPoint.ColumnOffset = colOffset = rect.X;
                        dw._startAnchorPoint.RowOffset = rowOffset = rect.Y;
                        dw._endAnchorPoint.ColumnOffset = rect.Width;
                        dw._endAnchorPoint.RowOffset = rect.Height;
                    }
                    else if (dw._anchor == Placement.MoveAndSize
                        && dw._placement != Placement.Move && dw._placement != Placement.FreeFloating)
                    {
                        // Two-cell anchored objects that are not shapes: the start becomes an
                        // absolute offset, and the end stores the distance from start to end, that
                        // is, the size.
                        GetDistance(ref AnchorPoint.Origin, ref dw._startAnchorPoint, out colOffset, out rowOffset, 1, 1);
                        GetDistance(ref dw._startAnchorPoint, ref dw._endAnchorPoint, out double colOffset2, out double rowOffset2, 1, 1);

                        dw._startAnchorPoint.ColumnOffset = colOffset;
                        dw._startAnchorPoint.RowOffset = rowOffset;
                        dw._endAnchorPoint.ColumnOffset = colOffset2;
                        dw._endAnchorPoint.RowOffset = rowOffset2;
                    }
                    else if (dw._anchor == Placement.Move
                        || (dw._anchor == Placement.MoveAndSize && dw._placement == Placement.Move))
                    {
                        // One-cell anchored objects keep only their start position, converted to
                        // an absolute offset.
                        GetDistance(ref AnchorPoint.Origin, ref dw._startAnchorPoint, out colOffset, out rowOffset, 1, 1);
                        dw._startAnchorPoint.ColumnOffset = colOffset;
                        dw._startAnchorPoint.RowOffset = rowOffset;
                    }
                    else
                    {
                        // Remaining objects already store their position in the start offsets.
                        colOffset = dw._startAnchorPoint.ColumnOffset;
                        rowOffset = dw._startAnchorPoint.RowOffset;
                    }
                    // The smallest offsets mark the batch's top-left corner, which is aligned to
                    // the paste origin.
                    if (minX > colOffset) minX = colOffset;
                    if (minY > rowOffset) minY = rowOffset;
                }

                var realDwObj = new DynamicArray<DrawingObject>(cnt);
                // The paste origin is measured in the target sheet, since the objects are placed
                // there.
                targetWorksheetDrawing.GetDistance(ref AnchorPoint.Origin, ref pasteOrigin, out double originOffsetX, out double originOffsetY, 1, 1);
                double diffOffsetX = originOffsetX - minX;
                double diffOffsetY = originOffsetY - minY;

                for (int j = 0; j < cnt; j++)
                {
                    var dw = drawingObjects[j];
                    if (dw != null)
                    {
                        realDwObj.Add(dw);

                        AnchorPoint anchorPoint;
                        if (dw._anchor == Placement.MoveAndSize
                            && dw._placement != Placement.Move && dw._placement != Placement.FreeFloating)
                        {
                            // MoveBy walks an offset from cell (0,0) into a cell-plus-offset
                            // anchor in the target. The end anchor then continues from the new
                            // start by the stored size.
                            anchorPoint = new AnchorPoint(0, 0.0, 0, 0.0);
                            targetWorksheetDrawing.MoveBy(ref anchorPoint,
                            dw._startAnchorPoint.ColumnOffset + diffOffsetX,
                            dw._startAnchorPoint.RowOffset + diffOffsetY, 1, false);
                            dw._startAnchorPoint = anchorPoint;

                            targetWorksheetDrawing.MoveBy(ref anchorPoint,
                                dw._endAnchorPoint.ColumnOffset,
                                dw._endAnchorPoint.RowOffset, 1, false);

                            dw._endAnchorPoint = anchorPoint;
                        }
                        else if ((dw._anchor == Placement.MoveAndSize && dw._placement == Placement.Move)
                            || (dw._anchor == Placement.Move && dw._placement != Placement.FreeFloating))
                        {
                            // One-cell anchored objects only need their start placed.
                            anchorPoint = new AnchorPoint(0, 0.0, 0, 0.0);
                            targetWorksheetDrawing.MoveBy(ref anchorPoint,
                            dw._startAnchorPoint.ColumnOffset + diffOffsetX,
                            dw._startAnchorPoint.RowOffset + diffOffsetY, 1, false);
                            dw._startAnchorPoint = anchorPoint;
                        }
                        else
                        {
                            // Free-floating objects are shifted in place with no conversion to
                            // cells.
                            dw._startAnchorPoint.ColumnOffset += diffOffsetX;
                            dw._startAnchorPoint.RowOffset += diffOffsetY;
                        }

                        // The container's object name is read before Add; the slicer case below
                        // uses it to look up a frame in the target.
                        string tempObjectName = (dw as IDrawingObjectContainer)?.Object._cNvPr._name;
                        targetWorksheetDrawing.Add(dw, -1, false, true);

                        switch (dw)
                        {
                            // Camera tools are cloned so they refer to the target worksheet.
                            case Picture picture:
                                if (picture._cameraTool != null)
                                {
                                    Camera newCamera = picture.CloneCameraTool(ownerWorksheet, targetWorksheetDrawing.ownerWorksheet);
                                    picture.Attach(newCamera);
                                }
                                break;
                            case GroupShape groupShape:
                                CloneCameraTools(groupShape, targetWorksheetDrawing.ownerWorksheet);
                                break;
                            case GraphicFrame graphicFrame:
                                GraphicObject graphicObj = graphicFrame.GraphicObject;
                                var slicer = graphicObj as Slicer;
                                if (slicer != null)
                                {
                                    // continue moves on to the next object; a slicer takes its
                                    // settings from the target frame's slicer with that name,
                                    // attached this time.
                                    if (string.IsNullOrEmpty(tempObjectName)) continue;

                                    var targetSlicerObjFrame = targetWorksheetDrawing.FindShape(tempObjectName, false) as GraphicFrame;
                                    if (targetSlicerObjFrame == null) continue;

                                    var targetSlicerObj = targetSlicerObjFrame.GraphicObject as Slicer;
                                    if (targetSlicerObj == null) continue;

                                    targetSlicerObj.CopyTo(slicer, true);
                                    continue;
                                }
                                else
                                {
                                    Charts.ChartObject chartObject = graphicObj as Charts.ChartObject;
                                    if (chartObject != null)
                                    {
                                        CloneCameraTools(chartObject, targetWorksheetDrawing.ownerWorksheet);
                                    }
                                }
                                break;
                        }
                    }
                }
                // The target's selection is cleared silently, so only the moved objects end up
                // selected.
                targetWorksheetDrawing.DeselectAll(false, notifyUI);
                cnt = realDwObj._size;
                // State data is applied only when moving to a different sheet.
                bool sheetToSheet = targetWorksheetDrawing != this;
                if (cnt > 0)
                {
                    drawingObjects = realDwObj._innerArray;
                    ApplyShapeStates(drawingObjects, cnt, sheetToSheet ? shapeDatas : null, out var shouldLinkGroupBox);
                    for (int i = 0; i < cnt; i++)
                    {
                        Shape shape = drawingObjects[i] as Shape;
                        if (shape != null)
                        {
                            // Connectors are laid out and formula bindings reloaded before each
                            // shape is added to the selection, with events, so the whole batch
                            // ends up selected.
                            shape.AutoLayoutConnectors(false, false, false);
                            shape.LoadFormulaBindings(true);
                            targetWorksheetDrawing.Select(shape, false, true);
                        }

                        drawingObjects[i].NotifyUI(notifyUI, true, true);
                    }

                    // Group boxes and option buttons are relinked once after the whole batch, not
                    // once for each object.
                    if (shouldLinkGroupBox)
                    {
                        targetWorksheetDrawing.OnGroupBoxOrOptionButtonChanged();
                    }

                    return realDwObj.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Runs ProcessControlStates on each object and ORs the results, so shouldLinkGroupBox
        /// starts false and can only become true.
        /// </summary>
        void ApplyShapeStates(DrawingObject[] dws, int size, Dictionary<uint, Shape.StateData> shapeDatas, out bool shouldLinkGroupBox)
        {
            shouldLinkGroupBox = false;
            bool hasStateData = shapeDatas != null;
            for (int i = 0; i < size; i++)
            {
                shouldLinkGroupBox |= ProcessControlStates(dws[i], shapeDatas);

                // A single &, with no short-circuit. Without state data, the loop stops at the
                // first control that needs group-box linking. With state data, every object is
                // processed, and shouldLinkGroupBox is true when any object needs linking.
                if (!hasStateData & shouldLinkGroupBox) break;
            }
        }

    }
}
