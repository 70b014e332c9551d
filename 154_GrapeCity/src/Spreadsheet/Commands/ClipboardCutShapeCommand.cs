using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using System;

namespace GrapeCity.Spreadsheet.Commands
{
	/// <title>ClipboardCutShapeCommand</title>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class ClipboardCutShapeCommand : Command
	{
		ShapeActionsCommand _shapeCommand;

		Size _shapeChange;

		string[] _shapeNames;

		string _touchedChartShapeName;

		/// <summary>
		/// Creates and initializes a new instance of the ClipboardCutShapeCommand class.
		/// </summary>
		/// <param name="worksheet">An object representing the active worksheet.</param>
		public ClipboardCutShapeCommand(Worksheet worksheet)
			: base(worksheet)
		{
			Shape[] selectedShapes = null;
			if (worksheet.Drawing.ShapeEditingData != null && worksheet.Drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture)
			{
				// While a picture is being cropped, only that picture is cut, whatever else is
				// selected.
				selectedShapes = new[] { worksheet.Drawing.ShapeEditingData.TargetPicture };
			}
			else
			{
				selectedShapes = targetWorksheet.Drawing.GetProcessingDrawingObjects(true, false);
			}

			// Sorting fixes the order of the stored names, so every later lookup by name resolves
			// the shapes in the same sequence.
			Array.Sort(selectedShapes);

			// Shapes are kept by name rather than by reference, so redo after undo can find the
			// recreated objects again.
			_shapeNames = ShapeActionsCommand.GetDrawingObjectNames(selectedShapes);

			// For undo/redo. 
			var chart = selectedShapes[0].FindChartShape(false);
			// The chart name is kept so that shapes inside a chart can be resolved by name later.
			if (chart != null)
				_touchedChartShapeName = chart.Name;
		}

		/// <summary>
		/// Creates and initializes a new instance of the ClipboardCutShapeCommand class.
		/// </summary>
		/// <param name="worksheet">An object representing the active worksheet.</param>
		/// <param name="shapeChange">For a Shape, set the height or width to be reset.</param>
		public ClipboardCutShapeCommand(Worksheet worksheet, Size shapeChange)
			: this(worksheet)
		{
			_shapeChange = shapeChange;
		}

		/// <summary>
		/// Gets description of Cut button of ribbon.
		/// </summary>
		/// <returns>Command's text.</returns>
		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText(@"Action.Description.Cut");
		}

		/// <summary>
		/// Get drawing objects which has been cut out
		/// </summary>
		public DrawingObject[] GetLookupObjects()
		{
			var drawingObjects = _shapeCommand.GetDrawingObjects();
			return drawingObjects;
		}

		/// <summary>
		/// Clones the command.
		/// </summary>
		/// <returns>Cloned command.</returns>
		public override Command Clone()
		{
			return new ClipboardCutShapeCommand(targetWorksheet);
		}

		internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
		{
			var shapes = ShapeActionsCommand.GetDrawingObjects(targetWorksheet, _shapeNames, _touchedChartShapeName);
			// On a chart sheet, any chart in the set fails the whole command before anything is
			// stopped, copied or deleted.
			if (this.Worksheet.Type == WorksheetType.Chart)
			{
				foreach (var shape in shapes)
				{
					if (shape.Type == ShapeType.Chart)
					{
						commandResult.Success = false;
						return;
					}
				}
			}

			if (targetWorksheet.Drawing.ShapeEditingData != null && targetWorksheet.Drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture)
			{
				targetWorksheet.Drawing.StopCropping(true);
			}

            Worksheet sheet = (Worksheet)_shapeCommand.Worksheet;
		
				// The copy must run before the delete, while the objects still exist on the sheet.
				ClipboardCopyShapeCommand.CopyDrawingObjects2Clipboard(sheet, shapes);
				_shapeCommand.ExecuteCoreInternal(ref commandResult, redo);
	
		}

		/// <summary>
		/// Undoes the actions of this command instance.
		/// </summary>
		/// <param name="fireEvent">Indicates whether to fire the Commands.Command.Executed event.</param>
		/// <returns>A Commands.CommandResult object representing the result of the command execution.</returns>
		public override CommandResult Undo(bool fireEvent = true)
		{
			// Undo is handed entirely to the delete command built in SaveUndoStateCore, so that
			// method must have run first.
			var commandResult = _shapeCommand.UndoInternal();

			return commandResult;
		}

		/// <summary>
		/// Saves state for undo.
		/// </summary>
		protected internal override void SaveUndoStateCore()
		{
			var shapes = ShapeActionsCommand.GetDrawingObjects(targetWorksheet, _shapeNames, _touchedChartShapeName);

			// The removal itself is a Delete action built from the shapes as they are now,
			// carrying the size change given to the constructor.
			_shapeCommand = ShapeActionsCommand.Create(shapes, ShapeActionsCommand.Actions.Delete, false, _shapeChange);
			_shapeCommand.Worksheet = targetWorksheet;
			_shapeCommand.SaveUndoState();
		}

		/// <summary>
		/// Form controls can always be exported as a picture. Slicers can be exported unless the
		/// target container is a chart. Everything else, including objects that are not a Shape,
		/// returns false.
		/// </summary>
		internal static bool CanExportAsPicture(DrawingObject drawingObject, Shape targetContainer = null)
		{
			var shape = drawingObject as Shape;
			if (shape != null)
			{
				switch (shape.Type)
				{
					case ShapeType.FormControl:
						return true;
					case ShapeType.Slicer:
						return targetContainer == null || targetContainer.Type != ShapeType.Chart;
				}
			}
			return false;
		}

	}
}
