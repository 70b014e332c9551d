/*
 * Carries out one shape action on a worksheet's drawing layer, and is used both when the command
 * first runs and on redo. ExecuteCoreInternal first resolves the drawing and the named target
 * shape, which may sit inside a chart's composite shape. It then branches on actionType: creation
 * actions build shapes and record their names, editing actions change text, formulas, nodes,
 * connectors, fills or crops, and the default branch walks the target array for nudges, resizes,
 * rotations, flips and deletes. Flags set in that switch (moveShapes, nodesEdited, processShapes)
 * drive later passes that move shapes, tidy node editing, restore a saved snapshot, reselect the
 * results and raise shape and state events through the attached UI manager. AdjustEditingSegment
 * serves the segment case of node adjustment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.API.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Commands;

public partial class ShapeActionsCommand : Command
{
    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
        // Set whenever this command changes the selection. At the end it makes the UI manager fire
        // a selection state change, but only when state updates are enabled.
        bool processShapes = false;
        // This array can be null. Later code checks for that and falls back to the single named
        // shape in many branches.
        Shape[] drawingObjects = GetDrawingObjects(null, false);
        // A command without a target worksheet takes its drawing from the first target shape
        // instead.
        var drawing = targetWorksheet == null ? drawingObjects[0].WorksheetDrawing : targetWorksheet.Drawing;

        // Drawing object, which is target of action.
        Shape shape = null;
        // With a container name, the shape is searched for inside that composite shape rather than
        // among the drawing's top-level shapes. With neither name set, shape stays null.
        if (!string.IsNullOrEmpty(_shapeContainerName))
        {
            ICompositeShape compositeShape = drawing.FindShape(_shapeContainerName, false) as ICompositeShape;
            shape = Drawing.WorksheetDrawing.FindShapeInsideCompositeShape(compositeShape, _drawingObjectName);
        }
        else if (!string.IsNullOrEmpty(_drawingObjectName))
            shape = drawing.FindShape(_drawingObjectName, false);

        // Wraps a lone named shape into the target array, so branches that work on drawingObjects
        // also see it.
        if (drawingObjects == null && shape != null)
            drawingObjects = new[] { shape };

        // ignore invalid action from UI side.
        if (IsUIAction && !drawing.CanProcessShape(drawingObjects, true, this.actionType))
        {
            // Rejection happens before anything is changed, so a refused UI action leaves the
            // drawing untouched and only reports failure.
            commandResult.Success = false;
            return;
        }

        // The UI-attached flag is read once here. It is passed as the first NotifyUI argument
        // after each change, while the call made before a change passes false.
        var workbookSet = drawing.Worksheet._workbookSet;
        bool isUIManagerAttached = workbookSet._isUIManagerAttached;
        var actionType = this.actionType;
        // EditingNode is the flat node position that AddNode inserts at. It is later split into a
        // path index and a node index.
        var newNodeIndex = EditingNode;

        // Undo or redo of a node edit may run while the drawing is no longer in node-editing mode.
        // This block notifies the target, selects it if needed, starts editing again with -1
        // positions, and copies the command's stored indexes back into the new editing data.
        if (IsEditingShapeNodes)
        {
            if (actionType == Actions.AddNode
                || actionType == Actions.AdjustEditingNode
                || actionType == Actions.DeleteEditingNode)
            {
                // When redo or undo does node editing.
                // As we don't know whether old target is current shape in editing mode,
                // so we need to check shape editing mode and re-enter edting mode.
                Drawing.Shape targetShape = drawingObjects == null ? shape : drawingObjects[0];
                // This is the pre-change notification (false first argument), issued before
                // editing mode is possibly restarted.
                targetShape.NotifyUI(false, true, true);
                if (drawing.ShapeEditingData == null)
                {
                    // re-enter edit mode.
                    if (!targetShape.Selected)
                        drawing.Select(targetShape, true, true, false, true, true);

                    // StartEditingShape creates ShapeEditingData. The node-editing cases further
                    // down read its Builder, so it must exist before the switch.
                    drawing.StartEditingShape(targetShape, -1, -1);
                    var editingData = drawing.ShapeEditingData;
                    editingData.SelectedPathIndex = EditingNodeIndex;
                    editingData.SelectedNodeIndex = EditingPathIndex;
                }
            }
        }

        // Stays false when there is no target worksheet. The default branch re-reads it from the
        // view for each object.
        bool displayFormula = targetWorksheet != null && targetWorksheet.View.DisplayFormulas;

        // A non-empty container name is taken to be a chart frame. The casts below assume the
        // composite is a GraphicFrame whose GraphicObject is a ChartObject.
        var overlapShape = string.IsNullOrEmpty(_shapeContainerName) ? null : drawing.FindShape(_shapeContainerName, false) as ICompositeShape;
        // New shapes go into this collection: the worksheet drawing itself, or the chart's own
        // shape collection when a container is named.
        IShapes shapes = drawing;
        if (overlapShape != null)
        {
            var chart = (GraphicFrame)overlapShape;
            shapes = (ChartObject)chart.GraphicObject;
        }

        // These flags are filled in by the switch and read by the passes after it. moveShapes
        // triggers the common move pass, and nodesEdited triggers node-editing cleanup.
        bool doCopy = false;
        bool shouldUpdateAnchorPoints = true;
        bool moveShapes = false;
        bool nodesEdited = false;
        bool isConnector = false;
        // Holds the editing data's FreeFormBuilder for the node cases, so the nodesEdited pass can
        // push the updated shape rectangle into it.
        FreeFormBuilder builder = null;

        switch (actionType)
        {
            case Actions.Distribute:
                // Distribution works directly on the target array. The horizontal field chooses
                // the axis.
                Drawing.Internals.ShapeRangeImpl.DistributeInternal(horizontal, drawingObjects);
                break;
            case Actions.TextOrientation:
                // A shape range over the targets lets one Orientation assignment apply to all of
                // their text frames.
                var range = new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects);
                // Toggles the orientation. If the text already has the requested orientation it
                // goes back to Horizontal; for example, a vertical request on vertical text gives
                // Horizontal, and on horizontal text it gives the requested one.
                range.TextFrame.Orientation = range.TextFrame.Orientation == textOrientation
                    ? TextOrientation.Horizontal
                    : textOrientation;
                break;
            case Actions.AddPicture:
                IShape newPicture;
                // Inside a chart, the picture is placed at the chart's origin (0, 0) with the
                // requested bounds. Otherwise it is anchored to the active cell.
                if (overlapShape != null)
                    newPicture = shapes.AddPicture(fileName, linkToFile, saveWithDocument, 0, 0, boundsWidth, boundsHeight);
                else
                    newPicture = shapes.AddPictureToCell(fileName, linkToFile, saveWithDocument, activeRow, activeColumn, boundsWidth, boundsHeight);

                // A null result (the picture could not be added) fails the command before any name
                // or target is recorded.
                if (newPicture == null)
                {
                    commandResult.Success = false;
                    return;
                }

                // A non-empty textContent becomes the picture's formula, parsed with the calc
                // engine's current reference style.
                if (!string.IsNullOrEmpty(textContent))
                    ((Picture)newPicture).SetFormula(textContent, targetWorksheet._workbookSet._calcEngine.IsA1Reference);

                // Recording the new shape's name lets later lookups by name, such as the connector
                // lookup after node editing, find the created shape.
                _drawingObjectName = newPicture.Name;
                drawingObjects = new Shape[] { (Shape)newPicture };
                break;
            case Actions.InsertWordArt:
                IShape shapeBase;

                // WordArt gets a fixed 54-point size and an empty font name. On the worksheet it
                // is anchored to the active cell; inside a chart it is given NaN coordinates
                // instead of a position.
                if (string.IsNullOrEmpty(_shapeContainerName))
                    shapeBase = shapes.AddTextEffectToCell(presetTextEffect.Value, textContent, "", 54.0, false, false, activeRow, activeColumn);
                else
                    shapeBase = shapes.AddTextEffect(presetTextEffect.Value, textContent, "", 54.0, false, false, double.NaN, double.NaN);

                if (shapeBase == null)
                {
                    commandResult.Success = false;
                    return;
                }

                _drawingObjectName = shapeBase.Name;
                drawingObjects = new Shape[] { (Shape)shapeBase };
                break;
            case Actions.Add:
                IShape targetShape = null;
                // When cachedShapes is set, its shapes are reused instead of new ones being
                // created. Only entries no longer attached to a drawing are inserted again, so
                // attached ones are not added twice.
                if (cachedShapes != null)
                {
                    drawingObjects = cachedShapes;
                    targetShape = drawingObjects[0];
                    for (int i = 0; i < drawingObjects.Length; i++)
                    {
                        var cachedShape = drawingObjects[i];
                        if (cachedShape.WorksheetDrawing == null)
                        {
                            // Selection is cleared before insertion, so the shape does not
                            // re-enter the drawing in a selected state.
                            cachedShape.Selected = false;
                            var wsDrawing = shapes as WorksheetDrawing;
                            // On the worksheet the shape is added straight to the drawing. Inside
                            // a chart, PlaceShape positions it within the composite shape.
                            if (wsDrawing != null)
                                wsDrawing.Add(cachedShape, -1, true, true);
                            else
                                PlaceShape(cachedShape, drawing, overlapShape, (Charts.ChartObject)shapes);

                            // The re-inserted shape's cached painting layout is cleared, so it is
                            // laid out again in its new container.
                            drawing.ClearCachePaintingLayout(cachedShape, true, false, false);
                        }
                    }

                    // The Create event covers the whole cached array. It is raised only for
                    // worksheet-level insertion, not for shapes placed inside a chart.
                    if (shapes is WorksheetDrawing)
                        workbookSet._uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Create));
                }
                else if (_formControlType.HasValue || shapeType != AutoShapeType.Unspecified)
                {
                    var left = originX;
                    var top = originY;
                    var width = boundsWidth;
                    var height = boundsHeight;
                    // A form control type takes precedence over shapeType when both are given.
                    if (_formControlType.HasValue)
                        targetShape = drawing.AddFormControl(_formControlType.Value, originX, originY, boundsWidth, boundsHeight, true);
                    else
                    {
                        // The shape type is held as a short so the connector values can be matched
                        // as plain numbers in the switch below.
                        var type = (short)shapeType;
                        // Inside a container, the shape is created without being added to the
                        // worksheet and is then placed into the chart by PlaceShape.
                        if (!string.IsNullOrEmpty(_shapeContainerName))
                        {
                            targetShape = WorksheetDrawing.CreateShapeInternal((AutoShapeType)type, targetWorksheet);
                            PlaceShape((Shape)targetShape, drawing, overlapShape, (Charts.ChartObject)shapes);
                        }
                        else
                        {
                            switch (type)
                            {
                                // These three values are routed to AddConnector and cast to
                                // ConnectorType. Every other value is added as an ordinary auto
                                // shape.
                                case 96:
                                case 98:
                                case 102:
                                    targetShape = shapes.AddConnector((ConnectorType)type, left, top, width, height);
                                    if (targetShape != null)
                                    {
                                        // Arrowheads are applied only when given and not None, so
                                        // a connector keeps its default line ends otherwise.
                                        if (beginArrowheadStyle.HasValue && beginArrowheadStyle.Value != ArrowheadStyle.None)
                                            targetShape.Line.BeginArrowheadStyle = beginArrowheadStyle.Value;
                                        if (endArrowheadStyle.HasValue && endArrowheadStyle != ArrowheadStyle.None)
                                            targetShape.Line.EndArrowheadStyle = endArrowheadStyle.Value;
                                    }
                                    break;
                                default:
                                    targetShape = shapes.AddShape((AutoShapeType)type, left, top, width, height);
                                    break;
                            }
                        }
                    }
                }

                // Null covers both a failed creation and the case where neither cached shapes, a
                // form control type nor a shape type was supplied.
                if (targetShape == null)
                {
                    commandResult.Success = false;
                    return;
                }

                _drawingObjectName = targetShape.Name;
                drawingObjects = new[] { (Shape)targetShape };
                break;
            case Actions.SetAsDefaultShape:
                // Stores the targets' properties as the defaults for shapes created later.
                new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).SetShapesDefaultProperties();
                break;

            case Actions.ZOrder:
                new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).ZOrder(zOrderCommand);
                // With the modern control feature, z-order changes make the whole worksheet view
                // be invalidated, not just the shapes involved.
                if (isUIManagerAttached && targetWorksheet._workbook.CompatibleFeatures.IsModernControl)
                    workbookSet.UIManager.Invalidate(targetWorksheet, null);
                break;

            case Actions.ReGroup:
                // The regrouped shapes are turned into names and fetched again by name.
                // drawingObjects then holds the instances now in the drawing, and savedNames on
                // the command records them.
                var regroupedShapes = (Drawing.Internals.ShapeRangeImpl)new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).Regroup(flipHorizontal);
                savedNames = GetDrawingObjectNames(regroupedShapes._shapes);
                drawingObjects = GetDrawingObjects(savedNames, false);
                break;

            case Actions.Group:
                var newGrp = new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).Group(flipHorizontal);
                // Grouping replaces the target array with the single new group. Later selection
                // and events therefore refer to the group.
                drawingObjects = new Shape[] { (Shape)newGrp };
                break;

            case Actions.EditName:
                shape.Name = textContent;
                break;
            case Actions.RemoveHyperLinks:
                drawing.RemoveHyperlink(shape);
                break;

            case Actions.Ungroup:
                // Any picture crop in progress is ended without applying (false) before the group
                // is broken up.
                drawing.StopCropping(false);
                var grp = (Drawing.Internals.ShapeRangeImpl)new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).Ungroup(flipHorizontal);
                // Like ReGroup, the freed child shapes are recorded by name and fetched again from
                // the drawing.
                savedNames = GetDrawingObjectNames(grp._shapes);
                drawingObjects = GetDrawingObjects(savedNames, false);
                break;
            
            case Actions.EditText:
                // Cell notes keep their text in the comment's rich text, not in a text effect.
                // Notes take this path; every other shape gets textContent through
                // TextEffect.Text.
                var note = shape as CellNote;
                if (note != null)
                {
                    // Pre-change notification before the note text changes. The matching
                    // post-change call follows once the text is replaced.
                    shape.NotifyUI(false, true, true);
                    // A supplied richText replaces the note's text object entirely. Otherwise the
                    // existing rich text is overwritten from position 0 over its full length with
                    // the plain textContent.
                    if (richText != null)
                        note._comment._richText = richText;
                    else
                    {
                        var noteText = note._comment._richText;
                        noteText.Overwrite(0, noteText.Length, textContent);
                    }

                    shape.NotifyUI(isUIManagerAttached, true, true);
                }
                else
                    shape.TextEffect.Text = textContent;

                break;
            case Actions.EditFormula:
                // Notification comes first. Any crop in progress is ended with true before the
                // formula changes and restarted below if the command is in cropping mode.
                shape.NotifyUI(false, true, true);
                drawing.StopCropping(true);
                switch (shape.Type)
                {
                    case ShapeType.LinkedPicture:
                    case ShapeType.Picture:
                        // An empty formula on a picture fails with a localized message in
                        // CustomData. The early return skips the closing notification and the crop
                        // restart.
                        if (string.IsNullOrEmpty(textContent))
                        {
                            commandResult.Success = false;
                            commandResult.CustomData = Localizer.Exceptions.GetLocalizedText("Picture.ErrorSetEmptyFormula", null);
                            return;
                        }
                        ((Drawing.Picture)shape).SetFormula(textContent, workbookSet._calcEngine.IsA1Reference);
                        break;
                    case ShapeType.FormControl:
                        // A null textContent leaves a form control unchanged. An empty string is
                        // still passed on.
                        if (textContent != null)
                        {
                            var control = ((ControlShape)shape).Control;

                            // Controls that support a linked cell take textContent as that link.
                            // Others store it as the shape formula.
                            if (control.IsLinkedCellSupported())
                                control.SetLinkCell(textContent);
                            else
                                shape.Formula = textContent;
                        }
                        break;
                    default:
                        shape.Formula = textContent;
                        break;
                }

                // Cropping resumes on the same picture, so the user stays in crop mode after the
                // formula edit.
                if (IsCroppingPicture)
                    drawing.StartCropping((Drawing.Picture)shape, false);

                shape.NotifyUI(isUIManagerAttached, true, true);
                break;

            // Connects or disconnects one end of a connector. A connection site index of 0 or more
            // attaches the chosen end to that site on the target shape; a negative index detaches
            // the chosen end if it is connected.
            case Actions.Connector:
                {
                    shape.NotifyUI(false, true, true);
                    var connShape = (ConnectionShape)shape;

                    var targetPointKind = connectionSiteIndex;
                    var targetDirection = connectAnchor;
                    var targetShapeName = connectionTargetName;

                    // The target shape is looked up with the same container name, so connections
                    // inside a chart resolve among the chart's shapes. If it is not found, nothing
                    // in this case changes.
                    var targetConnectionShape = drawing.FindShape(targetShapeName, _shapeContainerName);
                    if (targetConnectionShape != null)
                    {
                        if (targetPointKind >= 0)
                        {
                            if (targetDirection == ConnectorDirection.BeginConnector)
                                connShape.BeginConnect(targetConnectionShape, targetPointKind, false);
                            else if (targetDirection == ConnectorDirection.EndConnector)
                                connShape.EndConnect(targetConnectionShape, targetPointKind, false);
                        }
                        else
                        {
                            if (connShape.IsBeginConnected() && targetDirection == ConnectorDirection.BeginConnector)
                                connShape.BeginDisconnect();
                            else if (connShape.IsEndConnected() && targetDirection == ConnectorDirection.EndConnector)
                                connShape.EndDisconnect();
                        }

                        // After connecting, the connector re-routes itself. Both the connected
                        // shape and the connector are then notified.
                        connShape.AutoLayout(targetWorksheet._view.DisplayFormulas, true);
                        targetConnectionShape.NotifyUI(isUIManagerAttached, true, true);
                        shape.NotifyUI(isUIManagerAttached, true, true);
                    }
                    break;
                }
            case Actions.RerouteConnectors:
                // Each target recomputes the routes of its connectors.
                foreach (var drawingObj in drawingObjects)
                    drawingObj.RerouteConnections();
                break;

            // Resizing first shifts the root shape by parentLocationDelta when that delta is
            // non-zero. This moves the enclosing group together with the resized child.
            case Actions.Resize:
                {
                    var anchor = resizeAnchor;

                    if (parentLocationDelta.Width != 0 || parentLocationDelta.Height != 0)
                    {
                        var root = drawingObjects == null ? shape.Root : drawingObjects[0].Root;

                        drawing.MoveByInternal(root, parentLocationDelta.Width, parentLocationDelta.Height, true, false, 1);
                    }

                    // The connector test looks at the named shape only, not the target array.
                    bool isConnectShape = shape is ConnectionShape;
                    if (drawingObjects == null)
                        shape.NotifyUI(false, true, true);
                    else
                        for (int i = 0; i < drawingObjects.Length; i++)
                            drawingObjects[i].NotifyUI(false, true, true);

                    // A connector resized from TopLeft detaches its begin end, and any other
                    // anchor detaches its end end. For example, dragging ResizeAnchor.Right
                    // disconnects the end point. The connector is then resized alone (null for the
                    // other shapes).
                    if (isConnectShape)
                    {
                        var connect = (ConnectionShape)shape;

                        switch (anchor == ResizeAnchor.TopLeft ? ConnectorDirection.BeginConnector : ConnectorDirection.EndConnector)
                        {
                            case ConnectorDirection.BeginConnector:
                                if (connect.IsBeginConnected())
                                    connect.BeginDisconnect();
                                break;
                            case ConnectorDirection.EndConnector:
                                if (connect.IsEndConnected())
                                    connect.EndDisconnect();
                                break;
                        }

                        drawing.ResizeBy(shape, null, anchor, horizontalChange, startTop, inflate, false, autoLayout, true, targetWorksheet._view.DisplayFormulas, flipHorizontal, null);
                    }
                    else
                        drawing.ResizeBy(shape, drawingObjects, anchor, horizontalChange, startTop, inflate, false, autoLayout, true, targetWorksheet._view.DisplayFormulas, flipHorizontal, null);

                    if (drawingObjects == null)
                    {
                        // Groups and auto-sized shapes get AutoSize turned off after a manual
                        // resize.
                        if (shape is GroupShape || shape.AutoSize)
                            shape.AutoSize = false;
                    }
                    else
                    {
                        for (int i = 0; i < drawingObjects.Length; i++)
                        {
                            if (drawingObjects[i] is GroupShape || drawingObjects[i].AutoSize)
                                drawingObjects[i].AutoSize = false;
                        }
                    }

                    // Post-change notification goes to each target in the array, or only to the
                    // connector when a connector was resized.
                    if (!isConnectShape)
                    {
                        for (int i = 0; i < drawingObjects.Length; i++)
                            drawingObjects[i].NotifyUI(isUIManagerAttached, true, true);
                    }
                    else
                        shape.NotifyUI(isUIManagerAttached, true, true);
                }
                break;
            // Only notifies the targets here. The move itself happens in the moveShapes pass after
            // the switch, using horizontalChange and startTop as the offsets.
            case Actions.Move:
                doCopy = false;
                shouldUpdateAnchorPoints = true;

                for (int i = 0; i < drawingObjects.Length; i++)
                    drawingObjects[i].NotifyUI(false, true, true);

                moveShapes = true;
                break;
            // Copy-move first ends node editing and any crop in progress. The targets are then
            // duplicated and the copies are moved instead of the originals.
            case Actions.MoveCopy:
                for (int i = 0; i < drawingObjects.Length; i++)
                    drawingObjects[i].NotifyUI(false, true, true);

                if (drawing.ShapeEditingData != null
                    && drawing.ShapeEditingData.IsEditingShapeNodes)
                    drawing.StopEditingShape();

                if (drawing.ShapeEditingData != null
                    && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture)
                    drawing.StopCropping(false);

                // savedNames and shapeIds are passed in. A later run of the same command can then
                // give the copies the names and ids recorded on the first run.
                drawingObjects = drawing.Duplicate(drawingObjects, false, savedNames, shapeIds);
               
                savedNames = GetDrawingObjectNames(drawingObjects);
                
                // Ids are captured only for worksheet-level copies, and only when none were stored
                // yet, so the first run's ids are kept.
                if (string.IsNullOrEmpty(_shapeContainerName) && shapeIds == null)
                {
                    shapeIds = new uint[drawingObjects.Length];
                    for (int i = 0; i < drawingObjects.Length; i++)
                        shapeIds[i] = drawingObjects[i]._cNvPr._id;
                }

                doCopy = true;

                // The selection switches from the originals to the copies, and processShapes
                // records that the selection changed.
                drawing.Deselect(null, false, false, true);
                drawing.Select(drawingObjects, true, true);

                processShapes = true;
                shouldUpdateAnchorPoints = true;
                // If the copies sit inside a chart shape, that composite moves each copy by the
                // offsets. The break skips the common move pass.
                Shape overlapShapeObj = drawingObjects[0].FindChartShape(false);
                if (overlapShapeObj != null)
                {
                    ICompositeShape compositeShapeObj = overlapShapeObj as ICompositeShape;
                    for (int i = 0; i < drawingObjects.Length; i++)
                    {
                        compositeShapeObj.Move(drawingObjects[i], horizontalChange, startTop, displayFormula);
                    }
                    break;
                }

                moveShapes = true;
                break;
            case Actions.AdjustHandles:
                shape.NotifyUI(false, true, true);
                // HandleIndex picks which adjust handle changes. Both of its values are set from
                // the command before the post-change notification.
                var adjustHandle = shape.AdjustHandles[HandleIndex];
                adjustHandle.SetFirstValue(adjustHandleFirstValue);
                adjustHandle.SetSecondValue(adjustHandleSecondValue);
                shape.NotifyUI(isUIManagerAttached, true, true);

                // Attached connectors are re-laid out only when the shape has at least one
                // connector.
                if (shape._connectors._size > 0)
                    shape.AutoLayoutConnectors(false, false, targetWorksheet.View.DisplayFormulas);
                break;

            #region Editing nodes
            case Actions.AddNode:
                {
                    // The node cases read the builder from the editing data, which the re-entry
                    // block near the top ensures exists. isConnector marks connectors for
                    // disconnection in the nodesEdited pass.
                    builder = drawing.ShapeEditingData.Builder;
                    isConnector = shape is ConnectionShape;
                    FreeFormNode? beforeNode = null;
                    FreeFormNode? afterNode = null;
                    // A neighbour index of -1 means that side has no neighbour. Otherwise the
                    // neighbour node is taken from path EditingNodeIndex.
                    if (beforeNodeIndex != -1)
                        beforeNode = builder.GetNode(EditingNodeIndex, beforeNodeIndex);
                    if (afterNodeIndex != -1)
                        afterNode = builder.GetNode(EditingNodeIndex, afterNodeIndex);

                    // AddNode receives shape by ref, so it may replace the shape instance.
                    // GetIndexes then splits the flat newNodeIndex into a path and node pair,
                    // which becomes the selected node after ModifyShape rebuilds the shape.
                    builder.AddNode(ref shape, newNodeIndex, beforeNode, afterNode, false, false);
                    int pathIndex, nodeIndex;
                    builder.GetIndexes(newNodeIndex, out pathIndex, out nodeIndex);
                    builder.ModifyShape(ref shape, false, targetWorksheet.View.DisplayFormulas, false);
                    drawing.ShapeEditingData.SelectedPathIndex = pathIndex;
                    drawing.ShapeEditingData.SelectedNodeIndex = nodeIndex;
                    nodesEdited = true;
                    break;
                }
            case Actions.DeleteEditingNode:
                {
                    builder = drawing.ShapeEditingData.Builder;
                    isConnector = shape is ConnectionShape;
                    // The selection is cleared before removal. When RemoveNode returns false, the
                    // stored indexes are written back.
                    drawing.ShapeEditingData.SelectedPathIndex = -1;
                    drawing.ShapeEditingData.SelectedNodeIndex = -1;
                    if (!builder.RemoveNode(ref shape, EditingNodeIndex, EditingPathIndex, true, displayFormula))
                    {
                        drawing.ShapeEditingData.SelectedPathIndex = EditingNodeIndex;
                        drawing.ShapeEditingData.SelectedNodeIndex = EditingPathIndex;
                    }
                    nodesEdited = true;
                    break;
                }
            case Actions.AdjustEditingNode:
                {
                    builder = drawing.ShapeEditingData.Builder;
                    isConnector = shape is ConnectionShape;
                    // If any of the node or control-point flags are set, AdjustNode moves them by
                    // (horizontalChange, startTop). For example, only Adjust1stControl still takes
                    // this path. With none of the three flags, the segment between the two
                    // neighbour nodes is edited.
                    if ((adjustPointType & AdjustEditingShapeTypes.AdjustNode) != 0
                        || (adjustPointType & AdjustEditingShapeTypes.Adjust1stControl) != 0
                        || (adjustPointType & AdjustEditingShapeTypes.Adjust2ndControl) != 0)
                    {
                        builder.AdjustNode(ref shape, EditingNodeIndex, EditingPathIndex, new Size(horizontalChange, startTop), adjustPointType, true, displayFormula);
                        drawing.ShapeEditingData.SelectedPathIndex = EditingNodeIndex;
                        drawing.ShapeEditingData.SelectedNodeIndex = EditingPathIndex;
                    }
                    else
                        AdjustEditingSegment(ref shape);
                    nodesEdited = true;
                    break;
                }
            #endregion
            case Actions.Align:
                new Drawing.Internals.ShapeRangeImpl(drawing, 0, drawingObjects).Align(alignCommand);
                break;

            case Actions.CropPicture:
                // The crop in progress is ended with true, then the picture gets its new frame
                // rectangle and source image rectangle.
                drawing.StopCropping(true);
                drawing.AdjustPicture((Picture)shape, newRect, newSourceImageRect);
                break;

            case Actions.FormatShape:
                // Formatting reads its type from the first target, or from the named shape when
                // there is no array.
                IShape targetShapeObject = drawingObjects == null ? shape : drawingObjects[0];

                if (targetShapeObject.Type == ShapeType.Comment)
                {
                    var editor = (CellNote)targetShapeObject;
                    var commentText = editor.Comment.RichText;

                    if (commentText == null)
                        break;

                    // A comment with a non-empty font format gets only that font applied to its
                    // rich text, and the case ends. A style format whose font part is empty is not
                    // caught here and falls through to the general formatting below.
                    if (!styleFormat.IsEmpty())
                    {
                        if (!styleFormat.Font.IsEmpty())
                        {
                            editor.NotifyUI(false, true, true);

                            commentText.Format(styleFormat.Font);
                            break;
                        }
                    }
                    else
                    {
                        // Without a style format, increaseFlag steps the comment's font size. A
                        // null flag ends the case with no change.
                        if (increaseFlag != null)
                        {
                            editor.NotifyUI(false, true, true);
                            Font textFontInfo;
                            Drawing.Shape.GetFont(editor, out textFontInfo);

                            // A font size that is set but 0 is replaced with the workbook's Normal
                            // style size, so the step has a real size to start from.
                            if (textFontInfo.IsSet(FontAttributes.Size) && textFontInfo.Size == 0)
                                textFontInfo.Size = drawing.Worksheet._workbook._styles.GetNormalStyleRef()._font.Size;

                            var newFontSize = UIHelper.IncreaseCommentFontSize(increaseFlag.Value, ref textFontInfo);
                            // A NaN result from IncreaseCommentFontSize means no new size, and the
                            // comment is left alone.
                            if (double.IsNaN(newFontSize))
                                break;

                            // Only Size is set on an empty font, so Format changes the comment
                            // text's size and nothing else.
                            var tempFont = Font.EmptyInternal;
                            tempFont.Size = newFontSize;
                            // 不能用 Font.CreateInternal 创建 font ，
                            // 因为这样创建会造成Font 和 richtext body 中的默认的 defRPr 共享同一个大小，
                            // 最终造成当 editor.NotifyUI 的时候，更改 richtext 的 font ，连同 textbody 的默认
                            // defRPr 一起改变了
                            commentText.Format(tempFont);
                        }
                        break;
                    }
                }

                Drawing.Shape[] shapes2 = drawingObjects;

                // For supported shape types, GetShapesForStyleFormat picks the shapes to format,
                // with PreserveUserData passed in. Each one gets the text style and fill, or a
                // font-size step when neither is given.
                if (IsSupportedShapeType(targetShapeObject.Type))
                {
                    shapes2 = GetShapesForStyleFormat(drawingObjects, PreserveUserData);
                    for (int i = 0, len = shapes2.Length; i < len; i++)
                    {
                        var formatTarget = shapes2[i];
                        if (!styleFormat.IsEmpty() || fillBrush != null)
                        {
                            if (!styleFormat.IsEmpty())
                                ApplyTextStyle(formatTarget, ref styleFormat);

                            if (fillBrush != null)
                            {
                                var fill = formatTarget.Fill;
                                // The brush's Visible flag is copied to the fill first. The brush
                                // is checked as a solid, then a gradient, then an image brush, and
                                // only on a visible brush. An image uses its link when it has one
                                // and its raw data otherwise; any other brush type leaves the
                                // fill's content as it was.
                                var visible = fillBrush.Visible;
                                fill.Visible = visible;

                                if (visible)
                                {
                                    var br = fillBrush;
                                    var solid = br as SolidColorBrush;

                                    if (solid != null)
                                        fill.ForeColor.Color = solid.Color;
                                    else
                                    {
                                        var gradient = br as GradientBrush;
                                        if (gradient != null)
                                            fill.Gradient(gradient.GradientStyle, gradient.Variant, gradient.GradientStops);
                                        else
                                        {
                                            var image = br as ImageBrush;
                                            if (image != null)
                                            {
                                                if (image.Link != null)
                                                    fill.UserPicture(image.Link, false);
                                                else
                                                    fill.UserPicture(image.Data);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (increaseFlag != null)
                        {
                            formatTarget.IncreaseFontSize(increaseFlag.Value);
                        }
                    }
                }
                // If no shapes remain to format, the shape format and effects below are skipped.
                if (shapes2.Length == 0)
                {
                    break;
                }
                ApplyShapeFormat(shapes2);
                // Effects go to the filtered shapes when PreserveUserData is set, and otherwise to
                // the original targets.
                ApplyShapeEffects(PreserveUserData ? shapes2 : drawingObjects);
                break;
            #region Default action.

            default:
                // True when the workbook does not use the modern control feature. In that mode
                // each object is notified before it changes, and the flag is also passed to the
                // group clean-up after deletions.
                bool is_v2Control = !targetWorksheet._workbook.CompatibleFeatures.IsModernControl;
                // Collects the groups that lost a child during Delete, so they can be ungrouped or
                // re-anchored once the loop ends.
                var deletedShapesDatas = new DynamicArray<GroupShape>(0);

                if (IsCroppingPicture)
                    drawing.StopCropping(false);

                for (int i = 0; i < drawingObjects.Length; ++i)
                {
                    var drawingObject = drawingObjects[i];
                    // Each target is looked up again by name. If the drawing now holds a different
                    // instance, both the local variable and the array slot switch to it, so every
                    // later pass uses the live shape.
                    var updatedObject = drawing.FindShape(drawingObject.Name, _shapeContainerName);

                    if (updatedObject != null && !object.ReferenceEquals(drawingObject, updatedObject))
                    {
                        drawingObject = updatedObject;
                        drawingObjects[i] = updatedObject;
                    }

                    if (is_v2Control)
                        drawingObject.NotifyUI(false, true, true);

                    // These values are reset for every object, so each action below works with the
                    // current view setting and a plain, non-copy move.
                    displayFormula = targetWorksheet.View.DisplayFormulas;
                    doCopy = false;
                    shouldUpdateAnchorPoints = true;
                    // Set by moves and resizes. After the inner switch it rebuilds node-editing
                    // data for an object that is being edited.
                    bool refreshEditing = false;

                    switch (actionType)
                    {
                        // A break on a blocked axis still leaves the refresh and Root notification
                        // below to run, while a continue would skip them.
                        case Actions.MoveUp:
                            // Moving up is skipped when CanMove lacks the Vertical flag. For
                            // example, a shape that may only move horizontally ignores MoveUp.
                            if (drawingObject != null && ((drawingObject.CanMove & Moving.Vertical) == 0))
                                break;
                            drawing.MoveBy(drawingObject, 0, -1, displayFormula, shouldUpdateAnchorPoints);
                            refreshEditing = true;
                            break;
                        case Actions.MoveDown:
                            if (drawingObject != null && ((drawingObject.CanMove & Moving.Vertical) == 0))
                                break;
                            drawing.MoveBy(drawingObject, 0, 1, displayFormula, shouldUpdateAnchorPoints);
                            refreshEditing = true;
                            break;
                        case Actions.MoveLeft:
                            if (drawingObject != null && ((drawingObject.CanMove & Moving.Horizontal) == 0))
                                break;
                            // Horizontal nudges use the array overload of MoveBy, which also takes
                            // doCopy and flipHorizontal.
                            drawing.MoveBy(new[] { drawingObject }, -1, 0, doCopy, shouldUpdateAnchorPoints, displayFormula, flipHorizontal, true);
                            refreshEditing = true;
                            break;
                        case Actions.MoveRight:
                            if (drawingObject != null && ((drawingObject.CanMove & Moving.Horizontal) == 0))
                                break;
                            drawing.MoveBy(new[] { drawingObject }, 1, 0, doCopy, shouldUpdateAnchorPoints, displayFormula, flipHorizontal, true);
                            refreshEditing = true;
                            break;
                        // Grows the width by 1% of the current width, but never less than 1. For
                        // example, a width of 50 gives max(1, 0.5) = 1, and a width of 400 gives
                        // 4.
                        case Actions.InflateHorizontal:
                            {
                                const double minVal = 1;
                                var inflateWidth = Math.Max(minVal, drawingObject.Size.Width * 0.01);
                                if (drawingObject != null && ((drawingObject.CanSize & Sizing.Width) == 0))
                                    break;
                                // Anchoring at Right keeps the left edge fixed. No other shapes
                                // are resized with it (empty array), and AutoSize is then turned
                                // off.
                                drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Right, inflateWidth, 0, true, false, false, true, displayFormula, flipHorizontal, null);
                                drawingObject.AutoSize = false;
                                refreshEditing = true;
                                break;
                            }

                        // Same rule for height: 1% of the height with a minimum of 1, grown from
                        // the Bottom anchor so the top edge stays put.
                        case Actions.InflateVertical:
                            {
                                if (drawingObject != null && ((drawingObject.CanSize & Sizing.Height) == 0))
                                    break;

                                const double minVal = 1;
                                var inflateHeight = Math.Max(minVal, drawingObject.Size.Height * 0.01);

                                drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Bottom, 0, inflateHeight, true, false, false, true, displayFormula, flipHorizontal, null);
                                drawingObject.AutoSize = false;
                                refreshEditing = true;
                                break;
                            }

                        // Shrinking passes the negative of the same 1%-or-at-least-1 amount. For
                        // example, a width of 250 shrinks by 2.5.
                        case Actions.ShrinkHorizontal:
                            {
                                if (drawingObject != null && ((drawingObject.CanSize & Sizing.Width) == 0))
                                    break;

                                const double minVal = 1;
                                var shirkWidth = Math.Max(minVal, drawingObject.Size.Width * 0.01);

                                drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Right, -shirkWidth, 0, true, false, false, true, displayFormula, flipHorizontal, null);
                                drawingObject.AutoSize = false;
                                refreshEditing = true;
                                break;
                            }

                        case Actions.ShrinkVertical:
                            {
                                if (drawingObject != null && ((drawingObject.CanSize & Sizing.Height) == 0))
                                    break;

                                const double minval = 1;
                                var shirkHeight = Math.Max(minval, drawingObject.Size.Height * 0.01);
                                drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Bottom, 0, -shirkHeight, true, false, false, true, displayFormula, flipHorizontal, null);
                                drawingObject.AutoSize = false;
                                refreshEditing = true;
                                break;
                            }

                        // The precise variants change the size by exactly 1 instead of a
                        // percentage.
                        case Actions.InflateHorizontalPrecise:
                            if (drawingObject != null && ((drawingObject.CanSize & Sizing.Width) == 0))
                                break;

                            drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Right, 1, 0, true, false, false, true, displayFormula, flipHorizontal, null);
                            drawingObject.AutoSize = false;
                            refreshEditing = true;
                            break;
                        case Actions.InflateVerticalPrecise:
                            if (drawingObject != null && ((drawingObject.CanSize & Sizing.Height) == 0))
                                break;

                            drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Bottom, 0, 1, true, false, false, true, displayFormula, flipHorizontal, null);
                            drawingObject.AutoSize = false;
                            refreshEditing = true;
                            break;
                        case Actions.ShrinkHorizontalPrecise:
                            if (drawingObject != null && ((drawingObject.CanSize & Sizing.Width) == 0))
                                break;

                            drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Right, -1, 0, true, false, false, true, displayFormula, flipHorizontal, null);
                            drawingObject.AutoSize = false;
                            refreshEditing = true;
                            break;
                        case Actions.ShrinkVerticalPrecise:
                            refreshEditing = true;
                            if (drawingObject != null && ((drawingObject.CanSize & Sizing.Height) == 0))
                                break;

                            drawing.ResizeBy(drawingObject, EmptyArray<DrawingObject>.Instance, ResizeAnchor.Bottom, 0, -1, true, false, false, true, displayFormula, flipHorizontal, null);
                            drawingObject.AutoSize = false;
                            break;
                        // Rotation adds 15 to the current angle; for example, 30 becomes 45. A
                        // group needs ShowRotation and any other shape needs CanRotate. Otherwise
                        // continue skips this object's refresh and notification altogether.
                        case Actions.RotateClockwise:
                            {
                                const double val = 15d;

                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        // Counter-clockwise steps add -15. The same rotation permission checks
                        // apply.
                        case Actions.RotateCounterclockwise:
                            {
                                const double val = -15d;
                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        // The precise steps turn by 1 or -1 degree with the same permission
                        // checks.
                        case Actions.RotateClockwisePrecise:
                            {
                                const double val = 1d;
                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        case Actions.RotateCounterclockwisePrecise:
                            {
                                const double val = -1d;

                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        // A quarter turn adds 90 to the current rotation.
                        case Actions.RotateClockwise90Degrees:
                            {
                                const double val = 90d;

                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        case Actions.RotateCounterclockwise90Degrees:
                        case Actions.Rotate_180:
                            {
                                // One case handles both: Rotate_180 adds 180 and the
                                // counter-clockwise quarter turn adds -90.
                                double val = actionType == Actions.Rotate_180 ? 180d : -90d;

                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;

                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }

                        case Actions.HorizontalFlip:
                            // Flip(true) flips horizontally and Flip(false) flips vertically.
                            drawingObject.Flip(true);
                            break;
                        case Actions.VerticalFlip:
                            drawingObject.Flip(false);
                            break;
                        case Actions.Delete:

                            // The parent group is recorded before deletion, since the child can no
                            // longer be used to reach it afterwards.
                            var group2 = drawingObject._parent as GroupShape;
                            if (group2 != null)
                                RecordGroupState(group2, ref deletedShapesDatas, _shapeStateDatas);

                            // Comments are removed through their cell comment object. Other shapes
                            // go through DeleteByUser.
                            if (drawingObject.Type == ShapeType.Comment)
                                ((CellNote)drawingObject)._comment.Delete();
                            else
                                drawingObject.DeleteByUser(false, false, false, true, false);

                            // The parent shift is applied once, to the root of the first target or
                            // of the named shape. It is then reset to default, so later iterations
                            // of the loop do not move the root again.
                            if (!parentLocationDelta.IsEmpty)
                            {
                                if (drawingObjects != null)
                                {
                                    if (drawingObjects[0].Parent != null)
                                        drawing.MoveByInternal(drawingObjects[0].Root, parentLocationDelta.Width, parentLocationDelta.Height, true, false, 1);
                                }
                                else if (shape.Parent != null)
                                    drawing.MoveByInternal(shape.Root, parentLocationDelta.Width, parentLocationDelta.Height, true, false, 1);

                                parentLocationDelta = default(Size);
                            }
                            // continue skips the refresh and notification below, which would
                            // otherwise touch the deleted object.
                            continue;
                        case Actions.Rotate:
                            {
                                // A free rotation adds offsetX, used here as degrees, to the
                                // current angle, with the same permission checks as the fixed
                                // steps.
                                var val = offsetX;
                                if (drawingObject != null)
                                {
                                    var group = drawingObject as GroupShape;
                                    if (group != null)
                                    {
                                        if (!group.ShowRotation)
                                            continue;
                                    }
                                    else if (!drawingObject.CanRotate)
                                        continue;

                                    drawing.RotateTo(drawingObject, val + drawingObject.Rotation, targetWorksheet._view.DisplayFormulas, flipHorizontal);
                                }
                                break;
                            }
                        case Actions.SetPlacement:
                            drawingObject.Placement = placement;
                            break;
                        // isPicture picks which bound drives the size. With a locked aspect ratio,
                        // the other side scales by the same factor; for example, width 100 and
                        // height 50 set to width 200 gives factor 2 and height 100. Without the
                        // lock only that one side changes.
                        case Actions.SetSize:
                            if (drawingObject.LockAspectRatio)
                            {
                                if (isPicture)
                                {
                                    var val = boundsWidth / drawingObject.Width;
                                    drawingObject.Width = boundsWidth;
                                    drawingObject.Height *= val;
                                }
                                else
                                {
                                    var val = boundsHeight / drawingObject.Height;
                                    drawingObject.Height = boundsHeight;
                                    drawingObject.Width *= val;
                                }
                            }
                            else
                            {
                                if (isPicture)
                                    drawingObject.Width = boundsWidth;
                                else
                                    drawingObject.Height = boundsHeight;
                            }
                            break;
                        case Actions.ChangeType:
                            {
                                // Node editing and text editing are ended before the auto-shape
                                // type changes. Text editing is started again on the resulting
                                // shape afterwards.
                                if (drawingObject.IsEditing)
                                    drawingObject.WorksheetDrawing.StopEditingShape();

                                bool editText = drawingObject.IsEditingText;
                                if (editText)
                                    ((IShape)drawingObject).IsEditingText = false;

                                drawingObject.AutoShapeType = autoShapeType;

                                // After the type change the shape is looked up again by name and
                                // stored back into the array. The arrowheads are then applied to
                                // that instance.
                                drawingObjects[i] = drawingObject = GetShape(drawing, drawingObject.Name, overlapShape);
                                IShape newShape = drawingObject;
                                ILineFormat line = newShape.Line;
                                if (beginArrowheadStyle != null)
                                    line.BeginArrowheadStyle = beginArrowheadStyle.Value;
                                if (endArrowheadStyle != null)
                                    line.EndArrowheadStyle = endArrowheadStyle.Value;

                                if (editText)
                                    drawing.OnStartEditingText(drawingObject);
                            }

                            break;
                        // Resize has no per-object work here but still reaches the refresh and
                        // notification below. Any action not listed is skipped with continue.
                        case Actions.Resize:
                            break;
                        default:
                            continue;
                    }

                    // An object in node editing needs its editing data refreshed after a move or
                    // resize. Custom shapes scale their nodes by the view scale, which is only
                    // done when a UI manager is attached; other shapes clear the cache and rebuild
                    // the custom path.
                    if (refreshEditing && drawingObject.IsEditing)
                    {
                        if (drawingObject.AutoShapeType == AutoShapeType.Custom)
                        {
                            if (isUIManagerAttached)
                            {
                                var uiManager = workbookSet.UIManager;
                                var scaleDim = uiManager.GetScaleDimension(targetWorksheet);

                                drawing.ShapeEditingData.Builder.ScaleNodes(drawingObject, scaleDim.Width, scaleDim.Height);
                            }
                        }
                        else
                        {
                            drawing.ShapeEditingData.ClearCache(true);
                            drawing.BuildCustomPath(drawingObject, true);
                        }
                    }

                    // Notifying the root also covers the group that contains a changed child.
                    drawingObject.Root.NotifyUI(isUIManagerAttached, true, true);
                }

                // After deletions, the recorded groups are sorted and processed from last to
                // first. Each group still attached to a drawing may then be ungrouped.
                var count = deletedShapesDatas._size;
                if (count != 0)
                {
                    deletedShapesDatas.Sort();
                    for (int i = count - 1; i >= 0; --i)
                    {
                        var group = deletedShapesDatas._innerArray[i];
                        if (group.WorksheetDrawing != null)
                            group.UngroupIfNeedRecursively(_shapeStateDatas, is_v2Control);
                    }

                    // A second pass recomputes the anchor points of groups that are still attached
                    // and have a dirty transform. Each is reached through the drawing's
                    // selected-shape lookup for that group.
                    for (int i = 0; i < count; ++i)
                    {
                        var group = deletedShapesDatas._innerArray[i];
                        if (group.WorksheetDrawing != null && group.IsDirtyTransform)
                        {
                            var selectedShape = drawing.FindTargetSelectedShape(group);
                            ((GroupShape)selectedShape).RecalculateAnchorPoint(true, displayFormula, true);
                        }
                    }
                }

                // Cropping resumes on the first target unless it was deleted or had its type
                // changed.
                if (IsCroppingPicture && actionType != Actions.Delete && actionType != Actions.ChangeType)
                    drawing.StartCropping((Drawing.Picture)drawingObjects[0], flipHorizontal);
                break;
            #endregion

            case Actions.Camera:
                // The camera shape copies sourceRange and is anchored at the active cell, with
                // originY and originX as offsets. When creation returns null, the targets and
                // recorded name stay as they were.
                var cameraTool = targetWorksheet._drawing.CreateCameraShape(sourceRange, new AnchorPoint(activeRow, originY, activeColumn, originX), true, true);
                if (cameraTool != null)
                {
                    drawingObjects = new Shape[] { cameraTool };
                    _drawingObjectName = cameraTool.Name;
                }
                break;
        }

        // The common move pass for Move and worksheet-level MoveCopy. Cropping is paused around
        // the move, and the moved shapes are selected first if they are not all selected already.
        if (moveShapes)
        {
            if (IsCroppingPicture)
                drawing.StopCropping(false);

            if (!AllShapesSelected(drawing, drawingObjects))
            {
                drawing.Select(drawingObjects, false, true);
                processShapes = true;
            }

            drawing.MoveBy(drawingObjects, horizontalChange, startTop, doCopy, shouldUpdateAnchorPoints, displayFormula, flipHorizontal, true);
            // Copying option buttons or group boxes changes their grouping, so the drawing is told
            // once the copies are in place.
            if (actionType == Actions.MoveCopy && AnyOptionGroup(drawingObjects))
                drawing.OnGroupBoxOrOptionButtonChanged();

            for (int i = 0; i < drawingObjects.Length; i++)
            {
                var movedShape = drawingObjects[i];
                bool wasProcessing = false;
                // Camera pictures get Processing set to true while they are notified and
                // connectors are laid out. The earlier value is restored afterwards.
                var camera = movedShape as Picture;
                if (camera != null)
                {
                    if (camera._cameraTool == null)
                        camera = null;
                    else
                    {
                        wasProcessing = camera.Processing;
                        camera.Processing = true;
                    }
                }

                movedShape.NotifyUI(isUIManagerAttached, true, true);

                var movedGroup = movedShape as GroupShape;
                if (movedGroup != null)
                {
                    // Inside a moved group, a connector attached at both ends is laid out again
                    // only when its two ends belong to different roots. A connector whose ends
                    // share one root moves as a whole with that root.
                    foreach (var child in WorksheetDrawing.GetChildrenShapes(movedGroup, false))
                    {
                        var connector = child as ConnectionShape;
                        if (connector != null
                            && connector.IsBeginConnected()
                            && connector.IsEndConnected()
                            && !object.ReferenceEquals(connector._beginConnectionPoint._shape.Root, connector._endConnectionPoint._shape.Root))
                            connector.AutoLayout(false, true);
                    }
                }

                if (camera != null)
                    camera.Processing = wasProcessing;

                movedShape.NotifyUI(isUIManagerAttached, true, true);
            }

            if (IsCroppingPicture)
                drawing.StartCropping((Drawing.Picture)drawingObjects[0], false);
        }

        // Clean-up after a node edit. The root moves by the parent shift, connectors are detached
        // at both ends, and the builder gets the shape's new rectangle.
        if (nodesEdited)
        {
            if (parentLocationDelta.Width != 0 || parentLocationDelta.Height != 0)
            {
                drawing.MoveByInternal(shape.Root, parentLocationDelta.Width, parentLocationDelta.Height, true, false, 1);
                shape.NotifyUI(true, true, true);
            }

            if (isConnector)
            {
                var connectorShape = shape as ConnectionShape;
                if (connectorShape != null)
                {
                    if (connectorShape.IsBeginConnected())
                        connectorShape.BeginDisconnect();
                    if (connectorShape.IsEndConnected())
                        connectorShape.EndDisconnect();
                }

                // The node operations took shape by ref, so the connector is fetched again by its
                // recorded name. A null name leaves shape null.
                shape = _drawingObjectName != null ? drawing.FindShape(_drawingObjectName, _shapeContainerName) : null;
            }

            if (parentLocationDelta.Width != 0 || parentLocationDelta.Height != 0)
            {
                // The scale is 1 without a UI manager and the view's vertical scale otherwise. It
                // is used to turn the anchor points into the rectangle given to the builder.
                double scale = 1;
                if (isUIManagerAttached)
                    scale = workbookSet._uiManager.GetScaleDimension(targetWorksheet).Height;

                var rect = drawing.GetRectangleFromAnchorPoints(null, shape, targetWorksheet.View.DisplayFormulas, true, scale);
                builder.UpdateShapeRect(rect);
            }

            if (shape != null && shape.AutoSize)
                shape.AutoSize = false;

            // The editing cache is cleared after every node edit, so stale node data is not
            // reused.
            drawing.ShapeEditingData.ClearCache(false);
        }

        // Restore drawing object state from snapshot data.
        if (_shapeData != null)
        {
            // Applies a stored snapshot to the named shape. The anchor points are saved and
            // restored around CopyTo, so copying the snapshot never repositions the shape.
            var restoredShape = shape;
            var oldStart = restoredShape.StartAnchorPoint;
            var oldEnd = restoredShape.EndAnchorPoint;
            var oldPlacement = restoredShape.Placement;

            _shapeData.CopyTo(restoredShape, false);
            restoredShape._startAnchorPoint = oldStart;
            restoredShape._endAnchorPoint = oldEnd;

            // If CopyTo changed the placement, the old value is put back first.
            // UpdateDrawingObjectPlacement then applies the snapshot's placement from the shape's
            // real current state.
            if (oldPlacement != restoredShape.Placement)
            {
                restoredShape._placement = oldPlacement;
                restoredShape.WorksheetDrawing.UpdateDrawingObjectPlacement(restoredShape, _shapeData._placement);
            }

            drawing.InvalidateLayout(restoredShape, true, false, true);

            // A note gets a clone of the command's richText rather than the instance itself. Other
            // shapes reapply a non-empty font stored as the snapshot's data.
            if (restoredShape is CellNote)
                ((CellNote)restoredShape)._comment._richText = richText.Clone();
            else
            {
                var data = _shapeData.Data;
                if (data is Font)
                {
                    var font = (Font)data;

                    if (!font.IsEmpty())
                        restoredShape.CompositeFont(_workbook, font);
                }
            }

            // The end anchor offsets in the snapshot are used as a width and height. A positive
            // value is applied directly; for example, offsets (120, 0) set only the width to 120.
            var width = _shapeData._endAnchorPoint.ColumnOffset;
            var height = _shapeData._endAnchorPoint.RowOffset;
            if (width > 0 || height > 0)
            {
                if (width > 0)
                    restoredShape.Width = width;

                if (height > 0)
                    restoredShape.Height = height;
            }
            else if (_autoSize != null)
            {
                var auto = _autoSize.Value;
                restoredShape._txBody.BodyProperties.AutoFit = auto ? ChartDefaults.Rect : ChartDefaults.None;
                if (auto)
                    restoredShape.PerformAutoSize();
            }
            else if (restoredShape.AutoSize)
                restoredShape.PerformAutoSize();

            restoredShape.NotifyUI(true, true, true);
        }

        #region

        // Decides whether the targets should be reselected after the action. Geometric and
        // formatting actions reselect only on redo and outside node or crop editing.
        bool shouldApplyCache = false;
        switch (actionType)
        {
            case Actions.Resize:
            case Actions.Move:
            case Actions.MoveUp:
            case Actions.MoveDown:
            case Actions.MoveLeft:
            case Actions.MoveRight:
            case Actions.InflateHorizontal:
            case Actions.InflateVertical:
            case Actions.ShrinkHorizontal:
            case Actions.ShrinkVertical:
            case Actions.InflateHorizontalPrecise:
            case Actions.InflateVerticalPrecise:
            case Actions.ShrinkHorizontalPrecise:
            case Actions.ShrinkVerticalPrecise:
            case Actions.RotateClockwise:
            case Actions.RotateCounterclockwise:
            case Actions.RotateClockwisePrecise:
            case Actions.RotateCounterclockwisePrecise:
            case Actions.RotateClockwise90Degrees:
            case Actions.RotateCounterclockwise90Degrees:
            case Actions.Rotate_180:
            case Actions.Rotate:
            case Actions.FormatShape:
            case Actions.Distribute:
                shouldApplyCache = redo && !IsEditingShapeNodes && !IsCroppingPicture;
                break;
            case Actions.AdjustEditingNode:
            case Actions.DeleteEditingNode:
            case Actions.AddNode:
            case Actions.CropPicture:
                shouldApplyCache = false;
                // Node and crop actions reselect only on redo in cropping mode, and then also
                // restart cropping on the named picture.
                if (redo && IsCroppingPicture)
                {
                    shouldApplyCache = true;
                    drawing.StartCropping((Drawing.Picture)shape, flipHorizontal);
                }
                break;

            case Actions.EditText:

                var editTarget = drawingObjects == null ? shape : drawingObjects[0];
                // Text edits reselect unless the target is a cell note.
                shouldApplyCache = editTarget.Type != ShapeType.Comment;
                break;

            case Actions.AddPicture:
            case Actions.InsertWordArt:
                shouldApplyCache = true;
                break;
            // Delete never reselects, since its targets are gone.
            case Actions.Delete:
                break;
            default:
                // Any other action reselects unless node editing is under way.
                shouldApplyCache = !IsEditingShapeNodes;
                break;
        }

        #endregion
        if (shouldApplyCache)
        {
            if (drawingObjects != null)
            {
                // An array target is reselected only when not all of its shapes are selected
                // already, so an unchanged selection is not reset.
                if (!AllShapesSelected(drawing, drawingObjects))
                {
                    drawing.Deselect(null, false, false, true);
                    drawing.Select(drawingObjects, true, true);
                }
            }
            else if (shape != null)
            {
                var targetShape = shape;
                // A single shape is reselected unless the processing selection is exactly that one
                // shape. Null, several shapes or a different shape all trigger a fresh selection.
                var targetSelection = drawing.GetProcessingDrawingObjects();
                if (targetSelection == null
                    || targetSelection.Length != 1
                    || !object.ReferenceEquals(targetSelection[0], shape))
                {
                    drawing.Deselect(null, false, false, true);
                    drawing.Select(targetShape, true, true, false, true, true);
                    processShapes = true;
                }
            }
        }

        #region Fire events
        if (isUIManagerAttached)
        {
            // Before UI code of action start, fire all events for redo.
            var uiManager = workbookSet.UIManager;
            // Shape state events are raised only when the UI manager wants state changes and the
            // drawing can be painted.
            var isUpdateState = uiManager != null && uiManager.ShouldFireStateChanged() && drawing.IsPaintable;
            StateEventArgs stateChange = null;

            // When nothing remains selected, the worksheet view is invalidated with the selection
            // category.
            if (drawing.SelectedDrawingObjectCount == 0)
                workbookSet.UIManager.Invalidate(targetWorksheet, -1, -1, -2, -2, ActionCategory.Selection);

            bool nodeEditingNotified = false;
            // During node editing, a Delete or a present named shape gets a single Delete or
            // Change event. The per-action events below are then skipped.
            if (IsEditingShapeNodes)
            {
                if (actionType == Actions.Delete || shape != null)
                {
                    if (drawing.ShapeEditingData != null)
                    {
                        shape.NotifyUI(true, true, true);
                        if (actionType == Actions.Delete)
                            uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Delete));
                        else
                            uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(shape, ShapeChangeType.Change));
                        nodeEditingNotified = true;
                    }
                }
            }

            if (!nodeEditingNotified)
            {
                // fullUpdate asks for a state change covering everything instead of a
                // shape-specific one.
                bool fullUpdate = false;
                switch (actionType)
                {
                    case Actions.Add:
                    case Actions.AddPicture:
                    case Actions.InsertWordArt:
                    case Actions.Camera:
                        // Creation actions raise no shape event here. They only ask for a full
                        // update when targets exist.
                        if (drawingObjects == null)
                            break;
                        fullUpdate = true;
                        break;
                    case Actions.MoveCopy:
                        if (drawingObjects == null)
                            break;

                        // Copies are reported as created shapes, followed by a full update.
                        uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Create));
                        fullUpdate = true;
                        break;
                    case Actions.Delete:
                        uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Delete));
                        fullUpdate = true;
                        break;

                    case Actions.Move:
                    case Actions.MoveUp:
                    case Actions.MoveDown:
                    case Actions.MoveLeft:
                    case Actions.MoveRight:
                        uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Move));
                        break;

                    case Actions.Resize:
                    case Actions.InflateHorizontal:
                    case Actions.InflateVertical:
                    case Actions.ShrinkHorizontal:
                    case Actions.ShrinkVertical:
                    case Actions.InflateHorizontalPrecise:
                    case Actions.InflateVerticalPrecise:
                    case Actions.ShrinkHorizontalPrecise:
                    case Actions.ShrinkVerticalPrecise:
                        uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Resize));
                        // Size changes report a resize and, when state updates are on, a shape
                        // state change with Layout set.
                        if (isUpdateState)
                            stateChange = new ShapeStateEventArgs { Layout = true };
                        break;

                    case Actions.FormatShape:
                        if (!isUpdateState)
                            break;
                        // Formatting gets a full shape-state update with Layout cleared, since
                        // formatting leaves the geometry alone.
                        stateChange = StateEventArgs.GetFullUpdateEventArgs(StateType.Shape);
                        var shapeState = (ShapeStateEventArgs)stateChange;
                        shapeState.Layout = false;
                        break;
                    case Actions.EditFormula:
                        uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.EditFormula));
                        break;

                    default:
                        // Other actions raise a Change event only when they came from the UI, but
                        // always ask for a full update.
                        if (IsUIAction)
                            uiManager.OnShapeChanged(drawing.Worksheet, new ShapeEventArgs(drawingObjects, drawingObjects.Length, ShapeChangeType.Change));
                        fullUpdate = true;
                        break;
                }

                if (fullUpdate && isUpdateState)
                    stateChange = StateEventArgs.GetFullUpdateEventArgs(StateType.Any);
            }

            if (isUpdateState)
            {
                if (stateChange != null)
                {
                    uiManager.OnStateChanged(stateChange);
                    var wsargs = stateChange as WorksheetStateEventArgs;
                    // A state change that refreshes everything or carries the selection already
                    // covers it. The early return then skips the separate selection event below.
                    if (stateChange.RefreshAll || (wsargs != null && wsargs.Selection))
                        return;
                }

                // Otherwise a selection changed by this command is reported on its own.
                if (processShapes)
                    workbookSet.UIManager.FireSelectionStateChanged();
            }
        }
        #endregion
    }

        /// <summary>
        /// A segment edit (the constructor with the two neighbour nodes): the segment from
        /// beforeNodeIndex to afterNodeIndex on path EditingNodeIndex becomes segmentType (a
        /// node's segment type is that of the segment ending at it). Its handles go to the
        /// one-third points, as AdjustNode leaves a line, so the segment keeps its course until a
        /// handle is dragged; then the shape is rebuilt from the nodes.
        /// </summary>
        private void AdjustEditingSegment(ref Shape shape)
        {
            // The builder comes from the shape's editing data, so node editing must be active for
            // this shape.
            var builder = shape.WorksheetDrawing.ShapeEditingData.Builder;
            // The nodes of path EditingNodeIndex are read. The discarded out value is not needed
            // here.
            FreeFormNode[] nodes = builder.GetNodes(EditingNodeIndex, out _);
            // Negative indexes are ignored, as AdjustNode does.
            if (nodes == null || beforeNodeIndex < 0 || afterNodeIndex < 0)
                return;
            // Ref locals write into the array's elements directly instead of into copies of the
            // node struct.
            ref var node = ref nodes[afterNodeIndex];
            ref var prevNode = ref nodes[beforeNodeIndex];
            // The segment type is stored on the node at the segment's far end.
            node.SegmentType = segmentType;
            // The control points sit one third and two thirds of the way along the straight line.
            // For example, nodes at (0, 0) and (30, 60) give dx 30 and dy 60, so the end node's
            // Control1 is (20, 40) and the start node's Control2 is (10, 20).
            double dx = node.X - prevNode.X;
            double dy = node.Y - prevNode.Y;
            node.Control1 = new Point(node.X - dx / 3, node.Y - dy / 3);
            prevNode.Control2 = new Point(prevNode.X + dx / 3, prevNode.Y + dy / 3);
            Worksheet worksheet = shape.WorksheetDrawing.Worksheet;
            // ModifyShape rebuilds the shape from the changed nodes through the ref parameter.
            // Without a worksheet, formulas are treated as not displayed.
            builder.ModifyShape(ref shape, false, worksheet != null && worksheet.View.DisplayFormulas, true);
        }
}
