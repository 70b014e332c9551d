/*
 * Mutable value type holding a row and a column index; the constructor assigns both through the
 * properties.
 */
namespace GrapeCity.Documents.Excel;

internal struct CellPosition
{
  private int row;
  private int column;

  public CellPosition(int row, int column)
  {
    this = new CellPosition();
    this.Row = row;
    this.Column = column;
  }

  public int Row
  {
    get => this.row;
    set => this.row = value;
  }

  public int Column
  {
    get => this.column;
    set => this.column = value;
  }
}
