/*
 * Holds one AxisFormat; ShapeContainer creates this wrapper on first assignment to Axis.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class AxisWrapper
{
  private AxisFormat axis;

  public AxisFormat Axis
  {
    get => this.axis;
    set => this.axis = value;
  }
}
