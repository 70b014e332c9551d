/*
 * Applies a worksheet zoom scale as an undoable command: SaveUndoStateCore records the current
 * scale, ExecuteCoreInternal writes the new one, and Undo writes the recorded scale back.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ZoomScaleActionCommand : Command
    {
        private int _zoomScale;
        private int _oldzoomScale;

        /// <summary>
        /// Clone Method of ZoomScaleActionCommand
        /// </summary>
        /// <returns></returns>
        public override Command Clone() { return this; }

        public ZoomScaleActionCommand(Worksheet worksheet, int zoomScale)
            : base(worksheet)
        {
            _zoomScale = zoomScale;
        }
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Worksheet worksheet = targetWorksheet;
            // Asking for the scale already shown counts as failure; on success the commandResult
            // passed in by reference is left as the caller set it.
            if (worksheet._view.ZoomScale != _zoomScale)
            {
                worksheet._view.ZoomScale = _zoomScale;
                // Compares the view's stored field with the request after setting it, so a value
                // the view does not end up keeping marks the command failed.
                if (worksheet._view._zoomScale != _zoomScale)
                {
                    commandResult = CommandResult.Failed;
                }
            }
            else
            {
                commandResult = CommandResult.Failed;
            }
            // On redo the result is replaced with a successful Scroll result, whatever the checks
            // above set.
            if (redo)
            {
                commandResult = new CommandResult(true, CommandActions.Scroll, targetWorksheet);
            }
        }
        public override CommandResult Undo(bool fireEvent)
        {
            Worksheet worksheet = targetWorksheet;
            worksheet.View.ZoomScale = _oldzoomScale;
            return new CommandResult(true, CommandActions.Scroll, targetWorksheet);
        }
        protected internal override void SaveUndoStateCore()
        {
            Worksheet worksheet = targetWorksheet;
            _oldzoomScale = worksheet.View.ZoomScale;
        }
    }
}
