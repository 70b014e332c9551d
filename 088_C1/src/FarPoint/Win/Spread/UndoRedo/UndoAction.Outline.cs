namespace FarPoint.Win.Spread.UndoRedo
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using CellRange = FarPoint.Win.Spread.Model.CellRange;
    using GroupActions = GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions;

    public abstract partial class UndoAction
    {
        /// <summary>
        /// The ribbon's outline buttons on the active sheet's first selection (the active cell without
        /// one), kept in the sheet's worksheet (the grid draws no outline): Group/Ungroup the selected
        /// columns when whole columns are selected, else its rows; ShowDetail/HideDetail expand or
        /// collapse the groups there; ClearOutline removes them. Null for ShowLevel (no level given).
        /// </summary>
        public static Action CreateOutlineAction(GroupActions action)
        {
            return action == GroupActions.ShowLevel ? null : new OutlineAction(action);
        }

        private sealed class OutlineAction : UndoAction
        {
            private readonly GroupActions action;
            private Command command;

            public OutlineAction(GroupActions action)
            {
                this.action = action;
            }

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
                Worksheet worksheet = (Worksheet)sheet.AsWorksheet();
                CellRange s = sheet.SelectionCount > 0 ? sheet.GetSelection(0) : new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
                int row2 = s.Row < 0 ? -1 : s.Row + s.RowCount - 1, column2 = s.Column < 0 ? -1 : s.Column + s.ColumnCount - 1;
                Command made;
                switch (action)
                {
                    case GroupActions.Group:
                    case GroupActions.Ungroup:
                        bool isColumn = s.Row < 0;
                        if ((isColumn ? s.Column : s.Row) < 0)
                            return;
                        made = new RowColumnActionsCommand(isColumn, worksheet, isColumn ? s.Column : s.Row, isColumn ? column2 : row2, action == GroupActions.Group);
                        break;
                    case GroupActions.ClearOutline:
                        made = RowColumnActionsCommand.ClearOutline(worksheet);
                        break;
                    default:
                        made = new RowColumnActionsCommand(worksheet, s.Row, s.Column, row2, column2, action == GroupActions.HideDetail);
                        break;
                }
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
