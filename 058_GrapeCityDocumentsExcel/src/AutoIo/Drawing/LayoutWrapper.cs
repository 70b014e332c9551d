/*
 * Holds one LayoutFormat; ShapeContainer creates this wrapper on first assignment to Layout.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LayoutWrapper
{
  private LayoutFormat layout;

  public LayoutFormat Layout
  {
    get => this.layout;
    set => this.layout = value;
  }
}
