namespace FarPoint.Win.Spread.UndoRedo
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;

    public abstract partial class UndoAction
    {
        /// <summary>
        /// The ribbon's Insert with no direction, on the active sheet's selections (its worksheet's
        /// follow them), kept in the sheet's worksheet: whole rows or columns for a selection of them,
        /// else the cells shifted down (ClipboardInsertCommand's choice). Undo deletes them again.
        /// </summary>
        public static Action CreateClipboardInsertAction()
        {
            return new ClipboardInsertAction();
        }

        private sealed class ClipboardInsertAction : UndoAction
        {
            private Command command;

            public override void PerformAction(object sender)
            {
                if (command != null)
                {
                    command.Redo(null);
                    return;
                }
                SheetView sheet = (sender as SpreadView)?.Sheet;
                if (sheet == null)
                    return;
                IWorksheet worksheet = sheet.AsWorksheet();
                Command made = ClipboardInsertCommand.InsertCells(worksheet, 0, 0, worksheet, ManipulationOptions.All, false, InsertShiftDirection.Default, false);
                if (made.Execute().Success)
                    command = made;
            }

            public override bool Undo(object sender)
            {
                return command != null && command.Undo().Success;
            }
        }
    }
}
