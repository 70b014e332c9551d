/*
 * Sets the totals-row calculation of one table column and puts back the previous one on undo.
 * SaveUndoStateCore records the column's previous function, plus its custom expression or its
 * label depending on that function, and takes one snapshot of the view's selections. Undo restores
 * whichever of these applies. Both redo and Undo return a result that reselects and scrolls to the
 * saved selection in the active pane.
 */
#nullable disable
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet.Commands
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class TableSubTotalCommand : Command
  {
    private string _name;
    private int _tableColumnIndex;
    private TotalsCalculation _newFunction;
    private TotalsCalculation _previousFunction;
    private Expression _previousExpression;
    private string _previousLabel;
    private Selection[] _selections;
    private int _activePaneIndex;

    public TableSubTotalCommand(
      Worksheet worksheet,
      string tableName,
      int tableColumnIndex,
      TotalsCalculation func)
      : base((IWorksheet) worksheet)
    {
      this._name = tableName;
      this._tableColumnIndex = tableColumnIndex;
      this._newFunction = func;
    }

    public override Command Clone() => (Command) this;

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      Table table = this.targetWorksheet.Tables[this._name];
      table.SetTotalsRowFormula(this._tableColumnIndex, this._newFunction);
      // The select-and-scroll result is built only on a redo whose result so far succeeded; a
      // first execution leaves commandResult as it was.
      if (!(redo & commandResult.Success))
        return;
      ref Selection local = ref this._selections[this._activePaneIndex];
      CellReference activeCell = new CellReference(local._activeRow, local._activeColumn);
      Reference[] references = local.ExtractSelections();
      commandResult = new CommandResult(true, CommandActions.SelectScroll, this.targetWorksheet, references, activeCell);
    }

    public override CommandResult Undo(bool fireEvent)
    {
      Worksheet worksheet = this.targetWorksheet;
      Table table = worksheet.Tables[this._name];
      // The sheet column is the table's first column plus the column index: a range starting at
      // column 3 with index 2 gives column 5.
      int column = table._rangeRef.Column + this._tableColumnIndex;
      int totalsRowIndex = table.TotalsRow;
      switch (this._previousFunction)
      {
        // Any function other than None or Custom is restored by setting that function again.
        default:
          table.SetTotalsRowFormula(this._tableColumnIndex, this._previousFunction);
          break;
        case TotalsCalculation.None:
          table.SetTotalsRowLabel(this._tableColumnIndex, this._previousLabel);
          break;
        case TotalsCalculation.Custom:
          TableColumn[] tableColumns = table._tableColumns;
          // The cell is written only while the table shows a totals row. The column's custom
          // expression, function and label are updated either way, so the custom setting persists
          // while the row is hidden.
          if (table._totalsRowCount != 0)
          {
            WorkbookSet workbookSet = worksheet._workbookSet;
            if ((object) this._previousExpression == null)
            {
              // No saved expression means the totals cell had none, so it is cleared.
              worksheet._dataStorage.GetColumn(column).Clear(totalsRowIndex, 1, true);
            }
            else
            {
              // The saved expression is interned through the calc engine before it is stored back
              // in the cell.
              this._previousExpression = workbookSet._calcEngine.Intern(this._previousExpression);
              worksheet._dataStorage.GetColumn(column).SetExpression(totalsRowIndex, this._previousExpression);
            }
            worksheet.NotifyDataChanged(totalsRowIndex, column, totalsRowIndex, column, true, ActionCategory.Data, false, true);
          }
          tableColumns[this._tableColumnIndex]._totalsRowExpression = this._previousExpression;
          tableColumns[this._tableColumnIndex]._totalsRowFunction = TotalsCalculation.Custom;
          tableColumns[this._tableColumnIndex]._totalsRowLabel = (string) null;
          break;
      }
      ref Selection local = ref this._selections[this._activePaneIndex];
      CellReference activeCell = new CellReference(local._activeRow, local._activeColumn);
      Reference[] references = local.ExtractSelections();
      return new CommandResult(true, CommandActions.SelectScroll, this.targetWorksheet, references, activeCell);
    }

    protected internal override void SaveUndoStateCore()
    {
      Worksheet worksheet = this.targetWorksheet;
      Table table = worksheet.Tables[this._name];
      this._previousFunction = table._tableColumns[this._tableColumnIndex].TotalsRowFunction;
      switch (this._previousFunction)
      {
        case TotalsCalculation.Custom:
          this._previousExpression = table._tableColumns[this._tableColumnIndex]._totalsRowExpression;
          break;
        case TotalsCalculation.None:
          this._previousLabel = table._tableColumns[this._tableColumnIndex]._totalsRowLabel;
          break;
      }
      // Selections are captured only once, so each redo and undo return to the selection that was
      // active when the command first ran.
      if (this._selections != null)
        return;
      this._selections = worksheet._view.CloneSelections();
      this._activePaneIndex = worksheet._view._activePane;
    }
  }
}
