/*
 * Handles the Esc key for selected drawing objects. The static factory builds a command that
 * records the active sheet and its selected shapes when it is created. Running it first asks a
 * single selected chart to drop its selected chart element. The chart can be selected directly or
 * be the lone selected child of a group. All drawing objects are deselected only when that request
 * returns false or no such chart exists. Each recorded shape is then invalidated for repaint if a
 * UI manager is attached.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Provides methods for working with shape commands.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ShapeCommand : Command
    {
        /// <summary>
        /// Handles the Esc keypress event.
        /// </summary>
        /// <param name="workbook">The <see cref="IWorkbook"/> representing the workbook.</param>
        /// <returns>The <see cref="Command"/> object.</returns>
        public static ShapeCommand Esc(IWorkbook workbook)
        {
            // The selection is read in the constructor, so the command acts on the shapes selected
            // at creation, not at execution.
            var command = new ShapeEscCommand(workbook);
            return command;
        }
    }

    internal class ShapeEscCommand : ShapeCommand
    {
        private Shape[] _shapes;

        internal ShapeEscCommand(IWorkbook workbook)
        {
            _workbook = (Workbook)workbook;
            targetWorksheet = _workbook.ActiveSheet;
            _shapes = targetWorksheet._drawing.SelectedDrawingObjects;
        }

        public override UndoSupport UndoSupport
        {
            // Always reports no undo support; the setter still stores the value in the base.
            get => UndoSupport.None;
            set => base.UndoSupport = value;
        }
        
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // With no selected shapes there is nothing to deselect or repaint.
            if (_shapes == null || _shapes.Length == 0) return;

            var worksheet = (Worksheet)Worksheet;
            var drawing = worksheet.Drawing;
            var workbookSet = worksheet._workbookSet;
            bool doDeselect = true;
            // With two or more shapes, no chart check is made and everything is deselected.
            if (_shapes.Length == 1)
            {
                ChartObject chart = null;
                if (_shapes[0] is GroupShape)
                {
                    var groupShape = (GroupShape)_shapes[0];
                    var childs = groupShape.GetSelectedChilds();
                    if (childs.Length == 1 && childs[0].Type == ShapeType.Chart)
                        chart = (ChartObject)((GraphicFrame)childs[0]).GraphicObject;
                }
                else
                {
                    if (_shapes[0].Type == ShapeType.Chart)
                        chart = (ChartObject)((GraphicFrame)_shapes[0]).GraphicObject;
                }

                // A true result keeps the shape selected and skips the full deselect.
                if (chart != null)
                    doDeselect = !chart.DeselectChartElement();
            }

            if (doDeselect)
               drawing.Deselect(null, false, true, true);
            if (workbookSet._isUIManagerAttached)
            {
                // Runs even after deselection, so every recorded shape is redrawn.
                for (int i = 0; i < _shapes.Length; i++)
                    workbookSet.UIManager.Invalidate(worksheet, _shapes[i]);
            }
        }
    }
}
