/*
 * Describes one cell in a pivot table's value area by its row and column indexes into the table's
 * row and column items. The cell type, item lists and data field are all read from those two item
 * settings. Range uses the same offsets as the value lookup in PivotValueCell.
 */
using System.Collections.Generic;

#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal class ValuePivotCell : IPivotCell
  {
    private readonly PivotTable3 table;
    private readonly int row;
    private readonly int column;

    public PivotCellType PivotCellType
    {
      get
      {
        // A blank row placement makes every cell in that row a blank cell.
        return this.table.Data.RowItems[this.row].Placement == PivotSubtotalType.Blank ? PivotCellType.BlankCell : PivotCellType.Value;
      }
    }

    public IPivotItemList RowItems => this.GetItems(true);

    public IPivotItemList ColumnItems => this.GetItems(false);

    private IPivotItemList GetItems(bool forRows)
    {
      PivotNode node = forRows ? this.table.Data.RowItems[this.row].PivotField : this.table.Data.ColItems[this.column].PivotField;
      if (node == null)
        return null;
      List<PivotItemAdapter> source = new List<PivotItemAdapter>();
      List<PivotNode> nodes = new List<PivotNode>();
      nodes.Add(node);
      // Collects the node and all its ancestors, innermost first.
      for (; node.Parent != null; node = node.Parent)
        nodes.Add(node.Parent);
      // Walks from the outermost node below the root back to the starting node, so items come
      // outer to inner. For a chain of leaf, A and root, it visits A and then leaf, and nodes
      // without a source field add nothing.
      for (int index = nodes.Count - 2; index >= 0; --index)
      {
        if (nodes[index].sourceField != null)
        {
          PivotItem3 item = nodes[index].sourceField.ItemCollection[nodes[index].position];
          source.Add(new PivotItemAdapter(item));
        }
      }
      return new PivotItemList(source);
    }

    public IPivotLine PivotRowLine => null;

    public IPivotLine PivotColumnLine => null;

    public ConsolidationFunction CustomSubtotalFunction
    {
      get
      {
        int num = this.GetDataFieldIndex();
        return this.table.Data.DataFields[num].Function;
      }
    }

    public IPivotField DataField
    {
      get
      {
        int num = this.GetDataFieldIndex();
        return this.table.DataFields[num];
      }
    }

    public IPivotField PivotField => this.DataField;

    public IPivotItem PivotItem => null;

    public IPivotTable PivotTable => this.table;

    public IRange Range
    {
      get
      {
        int index1 = this.table.Data.StartCol + this.table.Data.RowLabelWidth + this.row;
        int index2 = this.table.Data.StartRow + this.table.Data.ColLabelHeight + this.column;
        return new CellRange(this.table.Workbook, index1, index2, 1, 1, false);
      }
    }

    public ValuePivotCell(PivotTable3 table, int row, int column)
    {
      this.table = table;
      this.row = row;
      this.column = column;
    }

    /// <summary>
    /// Uses the row's LevelIndex when it is non-negative, otherwise the column's, otherwise 0.
    /// DataField and CustomSubtotalFunction both index data fields with this value.
    /// </summary>
    private int GetDataFieldIndex()
    {
      int num = 0;
      PivotFieldSettings rowSettings = this.table.Data.RowItems[this.row];
      if (rowSettings.LevelIndex >= 0)
      {
        num = rowSettings.LevelIndex;
      }
      else
      {
        PivotFieldSettings columnSettings = this.table.Data.ColItems[this.column];
        if (columnSettings.LevelIndex >= 0)
          num = columnSettings.LevelIndex;
      }
      return num;
    }
  }
}
