/*
 * Holds one FontSize; ShapeContainer creates this wrapper on first assignment to Gridlines.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class GridWrapper
{
  private FontSize gridlines;

  public FontSize Gridlines
  {
    get => this.gridlines;
    set => this.gridlines = value;
  }
}
