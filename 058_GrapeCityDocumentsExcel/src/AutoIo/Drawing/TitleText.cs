/*
 * A single string holder; TitleWrapper keeps one for ShapeContainer.Title.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TitleText
{
  private string text;

  public string Text
  {
    get => this.text;
    set => this.text = value;
  }
}
