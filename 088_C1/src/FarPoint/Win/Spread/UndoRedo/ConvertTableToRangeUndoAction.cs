using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// The ribbon's Convert to Range: the sheet's table (held by its worksheet, SheetView.AsWorksheet())
    /// becomes plain cells, its values and formats kept; undo makes the table again. The table is found
    /// by name when the action runs.
    /// </summary>
    public class ConvertTableToRangeUndoAction : UndoAction
    {
        private readonly RalraNo spread;
        private readonly SheetView sheet;
        private readonly string tableName;
        private TableActionsCommand command;

        public ConvertTableToRangeUndoAction(RalraNo spread, SheetView sheet, string tableName)
        {
            this.spread = spread;
            this.sheet = sheet;
            this.tableName = tableName;
        }

        public override void PerformAction(object sender)
        {
            Table table = ((Worksheet)sheet.AsWorksheet()).Tables[tableName];
            if (table == null)
                return;
            command = new TableActionsCommand(table);
            command.Execute();
            spread?.Invalidate();
        }

        public override bool Undo(object sender)
        {
            if (command == null)
                return false;
            bool done = command.Undo(true).Success;
            command = null;
            spread?.Invalidate();
            return done;
        }
    }
}
