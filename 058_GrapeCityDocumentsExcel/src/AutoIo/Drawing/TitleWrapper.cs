/*
 * Holds one TitleText; ShapeContainer creates this wrapper on first assignment to Title.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TitleWrapper
{
  private TitleText title;

  public TitleText Title
  {
    get => this.title;
    set => this.title = value;
  }
}
