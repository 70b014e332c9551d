/*
 * Builds ShapeActionsCommand instances for shape edits on a worksheet drawing and supports their
 * execution. Static factories and constructors record the action kind and its parameters. They
 * keep the affected shapes by name (EditingShapeNames or _drawingObjectName), together with the
 * name of any enclosing chart shape, rather than holding the shapes themselves. At execution
 * GetDrawingObjects turns those names back into live shapes, searching inside the container when
 * one was recorded. BeforeExecute uses that lookup for lock checks and stops any picture cropping
 * first, and ToString maps the action kind to a localized undo description.
 */
using GcDrawing = GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands
{
	public partial class ShapeActionsCommand : Command
	{
		/// <summary>
		/// Targets only this one shape, and takes the worksheet from the shape's own
		/// WorksheetDrawing.
		/// </summary>
		public static ShapeActionsCommand RemoveHyperlinks(Shape shape)
		{
			return new ShapeActionsCommand(shape, Actions.RemoveHyperLinks, shape.WorksheetDrawing.Worksheet);
		}
		/// <summary>
		/// The rectangles are stored as given, with no checks: the current shape bounds in
		/// shapeRect, the current source image area in endRect, and the requested ones in newRect
		/// and newSourceImageRect.
		/// </summary>
		public static ShapeActionsCommand Crop(Picture croppingPicture, GcDrawing.Rectangle shapeRect, GcDrawing.Rectangle sourceImageRect, GcDrawing.Rectangle newShapeRect, GcDrawing.Rectangle newSourceImageRect, bool horizontalFlip)
		{
			Worksheet worksheet = croppingPicture.WorksheetDrawing.Worksheet;
			var result = new ShapeActionsCommand(croppingPicture, Actions.CropPicture, worksheet)
			{
				shapeRect = shapeRect,
				endRect = sourceImageRect,
				newRect = newShapeRect,
				newSourceImageRect = newSourceImageRect,
				flipHorizontal = horizontalFlip
			};
			return result;
		}


		/// <summary>
		/// All shapes get the same AutoShapeType; the arrowhead styles are optional, and null is
		/// stored as is.
		/// </summary>
		public static ShapeActionsCommand ChangeType(
			Shape[] drawingObjects,
			AutoShapeType type,
			GcDrawing.ArrowheadStyle? beginArrowheadStyle = null,
			GcDrawing.ArrowheadStyle? endArrowheadStyle = null)
		{
			var result = new ShapeActionsCommand(drawingObjects, Actions.ChangeType);
			result.autoShapeType = type;
			result.beginArrowheadStyle = beginArrowheadStyle;
			result.endArrowheadStyle = endArrowheadStyle;
			return result;
		}

		/// <summary>
		/// Each command sets one dimension only: a width change fills boundsWidth, otherwise
		/// boundsHeight, and the flag itself is kept in isPicture.
		/// </summary>
		public static ShapeActionsCommand ChangeSize(Shape[] drawingObjects, bool isWidthChange, double value)
		{
			var result = new ShapeActionsCommand(drawingObjects, Actions.SetSize);
			result.isPicture = isWidthChange;
			if (isWidthChange)
			{
				result.boundsWidth = value;
			}
			else
			{
				result.boundsHeight = value;
			}
			return result;
		}


		public static ShapeActionsCommand ChangePlacement(Shape[] drawingObjects, Placement value)
		{
			var result = new ShapeActionsCommand(drawingObjects, Actions.SetPlacement);
			result.placement = value;
			return result;
		}


		public static ShapeActionsCommand RerouteConnectors(Shape[] drawingObjects)
		{
			var result = new ShapeActionsCommand(drawingObjects, Actions.RerouteConnectors);
			return result;
		}

		/// <summary>
		/// Array.Sort reorders the caller's array in place using the shapes' default comparison, so
		/// the caller also sees the sorted order afterwards.
		/// </summary>
		public static ShapeActionsCommand ZOrder(Shape[] drawingObjects, ZOrderCommand zOrderCommand)
		{
			Array.Sort(drawingObjects);
			var result = new ShapeActionsCommand(drawingObjects, Actions.ZOrder);
			result.zOrderCommand = zOrderCommand;
			return result;
		}
		/// <summary>
		/// Sorts the caller's array in place before recording it, as ZOrder does.
		/// </summary>
		public static ShapeActionsCommand Align(Shape[] drawingObjects, AlignCommand alignCommand)
		{
			Array.Sort(drawingObjects);
			var result = new ShapeActionsCommand(drawingObjects, Actions.Align);
			result.alignCommand = alignCommand;
			return result;
		}
		public static ShapeActionsCommand Distribute(Shape[] shape, bool horizontal)
		{
			var result = new ShapeActionsCommand(shape, Actions.Distribute);
			result.horizontal = horizontal;
			return result;
		}
		/// <summary>
		/// Builds a Rotate command for the rotatable shapes only. The loop looks for the first
		/// shape whose CanRotate is false. When it finds one at index i, it copies the i shapes
		/// before it, skips that shape, appends only the later rotatable ones and stops. Example:
		/// four shapes where indices 1 and 3 cannot rotate leave shapes 0 and 2. If every shape can
		/// rotate, the array is used unchanged. The worksheet comes from the first element, so the
		/// input must not be empty.
		/// </summary>
		public ShapeActionsCommand(Shape[] drawingObjects, double rotationOffset, bool isRightToLeft = false) : this(drawingObjects[0].WorksheetDrawing.Worksheet)
		{
			int count;
			int i;
			Shape parent;
			for (i = 0, count = drawingObjects.Length; i < count; i++)
			{
				if (!drawingObjects[i].CanRotate)
				{
					// A capacity of count - 1 is enough because the current shape is always
					// dropped. The prefix is written straight into _innerArray, with _size set to
					// match, instead of being added one element at a time.
					DynamicArray<Shape> shapes = new DynamicArray<Shape>(count - 1);
					Array.Copy(drawingObjects, 0, shapes._innerArray, 0, i);
					shapes._size = i;
					i++;
					for (; i < count; i++)
					{
						if (drawingObjects[i].CanRotate)
						{
							shapes.Add(drawingObjects[i]);
						}
					}
					drawingObjects = shapes.ToArray();
					break;
				}
			}
			EditingShapeNames = GetDrawingObjectNames(drawingObjects);
			actionType = Actions.Rotate;
			offsetX = rotationOffset;
			flipHorizontal = isRightToLeft;
			// When no shape can rotate, the array is empty and no container is recorded. Otherwise
			// the container comes from the first remaining shape, and a legacy shape never gets
			// one.
			parent = drawingObjects.Length == 0 || drawingObjects[0].IsLegacy ? null : drawingObjects[0].FindChartShape(false);
			if (parent != null) _shapeContainerName = parent.Name;
		}

		/// <summary>
		/// The active shape, or the first shape when it is null, supplies the worksheet, the
		/// primary name and the container. The horizontal and vertical changes go to
		/// horizontalChange and startTop, and zoomFactor goes to rotationAngle.
		/// </summary>
		public ShapeActionsCommand(Shape activeDrawingObject, Shape[] drawingObjects, ResizeAnchor resizeAnchor, double horizontal, double vertical, bool inflate, bool autolayout, bool flipHorizontal = false, double zoomFactor = 1.0) : this((activeDrawingObject ?? drawingObjects[0]).WorksheetDrawing.Worksheet)
		{
			actionType = Actions.Resize;
			_drawingObjectName = (activeDrawingObject ?? drawingObjects[0])._cNvPr._name;
			EditingShapeNames = GetDrawingObjectNames(drawingObjects);
			this.resizeAnchor = resizeAnchor;
			horizontalChange = horizontal;
			startTop = vertical;
			this.inflate = inflate;
			autoLayout = autolayout;
			this.flipHorizontal = flipHorizontal;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject ?? drawingObjects[0]);
			rotationAngle = zoomFactor;
		}

		/// <summary>
		/// Chart element shapes go to ChartActionsCommand. For any other shape, the drawing's whole
		/// processing set is moved, not only the active shape, using the size's Width and Height as
		/// the offsets.
		/// </summary>
		public static Command Move(Shape activeDrawingObject, GcDrawing.Size movedDistance, bool duplicate)
		{
			var drawing = activeDrawingObject.Root.WorksheetDrawing;
			var worksheet = drawing.Worksheet;
			if (activeDrawingObject is ChartElementShape)
			{
				return ChartActionsCommand.MoveElement(activeDrawingObject, movedDistance);
			}
			var drawingObjects = drawing.GetProcessingDrawingObjects();
			return new ShapeActionsCommand(drawingObjects, movedDistance.Width, movedDistance.Height, duplicate);

		}

		/// <summary>
		/// Chart element shapes go to ChartActionsCommand. Otherwise the resize covers the
		/// drawing's whole processing set, with the active shape as the primary one.
		/// </summary>
		public static Command Resize(Shape activeDrawingObject, ResizeAnchor resizeAnchor, GcDrawing.Size resizeRatio, bool inflated, bool autoLayout)
		{
			var drawing = activeDrawingObject.Root.WorksheetDrawing;
			var worksheet = drawing.Worksheet;
			if (activeDrawingObject is ChartElementShape)
			{
				return ChartActionsCommand.ResizeElement(activeDrawingObject, resizeAnchor, resizeRatio);
			}
			var drawingObjects = drawing.GetProcessingDrawingObjects();
			var rect = drawing.GetRectangleFromAnchorPoints(null, activeDrawingObject, false, true, 1.0);

			// resizeRatio is a fraction of the rectangle computed for the active shape, scaled
			// here into an absolute change: a width of 200 and a ratio of 0.1 give 20. A
			// zero-sized side cannot be scaled, so the ratio itself is used as the change.
			var horizontal = rect.Width == 0 ? resizeRatio.Width : resizeRatio.Width * rect.Width;
			var vertical = rect.Height == 0 ? resizeRatio.Height : resizeRatio.Height * rect.Height;

			return new ShapeActionsCommand(activeDrawingObject, drawingObjects, resizeAnchor, horizontal, vertical, inflated, autoLayout);
		}

		/// <summary>
		/// Records only names and indices: the connector, the target shape by name, the connection
		/// site index on that shape and the direction. targetWorksheet is set explicitly here from
		/// the connector.
		/// </summary>
		public ShapeActionsCommand(ConnectionShape connector, Shape targetShapeConnection, int connectionSiteIndex, ConnectorDirection connectAnchor) : this(connector.WorksheetDrawing.Worksheet)
		{
			this.targetWorksheet = connector.WorksheetDrawing.Worksheet;
			actionType = Actions.Connector;
			_drawingObjectName = connector._cNvPr._name;
			connectionTargetName = targetShapeConnection.Name;
			this.connectionSiteIndex = connectionSiteIndex;
			this.connectAnchor = connectAnchor;
			_shapeContainerName = GetContainerShapeName(connector);
		}
		
		/// <summary>
		/// Describes one adjustment handle of one shape, chosen by HandleIndex, and carries two new
		/// values for it.
		/// </summary>
		public ShapeActionsCommand(
			Shape activeDrawingObject,
			int shapeAdjustHandleIndex,
			double shapeAdjustHandleFirstValue,
			double shapeAdjustHandleSecondValue) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			actionType = Actions.AdjustHandles;
			adjustHandleFirstValue = shapeAdjustHandleFirstValue;
			adjustHandleSecondValue = shapeAdjustHandleSecondValue;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			HandleIndex = shapeAdjustHandleIndex;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}

		//Used for move and move copy
		public ShapeActionsCommand(
			Shape[] drawingObjects,
			double horizontal,
			double vertical,
			bool duplicate = false,
			bool isRightToLeft = false,
			double zoomFactor = 1.0) : this(drawingObjects[0].WorksheetDrawing.Worksheet)
		{
			// duplicate selects MoveCopy instead of Move. The offsets go to horizontalChange and
			// startTop, zoomFactor goes to rotationAngle, and the container is taken from the
			// first shape, so the array must not be empty.
			actionType = duplicate ? Actions.MoveCopy : Actions.Move;
			EditingShapeNames = GetDrawingObjectNames(drawingObjects);
			horizontalChange = horizontal;
			startTop = vertical;
			flipHorizontal = isRightToLeft;
			_shapeContainerName = GetContainerShapeName(drawingObjects[0]);
			rotationAngle = zoomFactor;
		}

		public ShapeActionsCommand(
			Shape activeDrawingObject,
			FreeFormNode addingNode,
			int pathIndex,
			int beforeNodeIndex,
			int afterNodeIndex,
			GcDrawing.Size shapeChange = default) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// The new node is placed between beforeNodeIndex and afterNodeIndex, with
			// EditingPathIndex set to -1. shapeChange defaults to a zero size.
			actionType = Actions.AddNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingNode = addingNode;
			EditingNodeIndex = pathIndex;
			this.beforeNodeIndex = beforeNodeIndex;
			this.afterNodeIndex = afterNodeIndex;
			EditingPathIndex = -1;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}
		public ShapeActionsCommand(
			Shape activeDrawingObject,
			int pathIndex,
			int nodeIndex,
			GcDrawing.Size shapeChange = default) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// Records a node deletion for one shape, with an optional shift of the shape in
			// parentLocationDelta.
			actionType = Actions.DeleteEditingNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingNodeIndex = pathIndex;
			EditingPathIndex = nodeIndex;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}

		public ShapeActionsCommand(
			Shape activeDrawingObject,
			int pathIndex,
			int nodeIndex,
			AdjustEditingShapeTypes adjustPointType,
			EditingType editingType,
			GcDrawing.Size shapeChange = default) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// Changes a node's point type and records the editing type as well.
			actionType = Actions.AdjustEditingNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingNodeIndex = pathIndex;
			EditingPathIndex = nodeIndex;
			this.adjustPointType = adjustPointType;
			this.editingType = editingType;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}

		public ShapeActionsCommand(
			Shape activeDrawingObject,
			int pathIndex,
			int nodeIndex,
			AdjustEditingShapeTypes adjustPointType,
			GcDrawing.Size shapeChange = default) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// Same as the overload above, except that editingType is not set.
			actionType = Actions.AdjustEditingNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingNodeIndex = pathIndex;
			EditingPathIndex = nodeIndex;
			this.adjustPointType = adjustPointType;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}

		public ShapeActionsCommand(Shape activeDrawingObject,
			int pathIndex,
			int beforeNodeIndex,
			int afterNodeIndex,
			AdjustEditingShapeTypes adjustPointType,
			SegmentType segmentType,
			GcDrawing.Size shapeChange = default) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// Targets the segment between beforeNodeIndex and afterNodeIndex, so EditingPathIndex
			// is -1 as in the add-node case. The new SegmentType and point type are recorded with
			// it.
			actionType = Actions.AdjustEditingNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingNodeIndex = pathIndex;
			this.beforeNodeIndex = beforeNodeIndex;
			this.afterNodeIndex = afterNodeIndex;
			EditingPathIndex = -1;
			this.segmentType = segmentType;
			this.adjustPointType = adjustPointType;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
		}

		public ShapeActionsCommand(
			Shape activeDrawingObject,
			int pathIndex,
			int nodeIndex,
			GcDrawing.Size nodeChange,
			GcDrawing.Size shapeChange,
			AdjustEditingShapeTypes adjustNodeType,
			double zoomFactor = 1.0) : this(activeDrawingObject.WorksheetDrawing.Worksheet)
		{
			// A node drag: the node's movement goes to horizontalChange and startTop, and the
			// shape's own shift goes to parentLocationDelta. zoomFactor is kept in rotationAngle,
			// as in the move and resize constructors.
			actionType = Actions.AdjustEditingNode;
			_drawingObjectName = activeDrawingObject._cNvPr._name;
			EditingPathIndex = nodeIndex;
			EditingNodeIndex = pathIndex;
			horizontalChange = nodeChange.Width;
			startTop = nodeChange.Height;
			adjustPointType = adjustNodeType;
			parentLocationDelta = shapeChange;
			_shapeContainerName = GetContainerShapeName(activeDrawingObject);
			rotationAngle = zoomFactor;
		}

		/// <summary>
		/// Returns the name of the chart shape that encloses the shape. Legacy shapes and shapes
		/// outside any chart give an empty string, which the static GetDrawingObjects treats as a
		/// search of the whole drawing.
		/// </summary>
		static string GetContainerShapeName(DrawingObject shape)
		{
			var container = shape.IsLegacy ? null : shape.FindChartShape(false);
			if (container == null) return string.Empty;
			return container.Name;
		}

		/// <summary>
		/// Returns this same instance, so a clone shares all recorded state with the original.
		/// </summary>
		public override Command Clone()
		{
			return this;
		}

		/// <summary>
		/// Null input gives null, not an empty array. Otherwise there is one name per shape, in
		/// input order, and empty input gives an empty array.
		/// </summary>
		internal static string[] GetDrawingObjectNames<T>(T[] drawingObjects) where T : DrawingObject
		{
			if (drawingObjects == null)
			{
				return null;
			}
			int length = drawingObjects.Length;
			string[] names = new string[length];
			for (int i = 0; i != length; i++)
			{
				names[i] = drawingObjects[i]._cNvPr._name;
			}
			return names;
		}

		/// <summary>
		/// Resolves the recorded names to live shapes. For Add and Delete, the first lookup is
		/// cached in cachedShapes and reused on later calls, and the names argument is ignored. For
		/// other actions each call looks the shapes up again from the given names or
		/// EditingShapeNames, returning null when both are null. When targetWorksheet is null,
		/// these actions use cachedShapes instead.
		/// </summary>
		internal Shape[] GetDrawingObjects(string[] names = null, bool onlyExecutable = false)
		{
			Shape[] drawingObjects;
			switch (actionType)
			{
				case Actions.Delete:
				case Actions.Add:
					{
						if (cachedShapes == null)
						{
							cachedShapes = GetDrawingObjects(targetWorksheet, EditingShapeNames, _shapeContainerName);
						}
						drawingObjects = cachedShapes;
					}
					break;
				default:
					{
						if (targetWorksheet != null)
						{
							if (names == null)
							{
								names = EditingShapeNames;
								if (names == null)
								{
									return null;
								}
							}
							drawingObjects = GetDrawingObjects(targetWorksheet, names, _shapeContainerName);
						}
						else
						{
							drawingObjects = cachedShapes;
						}
					}
					break;
			}

			// With onlyExecutable set, the result is narrowed by GetShapesForStyleFormat, which is
			// passed PreserveUserData.
			if (onlyExecutable && drawingObjects != null)
			{
				drawingObjects = GetShapesForStyleFormat(drawingObjects, PreserveUserData);
			}
			return drawingObjects;
		}

		/// <summary>
		/// Names that no longer resolve are skipped, so the result can be shorter than names. Null
		/// comes back when names is null or when nothing resolves, never an empty array.
		/// </summary>
		internal static Shape[] GetDrawingObjects(Worksheet worksheet, string[] names, string shapeContainerName)
		{
			if (names == null) return null;
			var drawing = worksheet.Drawing;
			// An empty container name means the whole drawing is searched. Otherwise the search is
			// limited to the composite shape with that name; when no such composite shape exists,
			// container is null and the whole drawing is searched again.
			var container = string.IsNullOrEmpty(shapeContainerName) ? null : drawing.FindShape(shapeContainerName, false) as ICompositeShape;
			var length = names.Length;
			var result = new DynamicArray<Shape>(0);
			Shape shape;
			var isChart = worksheet.Type == _WorksheetType.Chart;
			for (int i = 0; i != length; i++)
			{
				shape = GetShape(drawing, names[i], container);
				if (shape != null)
				{
					result.Add(shape);
				}
				else if (isChart)
				{
					shape = drawing.FindShape(names[i], false);
					if (shape != null && shape.IsLegacy)
					{
						result.Add(shape);
					}
				}
			}
			if (result._size == 0) return null;
			return result.ToArray();
		}

		/// <summary>
		/// With no container the drawing searches all its shapes; otherwise only the children of
		/// the composite container are searched.
		/// </summary>
		internal static Shape GetShape(WorksheetDrawing worksheetDrawing, string name, ICompositeShape shapeContainer)
		{
			if (shapeContainer == null)
			{
				return worksheetDrawing.FindShape(name, false);
			}
			return WorksheetDrawing.FindShapeInsideCompositeShape(shapeContainer, name);
		}


		/// <summary>
		/// Insert actions stop cropping; on redo they return CreateExecutionResult directly instead
		/// of continuing. Resize, Rotate and the grouping actions stop cropping before the common
		/// path. Move, MoveCopy and SetSize fail when CheckUnlocked finds a locked shape.
		/// </summary>
		protected internal override CommandResult BeforeExecute(bool redo)
		{
			switch (actionType)
			{
				case Actions.Add:
				case Actions.AddPicture:
				case Actions.InsertWordArt:
					targetWorksheet._drawing.StopCropping(true);
					if (redo)
					{
						return CreateExecutionResult();
					}
					return base.BeforeExecute(redo);
				case Actions.Resize:
				case Actions.Rotate:
				case Actions.Group:
				case Actions.Ungroup:
				case Actions.ReGroup:
					targetWorksheet._drawing.StopCropping(true);
					break;
				case Actions.Move:
				case Actions.MoveCopy:
				case Actions.SetSize:
					if (!CheckUnlocked())
					{
						return CommandResult.Failed;
					}
					break;
				// On first execution, a delete on a chart sheet fails when the only cached shape
				// is the chart itself, and on other sheets a locked shape blocks it. Redo skips
				// both checks, but cropping is always stopped.
				case Actions.Delete:
					{
						if (!redo)
						{
							if (targetWorksheet.Type == _WorksheetType.Chart)
							{
								if (cachedShapes.Length == 1 && cachedShapes[0].Type == ShapeType.Chart)
								{
									return CommandResult.Failed;
								}
							}
							else
							{
								if (!CheckUnlocked())
								{
									return CommandResult.Failed;
								}
							}
						}
						targetWorksheet._drawing.StopCropping(true);
					}
					break;
			}
			var shapes = GetDrawingObjects();
			if (shapes != null)
			{
				for (int i = 0; i < shapes.Length; i++)
				{
					if (shapes[i].Type == ShapeType.Chart)
					{
						var chart = (((GraphicFrame)shapes[i]).GraphicObject as ChartObject);
					}
				}
			}
			return base.BeforeExecute(redo);
		}

		/// <summary>
		/// Writes through the ref parameters. _selectedShapes receives the names of the drawing's
		/// processing shapes in order, and both outputs are left untouched when there are none.
		/// </summary>
		internal static void BackupSelectedShapes(Worksheet worksheet, ref string _selectedContainerName, ref string[] _selectedShapes, string _shapeContainerName)
		{
			var drawing = worksheet._drawing;
			var drawingObjects = drawing.GetProcessingDrawingObjects();
			if (drawingObjects != null)
			{
				var count = drawingObjects.Length;
				_selectedShapes = new string[count];
				for (var i = 0; i < count; i++)
				{
					_selectedShapes[i] = drawingObjects[i].Name;
				}
				if (count > 0)
				{
					// The container name is copied only when something is selected and, on a chart
					// sheet, the first selected object is a GraphicFrame. It is cleared again when
					// it equals the first backed-up name, so a selected container is not recorded
					// as its own container.
					if (drawing.SelectedDrawingObjectCount > 0)
					{
						if (worksheet.Type != _WorksheetType.Chart || drawing.SelectedDrawingObjects[0] is GraphicFrame)
						{
							_selectedContainerName = _shapeContainerName;
						}
					}
					if (_selectedContainerName == _selectedShapes[0])
					{
						_selectedContainerName = null;
					}
				}
			}
		}
		/// <summary>
		/// Only UI actions on a sheet that does not allow DrawingObjects edits are checked. Then
		/// any locked shape among EditingShapeNames fails the whole command.
		/// </summary>
		private bool CheckUnlocked()
		{
			if (IsUIAction && !targetWorksheet.Allows(WorksheetLocks.DrawingObjects))
			{
				foreach (var shape in GetDrawingObjects(EditingShapeNames))
				{
					if (shape.Locked)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Any action not listed, and ZOrder with a command other than the four handled ones, falls
		/// back to base.ToString.
		/// </summary>
		public override string ToString()
		{
			switch (actionType)
			{
				case Actions.AddPicture:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Picture", null);
				case Actions.Add:
				case Actions.InsertWordArt:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Shape", null);
				case Actions.Delete:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Clear");
				case Actions.RotateClockwise:
				case Actions.RotateCounterclockwise:
				case Actions.RotateClockwisePrecise:
				case Actions.RotateCounterclockwisePrecise:
				case Actions.RotateClockwise90Degrees:
				case Actions.RotateCounterclockwise90Degrees:
				case Actions.Rotate_180:
				case Actions.Rotate:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Rotate");
				case Actions.Resize:
				case Actions.SetSize:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Resize");
				case Actions.Move:
				case Actions.MoveUp:
				case Actions.MoveDown:
				case Actions.MoveLeft:
				case Actions.MoveRight:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Move");
				case Actions.MoveCopy:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Duplicate");
				case Actions.SetAsDefaultShape:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.SetDefaults");
				case Actions.Group:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Group");
				case Actions.Ungroup:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Ungroup");
				case Actions.ReGroup:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.ReGroup");
				case Actions.Align:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Align");
				case Actions.HorizontalFlip:
				case Actions.VerticalFlip:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Flip");
				case Actions.ZOrder:
					{
						switch (zOrderCommand)
						{
							case ZOrderCommand.BringToFront:
								return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.BringToFront");
							case ZOrderCommand.BringForward:
								return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.BringForward");
							case ZOrderCommand.SendBackward:
								return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.SendBackward");
							case ZOrderCommand.SendToBack:
								return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.SendToBack");
						}
					}
					break;
				case Actions.EditName:
				case Actions.FormatShape:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.Format");
				case Actions.EditText:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.EditText");
				case Actions.EditFormula:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.EditFormula");
				case Actions.ChangeType:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ShapeFormat.ChangeType");
				case Actions.Camera:
					return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Camera");
			}
			return base.ToString();
		}
	}
}
