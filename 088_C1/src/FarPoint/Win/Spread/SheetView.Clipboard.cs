using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Pastes the shapes on the clipboard into the sheet's worksheet (SheetView.AsWorksheet(), whose drawing holds
        /// them; the grid does not paint them), undoably through the control's undo manager.
        /// </summary>
        public void ClipboardPasteShape()
        {
            Parent.UndoManager.Execute(new ClipboardPasteShapeCommand((Worksheet)AsWorksheet()));
        }
    }
}
