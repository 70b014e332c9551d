/*
 * ChartAreaElement variant that hides Items with a ShadowBlurValue and Insets with a
 * BoxShapeOption. Its Children still come from the inherited Items5 list.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ValueAxisElement : ChartAreaElement
{
  private ShadowBlurValue items;
  private BoxShapeOption insets;

  public new ShadowBlurValue Items
  {
    get => this.items;
    set => this.items = value;
  }

  public new BoxShapeOption Insets
  {
    get => this.insets;
    set => this.insets = value;
  }
}
