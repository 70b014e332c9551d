/*
 * Holds one ShapeFormat5; ShapeContainer creates this wrapper on first assignment to Shape.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeWrapper
{
  private ShapeFormat5 shape;

  public ShapeFormat5 Shape
  {
    get => this.shape;
    set => this.shape = value;
  }
}
