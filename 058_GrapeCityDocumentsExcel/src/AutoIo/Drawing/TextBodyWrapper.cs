/*
 * Holds one TextBodyFormat; ShapeContainer creates this wrapper on first assignment to TextBody.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TextBodyWrapper
{
  private TextBodyFormat textBody;

  public TextBodyFormat TextBody
  {
    get => this.textBody;
    set => this.textBody = value;
  }
}
