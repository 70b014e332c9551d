/*
 * Extends ChartElement and hides the base Items and Insets with an EntryList and a SeriesFormat.
 * It adds two BoolFlag switches and inherits its Children from ChartElement's Items2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ChartAxisElement : ChartElement
{
  private EntryList items;
  private SeriesFormat insets;
  private BoolFlag title;
  private BoolFlag labels;

  /// <summary>
  /// Hides ChartGroupBase.Items, so a ChartGroupBase reference still reaches the
  /// List&lt;IntValue&gt;.
  /// </summary>
  public new EntryList Items
  {
    get => this.items;
    set => this.items = value;
  }

  public new SeriesFormat Insets
  {
    get => this.insets;
    set => this.insets = value;
  }

  public BoolFlag Title
  {
    get => this.title;
    set => this.title = value;
  }

  public BoolFlag Labels
  {
    get => this.labels;
    set => this.labels = value;
  }
}
