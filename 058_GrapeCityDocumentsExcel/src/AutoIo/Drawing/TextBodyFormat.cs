/*
 * Pairs a string Content with a ShapeGroup of Properties. TextBodyWrapper holds one of these for
 * ShapeContainer.TextBody.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextBodyFormat
{
  private string content;
  private ShapeGroup properties;

  public string Content
  {
    get => this.content;
    set => this.content = value;
  }

  public ShapeGroup Properties
  {
    get => this.properties;
    set => this.properties = value;
  }
}
