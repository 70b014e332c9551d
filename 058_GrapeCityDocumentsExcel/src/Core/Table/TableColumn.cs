/*
 * Models one column of a table, with the owning TableModel as its tree parent. Data and totals
 * formulas read as text are kept raw until ResolveFormulas compiles them. Each is compiled
 * relative to the column's first data cell or its totals cell, and the text getters format the
 * compiled value back. Totals function and label come from the stored fields when the table has no
 * totals row. With a totals row they are read from and written to the last row of the table range.
 * Value accessors read the column's slice of the data body range, and every cell position is
 * worked out from Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;

#nullable disable
namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class TableColumn : TreeNode
  {
    /// <summary>
    /// Raw text waiting for ResolveFormulas, which clears it after a successful compile.
    /// </summary>
    private string dataFormulaText;
    public object DataFormulaValue;
    private string totalsFormulaText;
    public object TotalsFormulaValue;
    private bool isArray;
    public TotalsRowFunction TotalsFunction;
    public string TotalsLabel;
    private string styleName;
    private string name;
    private uint id;
    private bool isLocked;
    private string caption;
    private string comment;
    private string description;
    private string calculatedFormula;
    private ColumnSpec style;
    public int Position;
    /// <summary>
    /// Both offsets start at -1, and Clone copies them unchanged.
    /// </summary>
    public int RowOffset = -1;
    public int ColumnOffset = -1;
    private int sortIndex = -1;

    public TableModel Table => this.Parent as TableModel;

    public ColumnSpec Style
    {
      get => this.style;
      set => this.style = value;
    }

    /// <summary>
    /// The position within the parent's Columns list is found on each call, so every cell address
    /// below follows column reordering.
    /// </summary>
    public int Index => this.Table.Columns.IndexOf(this);

    public string DataFormulaText
    {
      get
      {
        // Formats the compiled value, not dataFormulaText, so text that was set but not yet
        // resolved reads back as null.
        return this.DataFormulaValue != null ? ((IFormulaValues) this.Table.Sheet.CalculationOptions).GetFormattedObjectText(this.DataFormulaValue, this.Table.DataBodyRange.Row, this.Table.DataBodyRange.Column + this.Index, new bool?(), FormulaFormat.File, false, false, false) : (string) null;
      }
      // Stores raw text only; it has no effect until ResolveFormulas runs.
      set => this.dataFormulaText = value;
    }

    public string TotalsFormulaText
    {
      get
      {
        return this.TotalsFormulaValue != null ? ((IFormulaValues) this.Table.Sheet.CalculationOptions).GetFormattedObjectText(this.TotalsFormulaValue, this.Table.TotalsRange.Row, this.Table.TotalsRange.Column + this.Index, new bool?(), FormulaFormat.File, false, false, false) : (string) null;
      }
      set => this.totalsFormulaText = value;
    }

    public bool IsArray
    {
      get => this.isArray;
      set => this.isArray = value;
    }

    public string StyleName
    {
      get => this.styleName;
      set => this.styleName = value;
    }

    public string Name
    {
      get => this.name;
      set => this.name = value;
    }

    public TotalsRowFunction TotalsRowFunction
    {
      get
      {
        if (!this.Table.HasTotalsRow)
          return this.TotalsFunction;
        // EndRow is exclusive (as the loops in GetValues show), so EndRow - 1 is the totals row.
        int row = this.Table.Range.EndRow - 1;
        int column = this.Table.Range.FirstColumn + this.Index;
        int formulaId = ((Worksheet5)this.Table.Sheet.CellData).GetFormulaId(row, column);
        // A totals cell with no formula reads as none, whatever TotalsFunction holds.
        if (formulaId < 0)
          return TotalsRowFunction.none;
        // Maps the SUBTOTAL function number that the engine finds in the formula for this table
        // and column. For example, 109 gives sum and 101 gives average. Any other result,
        // including 106 and 108, gives custom.
        switch (this.Table.Sheet.Workbook.CalculationEngine.GetSubtotalFunctionNumber(formulaId, this.Table.Name, this.Name))
        {
          case 101:
            return TotalsRowFunction.average;
          case 102:
            return TotalsRowFunction.countNums;
          case 103:
            return TotalsRowFunction.count;
          case 104:
            return TotalsRowFunction.max;
          case 105:
            return TotalsRowFunction.min;
          case 107:
            return TotalsRowFunction.stdDev;
          case 109:
            return TotalsRowFunction.sum;
          case 110:
            return TotalsRowFunction.var;
          default:
            return TotalsRowFunction.custom;
        }
      }
      set
      {
        // The field is stored before the null check, so a column with no table still keeps the
        // function.
        this.TotalsFunction = value;
        if (this.Table == null)
          return;
        this.Table.WriteTotalFormula(this.Index, value);
      }
    }

    public string TotalsRowLabel
    {
      get
      {
        if (!this.Table.HasTotalsRow)
          return this.TotalsLabel;
        int row = this.Table.Range.EndRow - 1;
        int column = this.Table.Range.FirstColumn + this.Index;
        // Reads the cell value, not its text, and returns null for an empty cell.
        object obj = this.Table.Sheet.GetValue(row, column, false, true);
        return obj != null ? obj.ToString() : (string) null;
      }
      set
      {
        if (!this.Table.HasTotalsRow)
        {
          this.TotalsLabel = value;
        }
        else
        {
          int row = this.Table.Range.EndRow - 1;
          int column = this.Table.Range.FirstColumn + this.Index;
          // With a totals row, the label is stored and also written into the totals cell as text.
          this.TotalsLabel = value;
          this.Table.Sheet.SetText(row, column, value, true, false);
        }
      }
    }

    public uint Id
    {
      get => this.id;
      set => this.id = value;
    }

    public bool IsLocked
    {
      get => this.isLocked;
      set => this.isLocked = value;
    }

    public int SortIndex
    {
      get => this.sortIndex;
      set => this.sortIndex = value;
    }

    public string Caption
    {
      get => this.caption;
      set => this.caption = value;
    }

    public string Comment
    {
      get => this.comment;
      set => this.comment = value;
    }

    public string Description
    {
      get => this.description;
      set => this.description = value;
    }

    public string CalculatedFormula
    {
      get => this.calculatedFormula;
      set
      {
        this.calculatedFormula = value;
        // Pushes the change to the table. CalculatedFormulaValue below sets the same field without
        // this call.
        this.Table.UpdateColumnName(this.Index, this.calculatedFormula);
      }
    }

    public string CalculatedFormulaValue
    {
      set => this.calculatedFormula = value;
    }

    public string GetFormulaText()
    {
      // Works like DataFormulaText but formats with GetFormattedCellText.
      return this.DataFormulaValue != null ? ((IFormulaValues) this.Table.Sheet.CalculationOptions).GetFormattedCellText(this.DataFormulaValue, this.Table.DataBodyRange.Row, this.Table.DataBodyRange.Column + this.Index, new bool?(), FormulaFormat.File, false) : (string) null;
    }

    public void SetName(string value)
    {
      // This equality check is case-sensitive, so renaming "amount" to "Amount" goes on to the
      // rename steps. It also returns early when both names are null.
      if (this.Name == value || this.Name != null && this.Name.Equals(value))
        return;
      string oldName = this.Name;
      // A clashing name is replaced by Columns.GenerateName, which is given this column's index
      // and the requested name.
      if (this.Table.Columns.ContainsName(value))
        value = this.Table.Columns.GenerateName(this.Index, value, false);
      int row = this.Table.Range.Row;
      int column = this.Table.Range.Column + this.Table.Columns.IndexOf(this);
      // The header cell is written only when a header row is shown, but the name is stored either
      // way.
      if (this.Table.HasHeaderRow)
        this.Table.Sheet.SetText(row, column, value, false, false);
      this.Name = value;
      // Formulas that refer to the old column name are rewritten to the new one before listeners
      // hear about the change.
      this.Table.Sheet.Workbook.CalculationEngine.ReplaceReference(this.Table.Name, oldName, value);
      this.Table.NotifyListeners();
    }

    public IEnumerable<object> GetValues(bool isGetRow = false)
    {
      CellRange4 body = this.Table.DataBodyRange;
      CellRange4 range = new CellRange4()
      {
        Row = body.Row,
        RowCount = body.RowCount,
        Column = body.Column + this.Index,
        ColumnCount = 1
      };
      // With isGetRow, returns each data cell's display text as a list. Otherwise returns whatever
      // GetRanges gives for this one-column range.
      if (isGetRow)
      {
        List<object> objectList = new List<object>();
        for (int row = range.FirstRow; row < range.EndRow; ++row)
        {
          object obj = (object) this.Table.Sheet.GetText(row, range.Column);
          objectList.Add(obj);
        }
        return (IEnumerable<object>) objectList;
      }
      return this.Table.Sheet.GetRanges(new List<CellRange4>()
      {
        range
      }, false);
    }

    public Dictionary<string, object> GetValueMap()
    {
      CellRange4 body = this.Table.DataBodyRange;
      CellRange4 range = new CellRange4()
      {
        Row = body.Row,
        RowCount = body.RowCount,
        Column = body.Column + this.Index,
        ColumnCount = 1
      };
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      List<object> list = ((IEnumerable<object>) this.Table.Sheet.GetRanges(new List<CellRange4>()
      {
        range
      }, false)).ToList<object>();
      // Each cell's text is the key for the value at the same position. When two rows show the
      // same text, the first row's value is kept.
      for (int index = 0; index < list.Count<object>(); ++index)
      {
        string key = this.Table.Sheet.GetText(index + range.FirstRow, range.Column);
        if (!dictionary.ContainsKey(key))
          dictionary.Add(key, list[index]);
      }
      return dictionary;
    }

    public IEnumerable<object> EnumerateValues()
    {
      CellRange4 body = this.Table.DataBodyRange;
      CellRange4 range = new CellRange4()
      {
        Row = body.Row,
        RowCount = body.RowCount,
        Column = body.Column + this.Index,
        ColumnCount = 1
      };
      // This runs as an iterator, so the sheet is read on the first MoveNext and not when the
      // method is called. With one column, values come out top to bottom.
      object[,] values = this.Table.Sheet.GetValuesByAxis(range.Row, range.Column, range.RowCount, range.ColumnCount, false);
      int lastRow = values.GetUpperBound(0);
      int lastColumn = values.GetUpperBound(1);
      for (int row = values.GetLowerBound(0); row <= lastRow; ++row)
      {
        for (int column = values.GetLowerBound(1); column <= lastColumn; ++column)
          yield return values[row, column];
      }
    }

    public void ResolveFormulas()
    {
      if (this.dataFormulaText != null)
      {
        try
        {
          // Array context is used only for the data formula, and only when IsArray is set.
          this.DataFormulaValue = ((IFormulaValues) this.Table.Sheet.CalculationOptions).CompileFormula(this.dataFormulaText, this.Table.DataBodyRange.Row, this.Table.DataBodyRange.Column + this.Index, new bool?(), false, this.IsArray ? FormulaContext3.ArrayFormula : FormulaContext3.General, true);
        }
        catch (InvalidFormulaException ex)
        {
          // The new exception adds the table name, but keeps only the message of the original, not
          // the exception itself.
          throw new InvalidFormulaException(string.Format("The table {0}'s formula is invalid! [{1}]", (object) this.Table.Name, (object) ex.Message));
        }
        this.dataFormulaText = (string) null;
      }
      // The totals formula is compiled at the totals cell of this column, and always in general
      // context.
      if (this.totalsFormulaText == null)
        return;
      try
      {
        this.TotalsFormulaValue = ((IFormulaValues) this.Table.Sheet.CalculationOptions).CompileFormula(this.totalsFormulaText, this.Table.TotalsRange.Row, this.Table.TotalsRange.Column + this.Index, new bool?(), false, FormulaContext3.General, true);
      }
      catch (InvalidFormulaException ex)
      {
        throw new InvalidFormulaException(string.Format("The table {0}'s formula is invalid! [{1}]", (object) this.Table.Name, (object) ex.Message));
      }
      this.totalsFormulaText = (string) null;
    }

    public void SetFormula(string value, bool inclusiveReference)
    {
      // The value must be non-null. A leading "=" is removed, so "=A2*2" is compiled as "A2*2".
      // Unlike ResolveFormulas, this passes inclusiveReference to the compiler.
      if (value.StartsWith("=", StringComparison.Ordinal))
        value = value.Substring(1);
      try
      {
        this.DataFormulaValue = ((IFormulaValues) this.Table.Sheet.CalculationOptions).CompileFormula(value, this.Table.DataBodyRange.Row, this.Table.DataBodyRange.Column + this.Index, new bool?(inclusiveReference), false, FormulaContext3.General, true);
      }
      catch (InvalidFormulaException ex)
      {
        throw new InvalidFormulaException(string.Format("The table {0}'s formula is invalid! [{1}]", (object) this.Table.Name, (object) ex.Message));
      }
    }

    public TableColumn Clone()
    {
      // Nothing here sets a parent on the copy, so Table gives null until the copy is placed in a
      // table. The compiled formula objects are the same references as in the source.
      TableColumn tableColumn = new TableColumn();
      tableColumn.DataFormulaValue = this.DataFormulaValue;
      tableColumn.dataFormulaText = this.dataFormulaText;
      tableColumn.TotalsFunction = this.TotalsFunction;
      tableColumn.TotalsFormulaValue = this.TotalsFormulaValue;
      tableColumn.totalsFormulaText = this.totalsFormulaText;
      tableColumn.isArray = this.isArray;
      tableColumn.TotalsLabel = this.TotalsLabel;
      tableColumn.RowOffset = this.RowOffset;
      tableColumn.ColumnOffset = this.ColumnOffset;
      tableColumn.styleName = this.styleName;
      tableColumn.name = this.name;
      tableColumn.id = this.id;
      tableColumn.isLocked = this.isLocked;
      tableColumn.sortIndex = this.sortIndex;
      tableColumn.caption = this.caption;
      tableColumn.comment = this.comment;
      tableColumn.description = this.description;
      tableColumn.Position = this.Position;
      tableColumn.calculatedFormula = this.calculatedFormula;
      tableColumn.style = this.style;
      return tableColumn;
    }
  }
}
