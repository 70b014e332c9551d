/*
 * Holds one BorderFormat; ShapeContainer creates this wrapper on first assignment to Border.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class BorderWrapper
{
  private BorderFormat border;

  public BorderFormat Border
  {
    get => this.border;
    set => this.border = value;
  }
}
