/*
 * Holds one ShapeAppearanceWrapper; ShapeContainer creates this wrapper on first assignment to
 * Sheet.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SheetWrapper
{
  private ShapeAppearanceWrapper sheet;

  public ShapeAppearanceWrapper Sheet
  {
    get => this.sheet;
    set => this.sheet = value;
  }
}
