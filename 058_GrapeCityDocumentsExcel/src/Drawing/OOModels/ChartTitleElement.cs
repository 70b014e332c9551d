/*
 * ChartElement variant whose Items is a ShadowBlurValue, hiding the base Items.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ChartTitleElement : ChartElement
{
  private ShadowBlurValue items;

  public new ShadowBlurValue Items
  {
    get => this.items;
    set => this.items = value;
  }
}
