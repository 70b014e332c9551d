/*
 * Pairs an optional UIntValue and an optional ChartOptions3 in a plain holder with no copy method.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class LinkStyleItem
{
  private UIntValue hyperlink;
  private ChartOptions3 style;

  public UIntValue Hyperlink
  {
    get => this.hyperlink;
    set => this.hyperlink = value;
  }

  public ChartOptions3 Style
  {
    get => this.style;
    set => this.style = value;
  }
}
