/*
 * Holds a FillWrapper, so ShapeContainer.Format reaches a ShapeGroup two levels down.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FormatWrapper
{
  private FillWrapper format;

  public FillWrapper Format
  {
    get => this.format;
    set => this.format = value;
  }
}
