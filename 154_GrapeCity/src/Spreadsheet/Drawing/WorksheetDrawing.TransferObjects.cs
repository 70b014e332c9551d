/*
 * Copies, moves and re-links the drawing objects of one worksheet's drawing layer, and hands out
 * the unique ids and names those objects need. ManipulateDrawingObjects gathers the objects in a
 * cell range, either from the spatial index or, on a chart sheet, from the whole shape list. It
 * passes each one to a caller-supplied adjuster delegate. Afterwards it pairs each source shape
 * with its copy so that ReconnectConnectors can point copied connectors at copied shapes.
 * Connector state can be saved by name with CollectConnectorStateData and re-attached later with
 * TryRestoreConnectionData. The id and name generators share counters with wrap-around, so each
 * new value is checked against both this drawing and the shapes inside its charts.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using System.Linq;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Drawing
{
	/// <summary>
	/// WorksheetDrawing - Worksheet drawing
	/// </summary>
	public partial class WorksheetDrawing: 
		Charts.IChartObjects, 
		IShapes, 
		IPictures, 
		IButtons, 
		IDropDowns, 
		ICheckBoxes, 
		ISpinners, 
		IListBoxes, 
		IOptionButtons, 
		IGroupBoxes, 
		ILabels, 
		IScrollBars,
		ISlicers
	{
		/// <summary>
		/// Returns true when at least one object was handed to copyHandler. Objects are copied at
		/// once as they are found, unless the action is a whole-drawing cut/move, a worksheet copy
		/// that clears content formatting, or a drawing-object copy. For those actions they are
		/// first collected, filtered by CanTransferObject, sorted, and only then copied. `which`
		/// also lets objects through that do not truly overlap the range.
		/// `resolveOverlappedWithExampleArea` adds free-floating objects that lie fully inside the
		/// range.
		/// </summary>
		private bool ManipulateDrawingObjects(int startColumn, int startRow, int dstColumn, int dstRow, int width, int height, ref ActionData actionData, bool which, bool resolveOverlappedWithExampleArea, DrawingObjectAdjuster copyHandler)
		{
			bool isChartWorksheet = ownerWorksheet.Type == _WorksheetType.Chart;
			int drawingLength = _drawingObjects._size;
			// A chart sheet takes all of its shapes whatever the range, so a zero-sized range only
			// ends the call on a normal sheet.
			if (drawingLength == 0 || !isChartWorksheet && (width == 0 || height == 0))
			{
				return false;
			}

			// clear before select copied drawing objects
			if (ShapeEditingData != null)
			{
				DeselectAll(true, false, false);
			}

			bool hasDrawing = false;
			// The clipboard path, or a target in another workbook set, tells the adjuster to skip
			// its workbook-set checks.
			bool ignoreCheckWorkbookSet = (actionData._options & BaseManipulationOptions.Clipboard) != 0 ||
			                              actionData._worksheet._workbookSet != (actionData._targetWorksheet ?? actionData._worksheet)._workbookSet;

			bool copyHasDrawingObjectsInExampleArea = actionData._actionDetails == ActionDetails.CutMoveWholeDrawing ||
			                                          actionData._actionDetails ==
			                                          ActionDetails.CopyWorksheetClearContentFormatting;
			// This is true for the three deferred-copy actions; the first flag covers only two of
			// them and also gates the free-floating pass below.
			bool copyDrawingObjectsInExampleArea =
				copyHasDrawingObjectsInExampleArea || actionData._actionDetails == ActionDetails.CopyDrawingObject;
			bool clipboardOptions = (actionData.ManipulationOptions & BaseManipulationOptions.Clipboard) != 0;
			List<Table> changingTables = actionData.ChangingTables;

			Worksheet targetWorksheet = actionData._targetWorksheet ?? actionData._worksheet;
			var anchorPointOfTarget = new AnchorPoint(startColumn, 0, startRow, 0);
			var anchorPointOfTargetEnd = new AnchorPoint(dstColumn, 0, dstRow, 0);

			WorksheetDrawing targetDrawing = targetWorksheet.Drawing;
			// Measures the shift from the source start cell to the destination cell; every copy
			// made by the adjuster is offset by these two values.
			targetDrawing.GetDistance(ref anchorPointOfTarget, ref anchorPointOfTargetEnd, out double columnShift, out double rowShift, 1, 1);

			// overlappingShapes and overlappingShapesCopied grow together, so index i of one is
			// the source of index i of the other; ReconnectConnectors depends on this pairing.
			DynamicArray<DrawingObject> overlappingObjects = new DynamicArray<DrawingObject>(0);
			DynamicArray<ConnectionShape> overlappingObjectsCopied = new DynamicArray<ConnectionShape>(0);
			DynamicArray<Shape> overlappingShapes = new DynamicArray<Shape>(0);
			DynamicArray<Shape> overlappingShapesCopied = new DynamicArray<Shape>(0);

			if (isChartWorksheet)
			{
				if (copyDrawingObjectsInExampleArea)
				{
					// A chart sheet has no cell range to query, so every shape in _shapes becomes
					// a candidate.
					int length = _shapes._size;
					DrawingObject[] array = _shapes._innerArray;
					
					overlappingObjects.Add(array, 0, length);
				}
			}
			else
			{
				RTree<DrawingObject> rtree = spatialIndex;
				int columnEnd = startColumn + width - 1;
				int rowEnd = startRow + height - 1;
				int numIndexes;
				// For example, startColumn 2 and width 3 give columnEnd 4. The index is queried
				// with rows first, then columns, and returns the matching leaf node indexes in
				// indexesOfLevel0.
				int[] indexesOfLevel0 = rtree.QueryIndexes(startRow, startColumn, rowEnd, columnEnd, out numIndexes, null);
				if (numIndexes != 0)
				{
					DrawingObject[] values = rtree._values;
					RTree<DrawingObject>.RTreeNode[] nodes = rtree._nodes;
					
					for (int i = 0; i < numIndexes; i++)
					{
						int index = indexesOfLevel0[i];
						DrawingObject value = values[nodes[index].Index];
						bool isOverlapped = nodes[index].IsOverlapped(startColumn, startRow, columnEnd, rowEnd);
						// The node's stored bounds can be coarser than the object, so the object's
						// own overlap test narrows the result. A worksheet copy that clears
						// content formatting accepts the node test alone.
						if (isOverlapped && actionData._actionDetails != ActionDetails.CopyWorksheetClearContentFormatting)
						{
							isOverlapped &= value.IsOverlapped(startColumn, startRow, columnEnd, rowEnd);
						}

						if (which || isOverlapped)
						{
							// Only candidates let in by `which` get here. A connector whose
							// attached shape root lies outside the range, and is not among the
							// objects being moved or copied, is queued so that this end can be
							// disconnected later.
							if (!isOverlapped)
							{
								var connectionShape = value as ConnectionShape;
								if (connectionShape != null)
								{
									if (connectionShape.IsBeginConnected() && !IsInsideRange(connectionShape._beginConnectionPoint._shape.Root, startColumn, startRow, columnEnd, rowEnd))
									{
										if (actionData._moveOrCopyDrawingObjects == null || !actionData._moveOrCopyDrawingObjects.Contains(connectionShape._beginConnectionPoint._shape.Root))
										{
											overlappingObjectsCopied.Add(connectionShape);
										}
									}

									if (connectionShape.IsEndConnected() && !IsInsideRange(connectionShape._endConnectionPoint._shape.Root, startColumn, startRow, columnEnd, rowEnd))
									{
										if (actionData._moveOrCopyDrawingObjects == null || !actionData._moveOrCopyDrawingObjects.Contains(connectionShape._endConnectionPoint._shape.Root))
										{
											overlappingObjectsCopied.Add(connectionShape);
										}
									}
								}
								else if (!which && !IsInsideRange(value, startColumn, startRow, columnEnd, rowEnd))
								{
									continue;
								}
							}

							// The CanTransferObject filter applies only in deferred mode;
							// immediate copies go straight to the adjuster.
							if (!copyDrawingObjectsInExampleArea || CanTransferObject(value, targetWorksheet, changingTables, clipboardOptions))
							{
								if (copyDrawingObjectsInExampleArea)
								{
									overlappingObjects.Add(value);
								}
								else
								{
									hasDrawing = true;
									// The adjuster returns the new shape, or null when nothing was
									// produced; only non-null results are paired for reconnection.
									// The cast assumes that an object with a copy is a Shape.
									Shape copyShape = copyHandler(value, startColumn, startRow, dstColumn, dstRow, width, height,
										targetDrawing, columnShift, rowShift, ignoreCheckWorkbookSet, ref actionData);
									if (copyShape != null)
									{
										overlappingShapes.Add((Shape)value);
										overlappingShapesCopied.Add(copyShape);
									}
								}
							}
						}
					}
				}

				if (resolveOverlappedWithExampleArea)
				{
					// Skipped only when a deferred whole-drawing action stays on the same sheet.
					if (!copyHasDrawingObjectsInExampleArea || actionData._worksheet != targetWorksheet)
					{
						// Checks for containment, not intersection, and returns only free-floating
						// objects, which the spatial query above does not return.
						var drawingToCopy = GetDrawingObjectsInCells(startColumn, startRow, columnEnd, rowEnd, true);
						drawingLength = drawingToCopy._size;
						if (drawingLength != 0)
						{
							DrawingObject[] array = drawingToCopy._innerArray;
							for (int i = 0; i < drawingLength; i++)
							{
								if (!copyDrawingObjectsInExampleArea || CanTransferObject(array[i], targetWorksheet, changingTables, clipboardOptions))
								{
									if (copyDrawingObjectsInExampleArea)
									{
										overlappingObjects.Add(array[i]);
									}
									else
									{
										hasDrawing = true;
										Shape copyShape = copyHandler(array[i], startColumn, startRow, dstColumn, dstRow, width, height, targetDrawing, columnShift, rowShift, ignoreCheckWorkbookSet, ref actionData);
										if (copyShape != null)
										{
											overlappingShapes.Add((Shape)array[i]);
											overlappingShapesCopied.Add(copyShape);
										}
									}
								}
							}
						}
					}
				}
			}

			if (copyDrawingObjectsInExampleArea)
			{
				drawingLength = overlappingObjects._size;
				// ToArray trims the buffer to its size, and the trimmed array is stored back. The
				// sort then follows DrawingObject's own ordering before any copy is made.
				DrawingObject[] array = overlappingObjects.ToArray();
				overlappingObjects._innerArray = array;
				Array.Sort(array);
				for (int i = 0; i < drawingLength; i++)
				{
					Shape shape = copyHandler(array[i], startColumn, startRow, dstColumn, dstRow, width, height, targetDrawing, columnShift, rowShift, ignoreCheckWorkbookSet, ref actionData);
					if (shape != null)
					{
						overlappingShapes.Add((Shape)array[i]);
						overlappingShapesCopied.Add(shape);
					}
				}
				// In deferred mode the result is true even when no object was collected.
				hasDrawing = true;
			}

			drawingLength = overlappingShapes._size;
			if (drawingLength != 0)
			{
				Shape[] shapes = overlappingShapes._innerArray;
				Shape[] shapesCopied = overlappingShapesCopied._innerArray;
				// Automatic connector layout runs only for a UI action whose copy type is 0;
				// otherwise reconnected connectors keep their copied geometry.
				ReconnectConnectors(shapes, shapesCopied, drawingLength, actionData._copyType == 0 && (actionData.ManipulationOptions & BaseManipulationOptions.UIAction) != 0);
			}

			drawingLength = overlappingObjectsCopied._size;
			if (drawingLength != 0)
			{
				ConnectionShape[] connectionShapes = overlappingObjectsCopied._innerArray;

				//处理剪切粘贴连接符的情况
				for (int i = 0; i != drawingLength; i++)
				{
					// An attached shape whose drawing is no longer this one has left the sheet, so
					// the connector is cut loose at that end only.
					if (connectionShapes[i].IsBeginConnected() && connectionShapes[i]._beginConnectionPoint._shape.WorksheetDrawing != this)
					{
						connectionShapes[i].BeginDisconnect();
					}

					if (connectionShapes[i].IsEndConnected() && connectionShapes[i]._endConnectionPoint._shape.WorksheetDrawing != this)
					{
						connectionShapes[i].EndDisconnect();
					}
				}
			}

			return hasDrawing;
		}

		/// <summary>
		/// Call after objects were moved or copied. On a cut/move to another sheet, each moved
		/// object is told about its old and new drawing. When any moved object is an option button
		/// or group box, the option-button grouping of the target is refreshed. On a cross-sheet
		/// move, the grouping of the source is refreshed too.
		/// </summary>
		internal void UpdateFormControlsAfterMovedCopied(ref ActionData actionData)
		{
			if (actionData._moveOrCopyDrawingObjects != null)
			{
				bool containsGroupBoxOrOptionButton = false;
				for (int i = 0, j = actionData._moveOrCopyDrawingObjects.Count; i < j; i++)
				{
					ControlShape formControl = actionData._moveOrCopyDrawingObjects[i] as ControlShape;
					// One option button or group box is enough to trigger the refresh, so the scan
					// stops at the first match.
					if (formControl != null && (formControl.Control is OptionButton || formControl.Control is GroupBox))
					{
						containsGroupBoxOrOptionButton = true;
						break;
					}
				}

				bool isMoveOrCutAction = actionData._actionDetails == ActionDetails.CutMoveWholeDrawing;
				Worksheet targetWorksheet = actionData._targetWorksheet ?? actionData._worksheet;
				WorksheetDrawing targetDrawing = targetWorksheet.Drawing;
				if (isMoveOrCutAction && targetDrawing != this)
				{
					for (int i = 0, j = actionData._moveOrCopyDrawingObjects.Count; i < j; i++)
					{
						actionData._moveOrCopyDrawingObjects[i].OnMovedToOtherWorksheet(this, targetDrawing);
					}
				}

				if (containsGroupBoxOrOptionButton)
				{
					// A move done while saving state does not refresh the target's grouping.
					if (actionData._copyType != Worksheet.CopyType.SaveStateMoving)
					{
						targetDrawing.OnGroupBoxOrOptionButtonChanged();
					}

					if (isMoveOrCutAction && targetDrawing != this)
					{
						OnGroupBoxOrOptionButtonChanged();
					}
				}
			}
		}

		/// <summary>
		/// Tests whether the object's corrected anchor rectangle lies fully inside the given
		/// bounds. Only MoveAndSize and Move placements can qualify; any other placement returns
		/// false.
		/// </summary>
		private bool IsInsideRange(DrawingObject drawingObject, int left, int top, int right, int bottom)
		{
			AnchorPoint startPoint, endPoint;
			switch (drawingObject._placement)
			{
				case Placement.MoveAndSize:
					startPoint = drawingObject._startAnchorPoint;
					endPoint = drawingObject._endAnchorPoint;
					// A MoveAndSize object uses both stored anchors, after they are corrected for
					// the sheet.
					TryCorrectAnchorPoints(drawingObject, ref startPoint, ref endPoint);
					break;
				case Placement.Move:
					startPoint = drawingObject._startAnchorPoint;
					// A Move object keeps a fixed size, so its end is found by moving the clamped
					// start anchor by the offsets stored in the end anchor.
					CorrectAnchorPoints(ref startPoint, ownerWorksheet._rowCount, ownerWorksheet._columnCount);
					endPoint = MoveBy(startPoint, drawingObject._endAnchorPoint.ColumnOffset, drawingObject._endAnchorPoint.RowOffset);
					break;
				default:
					return false;
			}

			// The caller passes the row bounds as left and right, the column bounds as top and bottom.
			return left <= startPoint.Row && top <= startPoint.Column
			                              && right >= endPoint.Row && bottom >= endPoint.Column;
		}

		/// <summary>
		/// Restricts only transfers to another workbook; within the same workbook every object
		/// passes. A cell note never crosses workbooks, and a group passes only if every child
		/// passes, checked by recursion.
		/// </summary>
		private bool CanTransferObject(DrawingObject drawingObject, Worksheet toWorksheet, List<Table> changingTables, bool clipboardOptions)
		{
			//检查带切片器的copy
			Workbook tow = toWorksheet._workbook;
			if (tow != ownerWorksheet._workbook)
			{
				var graphicFrame = drawingObject as GraphicFrame;
				if (graphicFrame != null)
				{
					GraphicObject graphicObject = graphicFrame.GraphicObject;
					var slicer = graphicObject as Slicers.Slicer;
					if (slicer != null)
					{
						SlicerCache slicerCache = slicer._slicerCache;
						// A slicer that is not bound to a cache can still cross if the target
						// workbook already has a cache with the same name.
						if (tow._slicerCaches != null && slicerCache == null && !string.IsNullOrEmpty(slicer._slicerCacheName))
						{
							if (tow._slicerCaches.FindSlicerCache(slicer._slicerCacheName, true) != null)
								return true;
						}

						if (changingTables != null)
						{
							foreach (Table table in changingTables)
							{
								if (table._processingAction != StructuredObjectAction.Delete && table._illusionTable != null)
								{
									// If a table that is changing, not being deleted, and that has
									// an illusion table holds this slicer's cache, the result is
									// the reverse of clipboardOptions. In every other slicer case
									// the result equals clipboardOptions.
									if (table.ContainsSlicerCache(slicerCache))
									{
										return !clipboardOptions;
									}
								}
							}

							return clipboardOptions;
						}

						return clipboardOptions;
					}
				}
				else
				{
					var groupShape = drawingObject as GroupShape;
					if (groupShape != null)
					{
						int length = groupShape._childShapes._size;
						Shape[] array = groupShape._childShapes._innerArray;
						for (int i = 0; i < length; i++)
						{
							if (!CanTransferObject(array[i], toWorksheet, changingTables, clipboardOptions))
							{
								return false;
							}
						}
					}
					else
					{
						var noteShape = drawingObject as CellNote;
						if (noteShape != null)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the dictionary with each connector's undo state, keyed by name. It starts from the
		/// named object and walks into group children and into the connectors attached to a plain
		/// shape. The dictionary is created on first need, and an unknown name adds nothing.
		/// </summary>
		internal void CollectConnectorStateData(ref Dictionary<string, ConnectionShape.ConnectionStateData> relativeConnectorsStateData, string drawingObjectName)
		{
			DrawingObject drawing = FindDrawingObject(drawingObjectName);
			if (drawing == null) return;

			if (relativeConnectorsStateData == null)
				relativeConnectorsStateData = new Dictionary<string, ConnectionShape.ConnectionStateData>();

			ConnectionShape connection = drawing as ConnectionShape;
			if (connection != null)
			{
				// A connector reached twice, for example from both of its end shapes, keeps its
				// first saved state.
				if (!relativeConnectorsStateData.ContainsKey(drawingObjectName))
					relativeConnectorsStateData.Add(drawingObjectName, connection.SaveUndoState());
			}
			else
			{
				GroupShape groupShape = drawing as GroupShape;
				if (groupShape != null)
				{
					DynamicArray<Shape> childs = groupShape._childShapes;
					int length = childs.Length;
					
					for (int i = 0; i < length; i++)
					{
						CollectConnectorStateData(ref relativeConnectorsStateData, childs._innerArray[i]._cNvPr._name);
					}
				}
				else
				{
					Shape shape = drawing as Shape;
					if (shape != null)
					{
						DynamicArray<ConnectionShape> connectors = shape._connectors;
						int length = connectors.Length;
						if (shape._connectors.Length > 0)
						{
							for (int i = 0; i < length; i++)
							{
								CollectConnectorStateData(ref relativeConnectorsStateData, connectors._innerArray[i]._cNvPr._name);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Replays states from CollectConnectorStateData. Each named connector that still exists is
		/// cleared at both ends and then attached again to the shapes and connection indexes it
		/// had. An end whose shape can no longer be found stays disconnected.
		/// </summary>
		internal void TryRestoreConnectionData(Dictionary<string, ConnectionShape.ConnectionStateData> relativeConnectorsStateData)
		{
			if (relativeConnectorsStateData == null)
				return;

			for (int i = 0; i < relativeConnectorsStateData.Count; i++)
			{
				// The dictionary is not changed inside the loop, so Keys and Values at the same
				// position belong to the same entry.
				DrawingObject drawing = FindDrawingObject(relativeConnectorsStateData.Keys.ElementAt(i));
				if (drawing == null)
					continue;

				ConnectionShape connectorShape = drawing as ConnectionShape;
				if (connectorShape != null)
				{
					ConnectionShape.ConnectionStateData stateData = relativeConnectorsStateData.Values.ElementAt(i);
					WorksheetDrawing worksheetDrawing = connectorShape.WorksheetDrawing;
					var connectorName = connectorShape._cNvPr._name;

					//首先清空数据
					connectorShape.DisconnectData(true);
					connectorShape.DisconnectData(false);

					//重新进行链接
					Shape attachedToShape;
					if (!string.IsNullOrEmpty(stateData.StartShapeName))
					{
						attachedToShape = worksheetDrawing.FindShape(stateData.StartShapeName, false);
						if (attachedToShape != null)
						{
							attachedToShape.Attach(connectorShape, true, stateData.StartConnectionIndex);
						}
					}


					if (!string.IsNullOrEmpty(stateData.EndShapeName))
					{
						attachedToShape = worksheetDrawing.FindShape(stateData.EndShapeName, false);
						if (attachedToShape != null)
						{
							attachedToShape.Attach(connectorShape, false, stateData.EndConnectionIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks the source array and the copy array in step, descending into groups on both sides,
		/// and returns the copy at the position where sourceShape sits. Returns null when
		/// sourceShape is not found. This relies on each copied group having the same child layout
		/// as its source.
		/// </summary>
		private static Shape FindDuplicatedShape(Shape[] shapes, Shape[] duplicatedShapes, int length, Shape sourceShape)
		{
			for (int i = 0; i < length; i++)
			{
				Shape shape = shapes[i];
				if (shape is GroupShape)
				{
					var childLength = ((GroupShape)shape)._childShapes._size;
					shape = FindDuplicatedShape(((GroupShape)shape)._childShapes._innerArray, ((GroupShape)duplicatedShapes[i])._childShapes._innerArray, childLength, sourceShape);
					if (shape != null)
						return shape;
				}
				else if (shape == sourceShape)
				{
					return duplicatedShapes[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Connects each end of the copy to the copy of the shape that the source connector was
		/// attached to, at the same connection index. If that shape was not copied, the copy's end
		/// is disconnected. Layout is redone only when at least one end was re-attached and
		/// autolayout is set.
		/// </summary>
		private static void ReconnectConnector(Shape[] shapes, Shape[] duplicatedShapes, int length, ConnectionShape connectionShape, ConnectionShape duplicatedConnectionShape, bool autolayout = true)
		{
			bool isManualConnect = false;
			if (connectionShape.IsBeginConnected())
			{
				Shape copiedShape = FindDuplicatedShape(shapes, duplicatedShapes, length, connectionShape._beginConnectionPoint._shape);
				if (copiedShape != null)
				{
					duplicatedConnectionShape.BeginConnect(copiedShape, connectionShape._beginConnectionPoint._index, false);
					isManualConnect = true;
				}
				else
				{
					duplicatedConnectionShape.BeginDisconnect();
				}
			}

			if (connectionShape.IsEndConnected())
			{
				Shape copiedShape = FindDuplicatedShape(shapes, duplicatedShapes, length, connectionShape._endConnectionPoint._shape);
				if (copiedShape != null)
				{
					duplicatedConnectionShape.EndConnect(copiedShape, connectionShape._endConnectionPoint._index, false);
					isManualConnect = true;
				}
				else
				{
					duplicatedConnectionShape.EndDisconnect();
				}
			}

			if (isManualConnect && autolayout)
			{
				duplicatedConnectionShape.AutoLayout(false, true);
			}
		}

		/// <summary>
		/// Re-links the connectors found at any depth of a copied group. Connectors are matched to
		/// their copies through FindDuplicatedShape, and nested groups recurse. Other children lose
		/// any connectors that belong to a different drawing.
		/// </summary>
		private static void ReconnectGroupConnectors(Shape[] shapes, Shape[] duplicatedShapes, int length, GroupShape groupShape, bool autolayout = true)
		{
			int childsLength = groupShape._childShapes._size;
			Shape[] groupedShapes = groupShape._childShapes._innerArray;
			for (int j = 0; j != childsLength; j++)
			{
				Shape childShape = groupedShapes[j];
				if (childShape is ConnectionShape)
				{
					var childConnectionShape = (ConnectionShape)childShape;
					ReconnectConnector(shapes, duplicatedShapes, length, childConnectionShape, (ConnectionShape)FindDuplicatedShape(shapes, duplicatedShapes, length, childConnectionShape), autolayout);
				}
				else if (childShape is GroupShape)
				{
					ReconnectGroupConnectors(shapes, duplicatedShapes, length, (GroupShape)childShape, autolayout);

				}
				else
				{
					//这里已经处于group，直接进行删除连接符
					RemoveForeignConnectors(childShape);
				}
			}
		}

		private static void RemoveForeignConnectors(Shape shape)
		{
			ConnectionShape[] connectors = shape._connectors._innerArray;
			// Walks backwards so that RemoveAt does not shift entries that are still to be
			// checked.
			for (int index = shape._connectors._size - 1; index >= 0; index--)
			{
				if (connectors[index].WorksheetDrawing != shape.WorksheetDrawing)
				{
					shape._connectors.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// shapes and duplicatedShapes must be parallel, with duplicatedShapes[i] the copy of
		/// shapes[i] for the first `length` entries. Connectors and groups are re-linked inside the
		/// copy set. A chart repeats the process over its user shapes, and any other shape drops
		/// connectors that belong to a different drawing.
		/// </summary>
		internal static void ReconnectConnectors(Shape[] shapes, Shape[] duplicatedShapes, int length, bool autolayout = true)
		{
			for (int i = 0; i < length; i++)
			{
				Shape shape = shapes[i];

				if (shape is ConnectionShape)
				{
					ReconnectConnector(shapes, duplicatedShapes, length, (ConnectionShape)shape, (ConnectionShape)duplicatedShapes[i], autolayout);
				}
				else if (shape is GroupShape)
				{
					ReconnectGroupConnectors(shapes, duplicatedShapes, length, (GroupShape)shape, autolayout);
				}
				else if (shape is GraphicFrame && ((GraphicFrame)shape).Type == ShapeType.Chart)
				{
					var originShapes = ((GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)shape).GraphicObject)._userShapes._innerArray;
					var copyShapes = ((GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)(duplicatedShapes[i])).GraphicObject)._userShapes._innerArray;
					var copyLength = ((GrapeCity.Spreadsheet.Charts.ChartObject)((GraphicFrame)(duplicatedShapes[i])).GraphicObject)._userShapes._size;
					ReconnectConnectors(originShapes, copyShapes, copyLength);
				}
				else
				{
					RemoveForeignConnectors(shape);
				}
			}
		}

		private DynamicArray<DrawingObject> GetDrawingObjectsInCells(int left, int top, int right, int bottom, bool checkIntercept, bool onlyMove = false)
		{
			// The end anchor uses the largest offsets, so the whole of the right and bottom cells
			// counts as inside the range.
			return CollectDrawingObjectsByAnchors(new AnchorPoint(left, 0, top, 0), new AnchorPoint(right, double.MaxValue, bottom, double.MaxValue), checkIntercept, onlyMove);
		}

		/// <summary>
		/// Looks only at free-floating objects, and at Move objects when onlyMove is set. With
		/// checkIntercept the object must lie fully inside start..end; otherwise any overlap is
		/// enough. checkPosition also compares offsets when an edge falls in the same row or column
		/// as the range boundary; without it a shared boundary cell counts as inside.
		/// </summary>
		private DynamicArray<DrawingObject> CollectDrawingObjectsByAnchors(AnchorPoint start, AnchorPoint end, bool checkIntercept, bool onlyMove = false, bool checkPosition = false)
		{
			DynamicArray<DrawingObject> drawingObjects = new DynamicArray<DrawingObject>(0);
			int length = _drawingObjects._size;
			int rowStart = start.Row;
			int columnStart = start.Column;
			int rowEnd = end.Row;
			int columnEnd = end.Column;
			if (length != 0)
			{
				DrawingObject[] array = _drawingObjects._innerArray;
				for (int i = 0; i < length; i++)
				{
					DrawingObject drawingObject = array[i];
					if (drawingObject._placement == Placement.FreeFloating || (onlyMove && drawingObject._placement == Placement.Move))
					{
						AnchorPoint startPoint, endPoint;
						drawingObject.GetAnchorPoints(out startPoint, out endPoint);
						if (checkIntercept)
						{
							if ((rowStart < startPoint.Row || (rowStart == startPoint.Row && (!checkPosition || start.RowOffset <= startPoint.RowOffset))) 
								&& (columnStart < startPoint.Column || (columnStart == startPoint.Column && (!checkPosition || start.ColumnOffset <= startPoint.ColumnOffset))) 
								&& (rowEnd > endPoint.Row || (rowEnd == endPoint.Row && (!checkPosition || end.RowOffset >= endPoint.RowOffset))) 
								&& (columnEnd > endPoint.Column || (columnEnd == endPoint.Column && (!checkPosition || end.ColumnOffset >= endPoint.ColumnOffset)))
								)
							{
								drawingObjects.Add(drawingObject);
							}
						}
						else
						{
							if (rowStart <= endPoint.Row && columnStart <= endPoint.Column && rowEnd >= startPoint.Row && columnEnd >= startPoint.Column)
							{
								drawingObjects.Add(drawingObject);
							}
						}
					}
				}
			}
			return drawingObjects;
		}

		/// <summary>
		/// Returns null when nothing is selected.
		/// </summary>
		public Shape[] GetProcessingDrawingObjects()
		{
			return GetProcessingDrawingObjects(false);
		}

		/// <summary>
		/// With a single selection, a picture being cropped is returned alone. A composite shape
		/// with selected children returns those children, unless ignoreUserShapes is set and the
		/// shape is a chart. In all other cases a copy of the selection is returned, sorted by
		/// ascending ZOrder when keepOrder is set.
		/// </summary>
		internal Shape[] GetProcessingDrawingObjects(bool keepOrder, bool ignoreUserShapes = false)
		{
			int length = selectedShapes._size;
			if (length != 0)
			{
				if (length == 1)
				{
					ShapeEditingData editingData = ShapeEditingData;
					if (editingData != null && editingData._editingType == ShapeEditingData.ShapeEditingType.CroppingPicture)
					{
						return new Shape[] { editingData._targetPicture };
					}

					var shape = selectedShapes._innerArray[0];
					if (!ignoreUserShapes || shape.Type != ShapeType.Chart)
					{
						var externalShape = shape as ICompositeShape;
						if (externalShape != null)
						{
							var selectedChilds = externalShape.GetSelectedChilds();
							if (selectedChilds != null)
								return selectedChilds;
						}
					}
				}

				var processingObjects = selectedShapes.ToArray();
				if (keepOrder)
				{
					Array.Sort(processingObjects, (shape1, shape2) => shape1.ZOrder - shape2.ZOrder);
				}
				return processingObjects;
			}

			return null;
		}

		public bool ContainsSelectedDrawingObjects
		{
			get
			{
				return selectedShapes._size != 0;
			}
		}

		/// <summary>
		/// Advances both the drawing name counter and the legacy name counter on every collision,
		/// so the two stay in step. The legacy counter wraps to 1024 and the drawing counter to 0;
		/// only the drawing counter is saved for the name that is returned.
		/// </summary>
		internal string GenerateBothDrawingLegacyUniqueName(DrawingObject drawingObject)
		{
			Shape shape = drawingObject as Shape;
			string prefix = (shape != null ? shape.GetPrefixName(ownerWorksheet) : ownerWorksheet._workbookSet.Localizer.GetLocalizedText("Custom Drawing Object", null)) + " ";

			uint num = _latestDrawingObjectNameIndex + 1;
			string drawingObjectName;
			while (true)
			{
				drawingObjectName = prefix + num.ToString(SpreadsheetHelper.InvariantCultureInfo);
				if (!drawingObjectsByName.ContainsKey(drawingObjectName))
				{
					break;
				}

				if (_latestLegacyObjectNameIndex == uint.MaxValue)
				{
					_latestLegacyObjectNameIndex = 1024u;
				}
				else
				{
					_latestLegacyObjectNameIndex++;
				}

				if (num == uint.MaxValue)
				{
					num = 0;
				}
				else
				{
					num++;
				}

			}
			_latestDrawingObjectNameIndex = num;
			return drawingObjectName;
		}

		internal string GenerateLegacyUniqueName(DrawingObject drawingObject)
		{
			return GenerateUniqueName(drawingObject, ref _latestLegacyObjectNameIndex, 1024u);
		}

		internal string GenerateDrawingUniqueName(DrawingObject drawingObject)
		{
			return GenerateUniqueName(drawingObject, ref _latestDrawingObjectNameIndex, 0);
		}

		/// <summary>
		/// Searches upward from latestDrawingObjectNameIndex + 1 for a number that is free as an id
		/// and whose name is free, both in this drawing and inside its charts. The number shown is
		/// reduced by drawingObjectNameStartIndex, so legacy number 1025 with start 1024 gives
		/// "&lt;prefix&gt; 1". The counter wraps to 0 after uint.MaxValue.
		/// </summary>
		internal string GenerateUniqueName(DrawingObject drawingObject, ref uint latestDrawingObjectNameIndex, uint drawingObjectNameStartIndex)
		{
			Worksheet worksheet = ownerWorksheet;
			Dictionary<string, DrawingObject> drawingObjectNames = drawingObjectsByName;
			Dictionary<uint, DrawingObject> drawingObjectIds = drawingObjectsById;
			string prefix;
			Shape shape = drawingObject as Shape;
			if (shape != null)
			{
				prefix = shape.GetPrefixName(worksheet);
			}
			else if (drawingObject is Charts.ChartObject)
			{
				prefix = worksheet._workbookSet.LanguagePackage.GetDisplayText(ShapeType.Chart);
			}
			else
			{
				prefix = worksheet._workbookSet.Localizer.GetLocalizedText("Custom Drawing Object", null);
			}
			prefix += " ";

			uint num = latestDrawingObjectNameIndex + 1;
			string drawingObjectName;
			while (true)
			{
				DrawingObject drawingObject2;
				if (!drawingObjectIds.ContainsKey(num) && !ExistDrawingObjectIdInChart(num, out drawingObject2))
				{
					drawingObjectName = prefix + (num - drawingObjectNameStartIndex).ToString(SpreadsheetHelper.InvariantCultureInfo);
					if (!drawingObjectNames.ContainsKey(drawingObjectName) && !ExistDrawingObjectInChart(drawingObjectName, out drawingObject2))
					{
						latestDrawingObjectNameIndex = num;
						break;
					}
				}

				if (num == uint.MaxValue)
				{
					num = 0;
				}
				else
				{
					num++;
				}
			}

			return drawingObjectName;
		}

		/// <summary>
		/// Looks inside every chart of this drawing, so ids stay unique across sheet shapes and
		/// chart user shapes. obj receives the shape that was found, or null.
		/// </summary>
		internal bool ExistDrawingObjectIdInChart(uint id, out DrawingObject obj)
		{
			int num = _chartObjects._size;
			Charts.ChartObject[] array2 = _chartObjects._innerArray;
			for (int i = 0; i < num; i++)
			{
				Charts.ChartObject chartObject = array2[i];
				Shape shape = chartObject.FindShape(id);
				obj = shape;
				if (shape != null)
				{
					return true;
				}
			}
			obj = null;
			return false;
		}

		internal bool ExistDrawingObjectInChart(string name, out DrawingObject obj)
		{
			int num = _chartObjects._size;
			Charts.ChartObject[] array = _chartObjects._innerArray;
			for (int i = 0; i < num; i++)
			{
				Charts.ChartObject chartObject = array[i];
				Shape shape = chartObject.FindShape(name);
				obj = shape;
				if (shape != null)
				{
					return true;
				}
			}
			obj = null;
			return false;
		}

		/// <summary>
		/// If the object belongs to another drawing, or to none, it is removed from that drawing,
		/// gets the new anchors and optional placement, has its name and id reset, and is added
		/// here. If it already lives here, its spatial-index entry is moved to the new anchors and
		/// a layout change is raised unless isRestoreData is set.
		/// </summary>
		internal void PlaceTo(DrawingObject drawingObject, ref AnchorPoint startAnchorPoint, ref AnchorPoint endAnchorPoint, bool isRestoreData = false, bool suppressAutolayout = false, Placement? placement = default)
		{
			WorksheetDrawing targetDrawing = drawingObject.WorksheetDrawing;
			if (this != targetDrawing)
			{
				if (targetDrawing != null)
				{
					targetDrawing.InvalidateLayout(drawingObject, true, false, true);
					Workbook targetWorkook = this.ownerWorksheet._workbook;
					if (targetWorkook != targetDrawing.ownerWorksheet._workbook)
					{
						// Objects that cross workbooks are told before removal, while they still
						// belong to their old drawing.
						drawingObject.OnBeforeMoveToOtherWorkbook(targetWorkook);
					}
					targetDrawing.Remove(drawingObject, false);
					ControlShape controlShape = drawingObject as ControlShape;
					if (controlShape != null)
					{
						targetDrawing._controlShapes.Remove(controlShape);
					}
				}
				drawingObject._startAnchorPoint = startAnchorPoint;
				drawingObject._endAnchorPoint = endAnchorPoint;
				if (placement.HasValue)
				{
					drawingObject._placement = placement.Value;
				}
				drawingObject.ResetNameId(true);
				Add(drawingObject, -1, false, true);
			}
			else
			{
				AnchorPoint oldStartAnchorPoint = drawingObject._startAnchorPoint;
				AnchorPoint oldEndAnchorPoint = drawingObject._endAnchorPoint;

				InvalidateLayout(drawingObject, true, false, true);
				drawingObject._startAnchorPoint = startAnchorPoint;
				drawingObject._endAnchorPoint = endAnchorPoint;
				Placement anchor = drawingObject._anchor;
				switch (anchor)
				{
					case Placement.MoveAndSize:
						switch (drawingObject._placement)
						{
							case Placement.MoveAndSize:
								// MoveAndSize objects are indexed over their whole anchor
								// rectangle, while Move objects are indexed by their start cell
								// alone, so the old entry must be removed with the same shape it
								// was inserted with.
								spatialIndex.Remove(oldStartAnchorPoint.Column, oldStartAnchorPoint.Row, oldEndAnchorPoint.Column, oldEndAnchorPoint.Row, ref drawingObject);
								spatialIndex.Insert(startAnchorPoint.Column, startAnchorPoint.Row, endAnchorPoint.Column, endAnchorPoint.Row, drawingObject);
								break;
							case Placement.Move:
								spatialIndex.Remove(oldStartAnchorPoint.Column, oldStartAnchorPoint.Row, oldStartAnchorPoint.Column, oldStartAnchorPoint.Row, ref drawingObject);
								spatialIndex.Insert(startAnchorPoint.Column, startAnchorPoint.Row, startAnchorPoint.Column, startAnchorPoint.Row, drawingObject);
								break;
						}
						break;
					case Placement.Move:
						if (drawingObject._placement == Placement.Move)
						{
							spatialIndex.Remove(oldStartAnchorPoint.Column, oldStartAnchorPoint.Row, oldStartAnchorPoint.Column, oldStartAnchorPoint.Row, ref drawingObject);
							spatialIndex.Insert(startAnchorPoint.Column, startAnchorPoint.Row, startAnchorPoint.Column, startAnchorPoint.Row, drawingObject);
						}
						break;
				}
				if (!isRestoreData)
				{
					drawingObject.OnLayoutChanged(false, suppressAutolayout);
				}
			}
		}

		/// <summary>
		/// Advances the drawing id and the legacy id together. The drawing id wraps to 2 and the
		/// legacy id to _minLegacyObjectId, and the loop continues until the drawing id is unused
		/// in this drawing.
		/// </summary>
		internal uint GenerateBothDrawingLegacyShapeId()
		{
			uint num = _lastestDrawingObjectId;
			do
			{
				if (num == uint.MaxValue)
				{
					num = 2u;
					if (_lastestLegacyObjectId == uint.MaxValue)
					{
						_lastestLegacyObjectId = _minLegacyObjectId;
					}
					else
					{
						_lastestLegacyObjectId++;
					}
				}
				else
				{
					num++;
					if (_lastestLegacyObjectId == uint.MaxValue)
					{
						_lastestLegacyObjectId = _minLegacyObjectId;
					}
					else
					{
						_lastestLegacyObjectId++;
					}
				}
			} while (drawingObjectsById.ContainsKey(num));
			return _lastestDrawingObjectId = num;
		}

		internal uint GenerateLegacyShapeId()
		{
			return _lastestLegacyObjectId = GenerateDrawingObjectId(_lastestLegacyObjectId, _minLegacyObjectId);
		}

		/// <summary>
		/// Once drawing ids reach the legacy range, new ids come from the legacy counter and both
		/// counters take the result.
		/// </summary>
		internal uint GenerateDrawingObjectId()
		{
			if (_lastestDrawingObjectId >= _minLegacyObjectId)
			{
				return _lastestDrawingObjectId = _lastestLegacyObjectId = GenerateDrawingObjectId(_lastestLegacyObjectId, _minLegacyObjectId);
			}
			return _lastestDrawingObjectId = GenerateDrawingObjectId(_lastestDrawingObjectId, 2u);
		}

		/// <summary>
		/// Returns the first id above latestDrawingObjectId that is unused in this drawing and in
		/// its charts, wrapping to minObjectId after uint.MaxValue. Callers store the returned
		/// value themselves.
		/// </summary>
		internal uint GenerateDrawingObjectId(uint latestDrawingObjectId, uint minObjectId)
		{
			uint num = latestDrawingObjectId + 1;
			while (true)
			{
				DrawingObject obj;
				if (!drawingObjectsById.ContainsKey(num) && !ExistDrawingObjectIdInChart(num, out obj))
				{
					break;
				}

				if (num == uint.MaxValue)
				{
					num = minObjectId;
				}
				else
				{
					num++;
				}
			}
			return latestDrawingObjectId = num;
		}

		public bool Active
		{
			get { return selectedShapes._size != 0; }
		}

		/// <summary>
		/// Names are looked up in shapeContainerName when it is given; each result goes into the
		/// shape selection in the same order.
		/// </summary>
		internal void Select(string[] drawingObjects, bool fireEvent = false, string shapeContainerName = null)
		{
			int len = drawingObjects.Length;
			Shape[] shapes = new Shape[len];
			for (int i = 0; i < len; i++)
			{
				shapes[i] = FindShape(drawingObjects[i], shapeContainerName);
			}
			Select(shapes, fireEvent, true);
		}

		internal void Select(Shape[] drawingObjects, bool fireEvent = false, bool notifyUI = true)
		{
			Shape[] _selectedObjs = this.selectedShapes._innerArray;
			// When the new selection holds the same shapes as the current one, the selection event
			// is suppressed, though the selection is still rebuilt.
			if (_selectedObjs.Length == drawingObjects.Length)
			{
				bool sameSelection = true;
				int num2 = _selectedObjs.Length;
				for (int i = 0; i < num2; i++)
				{
					if (Array.IndexOf(drawingObjects, _selectedObjs[i]) < 0)
					{
						sameSelection = false;
						break;
					}
				}
				if (sameSelection)
				{
					fireEvent = false;
				}
			}
			DeselectAll(fireEvent, notifyUI);
			for (int i = 0; i < drawingObjects.Length; i++)
			{
				// Each shape is selected without its own event, so at most one Selection event is
				// raised for the whole set.
				Select(drawingObjects[i], false, false, false, notifyUI);
			}
			UIManager uiManager = GetEventUIManager(ref fireEvent, null);
			if (fireEvent && uiManager != null)
			{
				uiManager.OnShapeChanged(Worksheet, new ShapeEventArgs(drawingObjects, ShapeChangeType.Selection));
			}
		}
	}
}
