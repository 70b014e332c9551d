/*
 * Searches for a value of one input cell that makes a formula cell's numeric result match a goal,
 * using secant iteration. Find switches the calculation engine to automatic mode. It then
 * repeatedly writes a trial value into the input cell, reads the formula's recalculated result and
 * derives the next trial from the last two points, for at most 200 iterations. The engine's
 * previous calculation mode is put back before Find returns. Only when changeIfFound is true and
 * no solution was found does it restore the input cell's earlier formula, value or emptiness;
 * otherwise the last value tried stays in the cell.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;
#nullable disable
namespace GrapeCity.Spreadsheet.Analysis
{
  /// <summary>
  /// Allows you to find the result of a formula by setting it to different values until the result is as desired.
  /// </summary>
  internal struct GoalSeeker
  {
    /// <summary>
    /// _worksheet, _row and _column locate the formula cell whose result is compared with _goal;
    /// the three _changing fields locate the input cell that receives each trial value.
    /// </summary>
    private Worksheet _worksheet;
    private Worksheet _changingWorksheet;
    private int _row;
    private int _column;
    private int _changingRow;
    private int _changingColumn;
    private double _goal;

    public GoalSeeker(
      Worksheet worksheet,
      int row,
      int column,
      double goal,
      Worksheet changingWorksheet,
      int changingRow,
      int changingColumn)
    {
      this._worksheet = worksheet;
      this._row = row;
      this._column = column;
      this._changingWorksheet = changingWorksheet;
      this._changingRow = changingRow;
      this._changingColumn = changingColumn;
      this._goal = goal;
    }

    /// <summary>
    /// Set the formula cell to value which results in the desired result.
    /// </summary>
    /// <param name="changeIfFound">Set the new value to the cell.</param>
    /// <returns>True if a result was found; otherwise false.</returns>
    public bool Find(bool changeIfFound)
    {
      Worksheet worksheet = this._worksheet;
      WorkbookSet workbookSet = worksheet._workbookSet;
      CalculationEngine calcEngine = workbookSet._calcEngine;
      Calculation calculation = calcEngine.Calculation;
      // Automatic mode lets the formula result that is read right after each SetValue reflect the
      // new input.
      calcEngine.Calculation = Calculation.Automatic;
      bool found = false;
      Worksheet changingWorksheet = this._changingWorksheet;
      ColumnData formulaColumn = worksheet._dataStorage[this._column];
      // If the target cell holds no formula, nothing is tried and Find returns false.
      if (formulaColumn != null && formulaColumn.GetDataType(this._row) == ColumnData.DataType.Formula)
      {
        ColumnData columnData = changingWorksheet._dataStorage[this._changingColumn];
        Expression expression;
        object valueToRestore;
        // Snapshot used only for restoring: a formula expression, or a plain value, or both null
        // when the cell is empty.
        if (changeIfFound)
        {
          if (columnData == null)
          {
            expression = null;
            valueToRestore = null;
          }
          else if (columnData.GetDataType(this._changingRow) == ColumnData.DataType.Formula)
          {
            valueToRestore = null;
            expression = columnData.GetExpression(this._changingRow);
            // The extra reference keeps the saved expression usable after trial values replace it
            // in the cell; it is released at the restore step.
            expression.IncreaseRefCount();
          }
          else
          {
            valueToRestore = columnData.GetValue(this._changingRow);
            expression = null;
          }
        }
        else
        {
          expression = null;
          valueToRestore = null;
        }
        double x0;
        int iteration;
        FormulaData fd = new FormulaData();
        // An empty input cell is seeded with 0, and that write counts as the first iteration.
        if (columnData == null || columnData.IsEmpty(this._changingRow))
        {
          changingWorksheet.SetValue(this._changingRow, this._changingColumn, (object) (x0 = 0.0));
          iteration = 1;
        }
        else
        {
          iteration = 0;
          columnData.GetValue(this._changingRow, ref fd);
          // Dates become serial numbers using the sheet's 1904 and Lotus settings, and time spans
          // become numbers. Any other type, such as text, is overwritten with 0.
          switch (fd._valueType)
          {
            case FormulaData.ValueType.Null:
              x0 = 0.0;
              iteration = 1;
              break;
            case FormulaData.ValueType.Zero:
              x0 = 0.0;
              break;
            case FormulaData.ValueType.Number:
              x0 = fd.Value;
              break;
            case FormulaData.ValueType.Date:
              x0 = CalcHelper.ToNumber(fd.Date, changingWorksheet.Date1904, changingWorksheet.LotusCompatible);
              break;
            case FormulaData.ValueType.TimeSpan:
              x0 = CalcHelper.ToNumber(fd.TimeSpan);
              break;
            default:
              changingWorksheet.SetValue(this._changingRow, this._changingColumn, (object) (x0 = 0.0));
              iteration = 1;
              break;
          }
        }
        double y = this._goal;
        formulaColumn.GetValue(this._row, ref fd);
        double y0;
        // A result that is neither Zero nor Number cannot match the goal yet, so the search starts
        // even if y0 happens to equal the goal.
        bool comparable = true;
        switch (fd._valueType)
        {
          case FormulaData.ValueType.Zero:
            y0 = 0.0;
            break;
          case FormulaData.ValueType.Number:
            y0 = fd.Value;
            break;
          default:
            y0 = 0.0;
            comparable = false;
            break;
        }
        // The formula already gives the goal within 0.0001, so the cell is left untouched.
        if (comparable && Math.Abs(y0 - y) < 0.0001)
        {
          found = true;
        }
        else
        {
          // First probe is a small step: 0.0001 away from zero, otherwise 0.01% of x0. For
          // example, x0 = 50 gives x1 = 50.005.
          double x1 = x0 + (x0 == 0.0 ? 0.0001 : 0.0001 * x0);
          // From here on y0 and y1 are residuals (result minus goal); the search aims for a
          // residual of 0.
          y0 -= y;
          for (; iteration < 200; ++iteration)
          {
            changingWorksheet.SetValue(this._changingRow, this._changingColumn, (object) x1);
            formulaColumn.GetValue(this._row, ref fd);
            double y1;
            bool checkResult = true;
            // An error result moves x1 halfway back toward x0 and retries without touching x0, y0
            // or the convergence checks. For example, x0 = 1 and x1 = 3 leads to a next try of 2.
            // Zero or Null results count as a result of 0 and can still converge; other types are
            // never accepted.
            switch (fd._valueType)
            {
              case FormulaData.ValueType.Number:
                y1 = fd.Value - y;
                break;
              case FormulaData.ValueType.Error:
                x1 = (x0 + x1) * 0.5;
                y1 = -y;
                checkResult = false;
                continue;
              case FormulaData.ValueType.Zero:
              case FormulaData.ValueType.Null:
                y1 = -y;
                break;
              default:
                y1 = -y;
                checkResult = false;
                break;
            }
            if (checkResult && Math.Abs(y1) < 0.0001)
            {
              found = true;
              break;
            }
            // If both points coincide, the secant would be undefined, so a fresh small step is
            // taken from x0.
            if (x0 == x1)
            {
              x1 = x0 + (x0 == 0.0 ? 0.0001 : 0.0001 * x0);
            }
            else if (y0 == y1)
            {
              // Equal residuals would make the secant divide by zero, so the step is doubled
              // instead: x0 = 10 and x1 = 10.001 give 10.002.
              x1 = x0 + (x1 - x0) * 2.0;
            }
            else
            {
              // Secant step toward a zero residual. y0 here is the residual (result minus goal)
              // at x0.
              double next = x1 - y1 * (x0 - x1) / (y0 - y1);
              // Worked example: x0 = 0, y0 = -10, x1 = 1, y1 = -8 gives next = 1 - (-8)(-1)/(-2) =
              // 5, the zero of the line through both points. The newer point then becomes the
              // older one.
              x0 = x1;
              y0 = y1;
              x1 = next;
            }
          }
          if (changeIfFound && !found)
          {
            if (expression != null)
            {
              // Puts the saved formula back, then drops the extra reference taken when it was
              // saved.
              changingWorksheet.SetExpressionInternal(this._changingRow, this._changingColumn, this._changingRow, this._changingColumn, ref expression, false, false, false);
              expression.DecreaseRefCount();
            }
            else if (valueToRestore != null)
            {
              changingWorksheet.SetValue(this._changingRow, this._changingColumn, valueToRestore, false, true, true);
            }
            else
            {
              // The input cell had no value or formula before, so its contents are cleared.
              AdjustExpressionData adjustData = new AdjustExpressionData();
              ActionCategory ac;
              changingWorksheet.ClearInternal(this._changingRow, this._changingColumn, 1, 1, BaseManipulationOptions.Contents, ref adjustData, false, false, out ac);
            }
          }
        }
      }
      // Reached on every return path, including when the target is not a formula.
      calcEngine.Calculation = calculation;
      return found;
    }
  }
}
