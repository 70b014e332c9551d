using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Stores formula values of a worksheet.
  /// </summary>
  internal class CellFormulas
  {
    private Worksheet3 sheet;
    private CellStoreSet<CellValue3> values;

    public CellFormulas(Worksheet3 a)
    {
      // The store is created with the workbook's shared context, so it needs the sheet's Workbook2
      // to be set.
      values = new CellStoreSet<CellValue3>(a.Workbook2.OtherValues);
      sheet = a;
    }

    /// <summary>
    /// This constructor leaves both the store and the sheet null. CloneForSheet fills the store;
    /// the caller must set Sheet.
    /// </summary>
    public CellFormulas()
    {
    }

    /// <summary>
    /// Gets or sets the worksheet associated with the formula values.
    /// </summary>
    public Worksheet3 Sheet
    {
      get
      {
        return sheet;
      }

      set
      {
        sheet = value;
      }
    }

    /// <summary>
    /// Sets the specified value in a cell.
    /// </summary>
    /// <param name="row">The row index.</param>
    /// <param name="column">The column index.</param>
    /// <param name="value">The value to set.</param>
    public void SetValue(int row, int column, CellValue3 value)
    {
      values.Cells.Add(row, column, value);
    }

    /// <summary>
    /// Sets the specified value in a range of cells.
    /// </summary>
    /// <param name="ranges">The range of cells.</param>
    /// <param name="value">The value to set.</param>
    public void SetValues(IEnumerable<CellRange4> ranges, CellValue3 value)
    {
      values.Cells.Add(ranges, value);
    }

    /// <summary>
    /// Sets the specified formula in a range of cells.
    /// </summary>
    /// <param name="ranges">The range of cells.</param>
    /// <param name="formula">The formula to set.</param>
    public void SetFormula(IEnumerable<CellRange4> ranges, string formula)
    {
      ApplyFormula(ranges, formula);
    }

    /// <summary>
    /// Gets the formula in the specified cell.
    /// </summary>
    /// <param name="row">The row index.</param>
    /// <param name="column">The column index.</param>
    /// <returns>The formula in the specified cell.</returns>
    public string GetFormula(int row, int column)
    {
      var value = Cells.ResolveValue(row, column, false);
      // Cells holding constants, and empty cells, give null rather than their value.
      if (value == null || value.Kind != ValueKind.Formula)
        return null;
      // The stored formula omits the leading "=", which is added here.
      return "=" + ((IFormulaValues)sheet.CalculationOptions).GetFormattedCellText(value.FormulaValue.Spec, row, column, default(bool?), FormulaFormat.General, true);
    }

    private void ApplyFormula(IEnumerable<CellRange4> ranges, string text)
    {
      // ranges is enumerated several times, so it should be a stable collection. Empty or null
      // input changes nothing.
      if (ranges == null || ranges.Count() == 0)
        return;

      // The text is parsed relative to the top-left cell of the first range. That one parsed
      // formula object is then shared by every cell in all the ranges.
      var first = ranges.First();

      var row = first.Row;
      var column = first.Column;

      var formula = sheet.CreateWatch(text, row, column, true, false);
      // If the text fails to parse, the cells keep their previous values and no error is reported.
      if (formula != null)
        Cells.Cells.Add(ranges, new CellValue3() { FormulaValue = formula });
    }

    internal CellStoreSet<CellValue3> Cells
    {
      get
      {
        return values;
      }
    }

    public void ClearRange(int a, int b)
    {
      values.RemoveColumnSpans(a, b);
    }

    public void RemoveRange(int a, int b)
    {
      values.InsertColumnSpans(a, b);
    }

    public void InsertRange(int a, int b)
    {
      values.RemoveRowSpans(a, b);
    }

    public void ShiftRangeDown(int a, int b)
    {
      values.InsertRowSpans(a, b);
    }

    public void ShiftRangeLeft(int a, int b, int c, int d, bool e)
    {
      values.RemoveCells(a, b, c, d, e);
    }

    public void ShiftRangeUp(int a, int b, int c, int d, bool e)
    {
      values.InsertCells(a, b, c, d, e);
    }

    /// <summary>
    /// Copies the cached values.
    /// </summary>
    /// <param name="a">The document associated with the cached values.</param>
    /// <returns>The copy of the formula values.</returns>
    internal CellFormulas CloneForSheet(WorkbookDocument a)
    {
      // The copied store is bound to the target document's store context. The copy's Sheet stays
      // null until it is assigned.
      return new CellFormulas() { values = values.CloneFor(a.OtherValues) };
    }
  }
}
