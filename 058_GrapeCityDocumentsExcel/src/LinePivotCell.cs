/*
 * Represents one label cell on a pivot table line, identified by the line and an index along it,
 * and answers cell queries from the line's settings. PivotCellType, PivotField and PivotItem all
 * read those settings through GetLineData. On the column-axis branch, the index into the owner's
 * row fields is shifted by CountCompactRows. Range turns the line position and the index into a
 * one-cell range offset from the table's start.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal class LinePivotCell : IPivotCell
  {
    private readonly PivotLine line;
    private readonly int index;

    public PivotCellType PivotCellType
    {
      get
      {
        // Placement picks the kind of cell. Index gives DataField when the field adapter has no
        // Model or the field is a data field, and PivotItem otherwise. Default, Grand and Blank
        // map to Subtotal, GrandTotal and BlankCell, and any other placement becomes
        // CustomSubtotal.
        PivotFieldSettings settings = this.line.GetLineData();
        if (settings.Placement == PivotSubtotalType.Index)
          return ((PivotFieldAdapter) this.PivotField).Model == null || this.PivotField.Orientation == PivotFieldOrientation.DataField ? PivotCellType.DataField : PivotCellType.PivotItem;
        if (settings.Placement == PivotSubtotalType.Default)
          return PivotCellType.Subtotal;
        if (settings.Placement == PivotSubtotalType.Grand)
          return PivotCellType.GrandTotal;
        return settings.Placement == PivotSubtotalType.Blank ? PivotCellType.BlankCell : PivotCellType.CustomSubtotal;
      }
    }

    public IPivotLine PivotRowLine
    {
      get => this.line.IsColumnAxis ? (IPivotLine) this.line : (IPivotLine) null;
    }

    public IPivotLine PivotColumnLine
    {
      get => this.line.IsColumnAxis ? (IPivotLine) null : (IPivotLine) this.line;
    }

    public IPivotItemList RowItems => null;

    public IPivotItemList ColumnItems => null;

    public ConsolidationFunction CustomSubtotalFunction => ConsolidationFunction.Unknown;

    public IPivotField DataField
    {
      get => this.PivotField?.Orientation != PivotFieldOrientation.DataField ? (IPivotField) null : this.PivotField;
    }

    public IPivotField PivotField
    {
      get
      {
        PivotFieldSettings settings = this.line.GetLineData();
        // Grand-total lines carry no field, so PivotItem and DataField then yield null as well.
        if (settings.Placement == PivotSubtotalType.Grand)
          return null;
        if (this.line.IsColumnAxis)
        {
          // Compact row fields before the line's position are skipped over, so the row field used
          // is the index plus that count.
          int num = this.CountCompactRows(settings.Position);
          return this.line.Owner.RowFields[this.index + num];
        }
        return this.line.Owner.ColumnFields[this.index];
      }
    }

    /// <summary>
    /// Counts, among the first count row fields, those in outline form with compact rows on. For
    /// example, if fields 0 and 2 of three qualify, a count of 3 gives 2.
    /// </summary>
    public int CountCompactRows(int count)
    {
      int num = 0;
      for (int index = 0; index < count; ++index)
      {
        IPivotField rowField = this.line.Owner.RowFields[index];
        if (rowField.LayoutForm == LayoutFormType.Outline && rowField.LayoutCompactRow)
          ++num;
      }
      return num;
    }

    public IPivotItem PivotItem
    {
      get
      {
        PivotFieldSettings settings = this.line.GetLineData();
        int num1 = this.CountCompactRows(settings.Position);
        int num2 = 0;
        // On the other axis, the index is taken relative to the line's position in ItemIndexes.
        if (!this.line.IsColumnAxis)
          num2 = settings.ItemIndexes[this.index - settings.Position];
        else if (this.index + num1 - settings.Position < 0)
        {
          // A negative offset means the cell lies before this line's own items. Earlier row lines
          // are scanned backward for one whose position equals the index plus its compact count,
          // and that line's first item index is used. If none matches, the item index stays 0.
          for (int index = this.line.Position - 1; index >= 0; --index)
          {
            if (this.line.Owner.Data.RowItems[index].Position == this.index + this.CountCompactRows(this.line.Owner.Data.RowItems[index].Position))
            {
              num2 = this.line.Owner.Data.RowItems[index].ItemIndexes[0];
              break;
            }
          }
        }
        else
          num2 = settings.ItemIndexes[this.index + num1 - settings.Position];
        return this.PivotField == null ? (IPivotItem) null : this.PivotField.PivotItems[num2];
      }
    }

    public IPivotTable PivotTable => this.line.Owner;

    public IRange Range
    {
      get
      {
        if (this.line.IsColumnAxis)
        {
          int index1 = this.line.Owner.Data.StartCol + this.line.Owner.Data.RowLabelWidth + this.line.Position;
          int index2 = this.line.Owner.Data.StartRow + this.index;
          return new CellRange(this.line.Owner.Workbook, index1, index2, 1, 1, false);
        }
        int index3 = this.line.Owner.Data.StartCol + this.line.Owner.Data.TopLeftWidth + this.index;
        int index4 = this.line.Owner.Data.StartRow + this.line.Owner.Data.ColLabelHeight + this.line.Position;
        return new CellRange(this.line.Owner.Workbook, index3, index4, 1, 1, false);
      }
    }

    public LinePivotCell(PivotLine line, int index)
    {
      this.line = line;
      this.index = index;
    }
  }
}
