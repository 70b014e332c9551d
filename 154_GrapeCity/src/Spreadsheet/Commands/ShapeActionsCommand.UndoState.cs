/*
 * Captures the state a shape command needs to undo itself, just before the command runs.
 * SaveUndoStateCore first records the drawing's id and name counters and any node-editing or
 * cropping session. It then snapshots each container above the affected shapes through
 * SaveContainerState. Next it stores the data only the current action changes, then a
 * Shape.StateData per shape and the connector states. RestoreContainerState and
 * ApplyAutoShapeTypes read these snapshots back, so they rely on the same parent walk and the same
 * depth-first order that produced them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Point = GrapeCity.Drawing.Point;

namespace GrapeCity.Spreadsheet.Commands
{
    public partial class ShapeActionsCommand : Command
    {
        #region method

        protected internal override void SaveUndoStateCore()
        {
            // The second argument asks GetDrawingObjects for something different only for
            // FormatShape; shapes may be null, and the later branches test for that.
            var shapes = GetDrawingObjects((string[])null, actionType == Actions.FormatShape);
            // Without an explicit target worksheet the drawing comes from the first shape, so at
            // least one of the two has to be available here.
            var worksheetDrawing = targetWorksheet != null ? targetWorksheet._drawing : shapes[0].WorksheetDrawing;
            var shape = worksheetDrawing.FindShape(_drawingObjectName, _shapeContainerName);

            // The id and name counters are saved so that undo can roll them back, letting an
            // undone add or copy hand out the same ids and names again.
            LastDrawingObjectId = worksheetDrawing._lastestDrawingObjectId;
            LatestDrawingNameIndex = worksheetDrawing._latestDrawingObjectNameIndex;
            LastLegacyObjectId = worksheetDrawing._lastestLegacyObjectId;
            LatestLegacyNameIndex = worksheetDrawing._latestLegacyObjectNameIndex;

            if (worksheetDrawing.ShapeEditingData != null)
            {
                // EditingShapeNames is filled only while nodes are being edited; otherwise it
                // keeps whatever value it already had.
                IsEditingShapeNodes = worksheetDrawing.ShapeEditingData._editingShapeNodes;

                if (IsEditingShapeNodes)
                {
                    this.EditingShapeNames = new string[1] { worksheetDrawing.ShapeEditingData.Shape.Name };
                }

                // Prefers the shape found by name and falls back to the first shape in the list;
                // the result is null only if both are missing.
                Shape drawingObject1 = shape == null ? (shapes == null ? null : shapes[0]) : (Shape)shape;
                if (actionType == Actions.AdjustEditingNode || actionType == Actions.DeleteEditingNode || actionType == Actions.AddNode)
                {
                    // The node actions need an active editing session so that the builder below
                    // exists; the node is fetched only when both indexes were set (not -1).
                    EnterShapeEditing(drawingObject1);
                    GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder builder = worksheetDrawing.ShapeEditingData.Builder;
                    if (EditingNodeIndex != -1 && EditingPathIndex != -1)
                    {
                        EditingNode = builder.GetNode(EditingNodeIndex, EditingPathIndex);
                    }
                }

                SelectedNodeIndex = worksheetDrawing.ShapeEditingData.SelectedNodeIndex;
                SelectedPathIndex = worksheetDrawing.ShapeEditingData.SelectedPathIndex;
                // Cropping counts only when the session's picture is the same object as
                // drawingObject1; reference equality is used, so an equal but different picture
                // does not match.
                IsCroppingPicture = worksheetDrawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture && (object)worksheetDrawing.ShapeEditingData.TargetPicture == (object)drawingObject1;
                // The crop rectangle is taken from the picture's _blipFill._y, and outside
                // cropping it is Rectangle.Empty.
                CropRectangle = IsCroppingPicture ? worksheetDrawing.ShapeEditingData.TargetPicture._blipFill._y : Rectangle.Empty;
            }

            // Container snapshots are taken for every listed shape, or for the single named shape
            // when no list was returned.
            for (int index = 0; shapes != null && index < shapes.Length; ++index)
                SaveContainerState(shapes[index]);
            if (shapes == null && shape != null)
                SaveContainerState((Shape)shape);

            Shape[] shapeArray = null;
            switch (actionType)
            {
                // Reads the orientation through a ShapeRangeImpl built over all the shapes, so the
                // value stored is whatever that range reports for the whole selection.
                case Actions.TextOrientation:
                    TextOrientation = new ShapeRangeImpl(worksheetDrawing, 0, shapes).TextFrame.Orientation;
                    break;
                case Actions.Add:
                case Actions.AddPicture:
                case Actions.InsertWordArt:
                    // For add actions, shapes is replaced by the drawing's objects still being
                    // processed, so later steps work on the newly added objects and not on the
                    // selection.
                    shapes = worksheetDrawing.GetProcessingDrawingObjects();
                    if (worksheetDrawing.ContainsSelectedDrawingObjects)
                    {
                        var selectedShapes = worksheetDrawing.SelectedDrawingObjects;
                        // With one selected object that TryGetChartShape resolves to a chart
                        // group, only that group is recorded; shapeArray then has length 1 and
                        // drives the chart branch further down.
                        if (selectedShapes.Length == 1 && TryGetChartShape(shapes, out var group))
                        {
                            SelectedShapeNames = new string[] { group.Name };
                            shapeArray = new Shape[1] { group };
                            break;
                        }
                        else
                        {
                            Shape[] selectedGroups = shapes;
                            SelectedShapeNames = new string[selectedGroups.Length];
                            shapeArray = selectedGroups;
                            for (int index = 0; index < selectedGroups.Length; ++index)
                                SelectedShapeNames[index] = selectedGroups[index].Name;
                            break;
                        }
                    }
                    else
                        break;
                case Actions.SetAsDefaultShape:
                    // Keeps the workbook theme's extensionData so that the previous default shape
                    // can be put back.
                    DefaultShapeTheme = targetWorksheet.Workbook.Theme.extensionData;
                    break;
                case Actions.ZOrder:
                    int length1 = shapes.Length;
                    ZOrders = new int[length1];
                    for (int index = 0; index < length1; ++index)
                        ZOrders[index] = shapes[index].ZOrder;
                    break;
                case Actions.Ungroup:
                    // Discards the container snapshots taken above; Ungroup rebuilds them from the
                    // groups being ungrouped.
                    ContainerStateDatas = (Dictionary<uint, Shape.StateData>)null;
                    List<Shape> shapeList = new List<Shape>(0);
                    for (int index = 0; index < shapes.Length; ++index)
                    {
                        // Several selected shapes can map to the same target, so IndexOf keeps
                        // each target once; for example, two children of one group give a single
                        // entry.
                        Shape targetSelectedShape = worksheetDrawing.FindTargetSelectedShape(shapes[index]);
                        if (shapeList.IndexOf(targetSelectedShape) < 0)
                            shapeList.Add(targetSelectedShape);
                    }
                    m_ag(shapeList.ToArray(), shapeList.Count, true);
                    break;
                case Actions.Resize:
                case Actions.AdjustEditingNode:
                case Actions.DeleteEditingNode:
                case Actions.AddNode:
                case Actions.FormatShape:
                    // With a list, AutoSizes holds one flag per entry and a null entry counts as
                    // false. Without a list, the single named shape supplies one flag, and if it
                    // is not a Shape, AutoSizes is left as it was.
                    if (shapes != null)
                    {
                        int length2 = shapes.Length;
                        bool[] flagArray = new bool[length2];
                        for (int index = 0; index < length2; ++index)
                        {
                            bool[] flagArray1 = flagArray;
                            int index1 = index;
                            Shape shape1 = shapes[index];
                            int num = shape1 != null ? (shape1.AutoSize ? 1 : 0) : 0;
                            flagArray1[index1] = num != 0;
                        }
                        AutoSizes = flagArray;
                        break;
                    }
                    if (shape is Shape shape3)
                    {
                        AutoSizes = new bool[1] { shape3.AutoSize };
                        break;
                    }
                    break;
                case Actions.EditText:
                case Actions.EditFormula:
                    // An empty formula on a picture still saves the picture's container snapshots,
                    // without a state for the picture itself.
                    if (actionType == Actions.EditFormula)
                    {
                        Formula = ((IShape)shape).Formula;
                        if (string.IsNullOrEmpty(Formula) && shape is Picture picture)
                            m_ag(new Shape[] { picture }, 1, false);
                    }
                    if (shape is CellNote cellNote)
                    {
                        // A cell note keeps a clone of its rich text, so later edits do not change
                        // the saved copy; with no rich text the value is null.
                        OriginalText = (object)cellNote._comment._richText?.Clone();
                        // Text and formula edits return here, so no Shape.StateData, connection
                        // states or container chart state are captured for them.
                        return;
                    }
                    if (shape is Shape shape2 && shape2.IsSupportedText())
                        OriginalText = (object)((IShapeBase)shape2).TextFrame.TextRange.Text;
                    return;
                case Actions.AdjustHandles:
                    ShapeAdjustHandle adjustHandle = ((Shape)shape).AdjustHandles[HandleIndex];
                    // The handle at HandleIndex provides the X and Y values that undo writes back.
                    adjustHandle.GetValues(out HandleX, out HandleY);
                    // Only a shape with attached connectors continues to the full state capture,
                    // because moving a handle can move those connectors; otherwise the two handle
                    // values are enough.
                    if (shape is Shape connectedShape && connectedShape._connectors._size > 0)
                        break;
                    return;
                case Actions.Connector:
                    ConnectionShape connectionShape = (ConnectionShape)shape;
                    Rectangle rectangle = worksheetDrawing.GetRectangle((GrapeCity.Drawing.IDrawingContext)null, (DrawingObject)connectionShape, false);
                    Point orgStart;
                    Point orgEnd;
                    worksheetDrawing.GetConnectionLocation(connectionShape, rectangle, out orgStart, out orgEnd);
                    break;
                case Actions.SetSize:
                    int length3 = shapes.Length;
                    AnchorPoint[] anchorPointArray = new AnchorPoint[length3];
                    for (int index = 0; index < length3; ++index)
                        anchorPointArray[index] = shapes[index]._endAnchorPoint;
                    EndAnchorPoints = anchorPointArray;
                    break;
                case Actions.ChangeType:
                    int length4 = shapes.Length;
                    // Group members are flattened depth-first, so the array can be longer than
                    // shapes: a rectangle plus a group holding an oval and a nested star gives
                    // [rectangle, oval, star].
                    DynamicArray<AutoShapeType> dynamicArray1 = new DynamicArray<AutoShapeType>(0);
                    for (int index = 0; index < length4; ++index)
                    {
                        if (shapes[index] is GroupShape groupShape)
                            CollectAutoShapeTypes(ref dynamicArray1, groupShape);
                        else
                            dynamicArray1.Add(shapes[index].AutoShapeType);
                    }
                    AutoShapeTypes = dynamicArray1.ToArray();
                    break;
                case Actions.Delete:
                    if (shape is CellNote note)
                    {
                        // Keeps the comment object that sits behind a deleted cell note, so undo
                        // can attach it again.
                        this.DeletedComment = note._comment;
                    }
                    break;
                case Actions.RemoveHyperLinks:
                    // Stores the hyperlink held on the shape's _cNvPr before it is removed.
                    RemovedHyperlink = shape._cNvPr._hyperlink;
                    break;
            }

            if (actionType == Actions.Delete && shapes != null)
                Array.Sort(shapes);
            // Ungroup relies only on the container snapshots built by m_ag, so no per-shape states
            // are taken for it.
            if (actionType != Actions.Ungroup)
            {
                // This is the chart group recorded for an add action; shapeArray is set only in
                // the add branches, and there it always sits alongside SelectedShapeNames.
                if (SelectedShapeNames != null && shapeArray.Length == 1 && shapeArray[0].Type == ShapeType.Chart)
                {
                    Shape selectedShape1 = shapeArray[0];
                    this._shapeStateDatas = new Dictionary<uint, Shape.StateData>();
                    GraphicFrame graphicFrame1 = selectedShape1 as GraphicFrame;
                    // A chart is saved as a ChartStateData over its ChartObject, keyed by the
                    // frame's _cNvPr._id, and only its own connectors are gathered.
                    Shape.StateData chartStateData1 = new ChartObject.ChartStateData((ChartObject)graphicFrame1.GraphicObject, false, false);
                    this._shapeStateDatas.Add(selectedShape1._cNvPr._id, chartStateData1);
                    OnSaveDataState(selectedShape1, ref chartStateData1);
                    this.ConnectionStates = CollectConnectionStates((DrawingObject)selectedShape1, (DrawingObject[])null);
                }
                else if (shapes != null)
                {
                    this._shapeStateDatas = new Dictionary<uint, Shape.StateData>();
                    var length = shapes.Length;
                    for (int index = 0; index < length; ++index)
                    {
                        Shape current = shapes[index];
                        if (current != null)
                        {
                            // The editing and applicability flags come from the command, so the
                            // snapshot covers what this action can change; Dictionary.Add throws
                            // if two shapes share an id.
                            Shape.StateData stateData = new Shape.StateData(current, this.IsShapeEditingAction(), this.IsApplicableAction(), this.PreserveUserData);
                            this._shapeStateDatas.Add(current._cNvPr._id, stateData);
                            this.OnSaveDataState(current, ref stateData);
                        }
                    }
                    // Connector states come from every listed shape and then from the named shape,
                    // which may be null.
                    this.ConnectionStates = this.CollectConnectionStates((DrawingObject)shape, shapes);
                }
                else if (shape != null)
                {
                    WorksheetDrawing worksheetDrawing2 = shape.WorksheetDrawing;
                    if (shape is Shape selectedShape2)
                    {
                        this._shapeStateDatas = new Dictionary<uint, Shape.StateData>();
                        // Only node editing and FormatShape save the editing data with the shape
                        // state.
                        bool withEditData = this.actionType == Actions.AddNode || this.actionType == Actions.DeleteEditingNode || this.actionType == Actions.AdjustEditingNode || this.actionType == Actions.FormatShape;
                        Shape.StateData stateData = new Shape.StateData(selectedShape2, withEditData, false, this.PreserveUserData);
                        this._shapeStateDatas.Add(selectedShape2._cNvPr._id, stateData);
                        this.OnSaveDataState(selectedShape2, ref stateData);
                        if (this._shapeData != null)
                        {
                            // When _shapeData is set, a full clone of the shape is kept as well,
                            // and for a cell note the rich text is copied too.
                            this._shapeBackup = selectedShape2.Clone();
                            if (selectedShape2 is CellNote cellNote)
                            {
                                this.OriginalText = (object)cellNote._comment._richText?.Clone();
                            }
                        }
                    }
                    // targetWorksheet is reset to the shape's own worksheet, so the undo works on
                    // the sheet that actually holds the shape.
                    this.targetWorksheet = worksheetDrawing2.Worksheet;
                    this.ConnectionStates = this.CollectConnectionStates((DrawingObject)shape, (DrawingObject[])null);
                }
            }

            if (string.IsNullOrEmpty(this._shapeContainerName))
                return;
            // The container named for the command must be a GraphicFrame holding a ChartObject.
            // Its snapshot is added only when none exists, so a snapshot taken earlier by
            // SaveContainerState is kept.
            Shape containerShape = worksheetDrawing.FindShape(this._shapeContainerName, false);
            GraphicFrame graphicFrame = containerShape as GraphicFrame;
            Shape.StateData chartStateData = new ChartObject.ChartStateData((ChartObject)graphicFrame.GraphicObject, false, false);
            if (this.ContainerStateDatas == null)
                this.ContainerStateDatas = new Dictionary<uint, Shape.StateData>();
            if (this.ContainerStateDatas.ContainsKey(containerShape._cNvPr._id))
                return;
            this.ContainerStateDatas.Add(containerShape._cNvPr._id, chartStateData);
        }

        /// <summary>
        /// Walks a group depth-first, appending one type per leaf shape; ApplyAutoShapeTypes
        /// consumes the list in exactly this order.
        /// </summary>
        private void CollectAutoShapeTypes(ref DynamicArray<AutoShapeType> types, GroupShape group)
        {
            ICompositeShape iCompositeShape = (ICompositeShape)group;
            int i = iCompositeShape.Count;
            for (int index = 0; index < i; ++index)
            {
                var shape = iCompositeShape[index];
                if (shape is GroupShape gr)
                    CollectAutoShapeTypes(ref types, gr);
                else
                    types.Add(shape.AutoShapeType);
            }
        }

        /// <summary>
        /// position is shared across calls by ref and advances one step per leaf. The group tree
        /// must match the one saved, or the indexes go out of step or past the end of the array.
        /// </summary>
        private void ApplyAutoShapeTypes(AutoShapeType[] types, GroupShape group, ref int position)
        {
            ICompositeShape iCompositeShape = (ICompositeShape)group;
            int i = iCompositeShape.Count;
            for (int index = 0; index < i; ++index)
            {
                var shape = iCompositeShape[index];
                if (shape is GroupShape gr)
                    ApplyAutoShapeTypes(types, gr, ref position);
                else
                    shape.AutoShapeType = types[position++];
            }
        }

        /// <summary>
        /// This hook is called after each shape state is created. The state is passed by ref so an
        /// override can add to it or replace it, and the base version does nothing.
        /// </summary>
        internal virtual void OnSaveDataState(Shape shape, ref Shape.StateData stateData)
        {
        }

        private void SaveContainerState(Shape target)
        {
            // Walks every ancestor from the direct parent to the root; ancestors that are neither
            // GroupShape nor Shape are skipped.
            for (DrawingObject drawingObject = target._parent; drawingObject != null; drawingObject = drawingObject._parent)
            {
                Shape back;
                if (drawingObject is GroupShape groupShape)
                {
                    back = groupShape;
                }
                else if (drawingObject is Shape shape1)
                {
                    // Connectors attached to a Shape ancestor get their own container snapshots,
                    // which the recursion takes along their parent chains.
                    if (shape1._connectors._size > 0)
                    {
                        for (int index = 0; index < shape1._connectors._size; ++index)
                            SaveContainerState(shape1._connectors._innerArray[index]);
                    }
                    back = shape1;
                }
                else
                {
                    continue;
                }

                if (ContainerStateDatas == null)
                    ContainerStateDatas = new Dictionary<uint, Shape.StateData>();
                // A chart, or a shape that FindChartShape resolves to a chart, is saved as one
                // ChartStateData. Each target under it adds its user-shape data to that same
                // entry, whether the entry is new or already existed.
                Shape shape = back.Type != ShapeType.Chart ? back.FindChartShape(false) : back;
                if (shape != null)
                {
                    if (!ContainerStateDatas.ContainsKey(shape._cNvPr._id))
                    {
                        var graphicFrame = shape as GraphicFrame;
                        ChartObject.ChartStateData stateData = new ChartObject.ChartStateData((ChartObject)graphicFrame.GraphicObject, false, false);
                        ContainerStateDatas.Add(shape._cNvPr._id, stateData);
                        stateData.SaveUserShapeData(target, false, false);
                        continue;
                    }
                    ChartObject.ChartStateData chartStateData = ContainerStateDatas[shape._cNvPr._id] as ChartObject.ChartStateData;
                    chartStateData.SaveUserShapeData(target, false, false);
                    continue;
                }

                // A container that is not a chart is saved once as a plain state; later targets
                // under it do not overwrite the first snapshot.
                if (!ContainerStateDatas.ContainsKey(back._cNvPr._id))
                    ContainerStateDatas.Add(back._cNvPr._id, new Shape.StateData(back, false, false, false));
            }
        }

        /// <summary>
        /// Container snapshots for the first count targets, as SaveContainerState takes them;
        /// with includeTargets each target's own state is kept too (Ungroup: the groups being
        /// ungrouped are the containers their children come out of).
        /// </summary>
        private void m_ag(Shape[] targets, int count, bool includeTargets)
        {
            // count must not exceed targets.Length; both callers pass the full length.
            for (int index = 0; index < count; ++index)
            {
                Shape target = targets[index];
                if (includeTargets)
                {
                    if (ContainerStateDatas == null)
                        ContainerStateDatas = new Dictionary<uint, Shape.StateData>();
                    if (!ContainerStateDatas.ContainsKey(target._cNvPr._id))
                        ContainerStateDatas.Add(target._cNvPr._id, new Shape.StateData(target, false, false, false));
                }
                SaveContainerState(target);
            }
        }

        /// <summary>
        /// This mirrors SaveContainerState ancestor by ancestor, so ContainerStateDatas has to be
        /// filled before it is called. Ancestors without a saved entry are left unchanged.
        /// </summary>
        private void RestoreContainerState(WorksheetDrawing drawing, Shape target, bool notify)
        {
            for (DrawingObject drawingObject = target._parent; drawingObject != null; drawingObject = drawingObject._parent)
            {
                Shape origShape;
                if (drawingObject is GroupShape groupShape)
                {
                    origShape = groupShape;
                }
                else if (drawingObject is Shape shape)
                {
                    if (shape._connectors._size > 0)
                    {
                        // Restores the connectors attached to this ancestor first, using the same
                        // recursion that saved them.
                        for (int index = 0; index < shape._connectors._size; ++index)
                            RestoreContainerState(drawing, shape._connectors._innerArray[index], notify);
                    }
                    origShape = shape;
                }
                else
                {
                    continue;
                }

                var chartShape = origShape.FindChartShape(false);
                if (chartShape != null)
                {
                    if (ContainerStateDatas.TryGetValue(chartShape._cNvPr._id, out var chartState))
                    {
                        // The chart state is restored first and then the target's user-shape data
                        // inside it; the chart's own NotifyUI call is not made here.
                        chartState.Restore(drawing, chartShape, notify);
                        var chartStateData1 = chartState as ChartObject.ChartStateData;
                        chartStateData1.RestoreUserShapeData(drawing, target, notify);
                    }
                    continue;
                }

                if (ContainerStateDatas.TryGetValue(origShape._cNvPr._id, out var stateData))
                {
                    stateData.Restore(drawing, origShape, notify);
                    // NotifyUI runs only when notify is set, so a batch can restore quietly and
                    // refresh once at the end.
                    if (!notify)
                        continue;
                    origShape.NotifyUI(true, true, true);
                }
            }
        }

        private Dictionary<string, ConnectionShape.ConnectionStateData> CollectConnectionStates(
          DrawingObject target,
          DrawingObject[] targets)
        {
            ConnectionStateCollector collector;
            // Listed targets are visited before the single target, so if both reach the same
            // connector the list's state is the one kept.
            collector.dkw = new Dictionary<string, ConnectionShape.ConnectionStateData>();
            if (targets != null)
            {
                for (int index = 0; index < targets.Length; ++index)
                    dkv(targets[index], ref collector);
            }
            if (target != null)
                dkv(target, ref collector);
            // An empty result becomes null, so callers test ConnectionStates for null instead of
            // checking for zero entries.
            return collector.dkw.Count != 0 ? collector.dkw : (Dictionary<string, ConnectionShape.ConnectionStateData>)null;
        }

        /// <summary>
        /// The connection states CollectConnectionStates gathers, by connector name.
        /// </summary>
        private struct ConnectionStateCollector
        {
            internal Dictionary<string, ConnectionShape.ConnectionStateData> dkw;
        }

        /// <summary>
        /// Adds the states of the connectors reached from obj (the connector itself, a group's
        /// children, a shape's attached connectors) as its drawing's CollectConnectorStateData
        /// does; a name already held keeps the state saved first.
        /// </summary>
        private static void dkv(DrawingObject obj, ref ConnectionStateCollector collector)
            => obj.WorksheetDrawing.CollectConnectorStateData(ref collector.dkw, obj._cNvPr._name);


        #endregion


    }
}
