/*
 * Holds one HyperlinkFormat; ShapeContainer creates this wrapper on first assignment to Hyperlink.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class HyperlinkWrapper
{
  private HyperlinkFormat hyperlink;

  public HyperlinkFormat Hyperlink
  {
    get => this.hyperlink;
    set => this.hyperlink = value;
  }
}
