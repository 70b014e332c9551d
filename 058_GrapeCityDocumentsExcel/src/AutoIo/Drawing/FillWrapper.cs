/*
 * Holds one ShapeGroup. ShapeContainer keeps one behind Fill and also returns one directly from
 * Format.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FillWrapper
{
  private ShapeGroup fill;

  public ShapeGroup Fill
  {
    get => this.fill;
    set => this.fill = value;
  }
}
