/*
 * Extends a table by inserting rows and then fills a range with either a formula or a value, as
 * one undoable command. The base TableActionsCommand is set up with TableActions.InsertRows. An
 * inner CellEditCommand does the fill over the whole fill range. BeforeExecute, execution and Undo
 * each run the base step first and then the inner edit command. After both have run, execution
 * resizes the table to end at the fill range's last row.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet.Commands
{
  internal class ExtendTableAndFillSelectRangeCommand : TableActionsCommand
  {
    /// <summary>
    /// The table is kept by name and looked up again in targetWorksheet.Tables on each execution
    /// and clone, so no Table object is held across calls.
    /// </summary>
    private string _tableName;
    private Reference _fillRange;
    private int _startShiftingRowIndex;
    private GrapeCity.CalcEngine.CellValue _value;
    private string _formula;
    private CellEditCommand fillRangeCommand;
    private bool _isQuoted;
    private bool _applyNumberFormat;
    private bool? _setWrapText;
    private int _numFmt;

    /// <summary>
    /// Formula variant. The base command gets the table's DataRowCount and a row count of Row2 -
    /// startShiftingRowIndex + 1. For example, Row2 = 12 and startShiftingRowIndex = 10 give 3
    /// rows.
    /// </summary>
    internal ExtendTableAndFillSelectRangeCommand(
      Worksheet worksheet,
      Table table,
      string formula,
      Reference fillRange,
      int startShiftingRowIndex)
      : base(table, table.DataRowCount, fillRange.Row2 - startShiftingRowIndex + 1, TableActions.InsertRows)
    {
      this._tableName = table.Name;
      this._fillRange = fillRange;
      this._startShiftingRowIndex = startShiftingRowIndex;
      this._formula = formula;
      this.fillRangeCommand = new CellEditCommand((IWorksheet) worksheet, this._fillRange.Row, this._fillRange.Column, this._fillRange.Row2, this._fillRange.Column2, formula, false, 0, false);
    }

    internal ExtendTableAndFillSelectRangeCommand(
      Worksheet worksheet,
      Table table,
      GrapeCity.CalcEngine.CellValue cellValue,
      Reference fillRange,
      int startShiftingRowIndex,
      bool isQuoted,
      bool applyNumberFormat,
      int numFmt,
      bool? setWrapText = false)
      : base(table, table.DataRowCount, fillRange.Row2 - startShiftingRowIndex + 1, TableActions.InsertRows)
    {
      this._tableName = table.Name;
      this._fillRange = fillRange;
      this._startShiftingRowIndex = startShiftingRowIndex;
      this._value = cellValue;
      this._isQuoted = isQuoted;
      this._applyNumberFormat = applyNumberFormat;
      this._setWrapText = setWrapText;
      this._numFmt = numFmt;
      // The value, quoting, number-format and wrap settings are both passed to the inner edit and
      // kept in fields, so Clone can rebuild the same command.
      this.fillRangeCommand = new CellEditCommand((IWorksheet) worksheet, this._fillRange.Row, this._fillRange.Column, this._fillRange.Row2, this._fillRange.Column2, cellValue, isQuoted, applyNumberFormat, numFmt, setWrapText, (string) null);
    }

    public override Command Clone()
    {
      Table table = this.targetWorksheet.Tables[this._tableName];
      // A null or empty formula marks the value variant, so the clone goes through the value
      // constructor; otherwise the formula constructor is used.
      return string.IsNullOrEmpty(this._formula) ? (Command) new ExtendTableAndFillSelectRangeCommand(this.targetWorksheet, table, this._value, this._fillRange, this._startShiftingRowIndex, this._isQuoted, this._applyNumberFormat, this._numFmt, this._setWrapText) : (Command) new ExtendTableAndFillSelectRangeCommand(this.targetWorksheet, table, this._formula, this._fillRange, this._startShiftingRowIndex);
    }

    public override CommandResult Undo(bool fireEvent)
    {
      base.Undo(fireEvent);
      // The base undo runs before the fill's undo, and only the fill's result is returned.
      return this.fillRangeCommand.Undo(fireEvent);
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      base.ExecuteCoreInternal(ref commandResult, redo);
      Table table = this.targetWorksheet.Tables[this._tableName];
      this.fillRangeCommand.ExecuteCoreInternal(ref commandResult, redo);
      // Keeps the table's columns and sets its row count so it spans from its first row through
      // the fill range's last row. With Range.Row = 2 and Row2 = 12, the new count is 11.
      table.Resize(table.Range.Column, table.Range.Column2, this._fillRange.Row2 - table.Range.Row + 1, true);
    }

    protected internal override CommandResult BeforeExecute(bool redo)
    {
      base.BeforeExecute(redo);
      return this.fillRangeCommand.BeforeExecute(redo);
    }
  }
}
