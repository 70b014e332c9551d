namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The cells, whole rows and whole columns that the JSON sheet reader gathers for one named
  /// style, so the style is applied to each region once the workbook is read. Written from its
  /// callers (SheetSerializer2, WorkbookJsonSerializer, CellRange).
  /// </summary>
  internal class CellSet
  {
    public readonly CellIndexSet Cells = new CellIndexSet();

    /// <summary>Whole rows, each kept as the cell (row, 0).</summary>
    public readonly CellIndexSet Rows = new CellIndexSet();

    /// <summary>Whole columns, each kept as the cell (0, column).</summary>
    public readonly CellIndexSet Columns = new CellIndexSet();
  }

  /// <summary>
  /// A set of cells kept as merged rectangular regions.
  /// </summary>
  internal class CellIndexSet
  {
    private readonly IntervalList regions = new IntervalList();

    public void Add(int row, int column)
    {
      regions.AddRegion(new CellRange4(row, column, 1, 1));
    }

    public void UnionWith(CellIndexSet other)
    {
      regions.UnionWith(other.regions);
    }

    public IntervalList ToIntervalList() => regions;
  }
}
