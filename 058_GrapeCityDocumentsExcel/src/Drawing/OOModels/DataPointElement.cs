/*
 * Chart-group node whose Children view comes from Items3, a list of SeriesText. It holds a
 * MarkerHolder in place of the base Items, a BoolFlag and a ChartGroup. Only Items3 is created in
 * the constructor.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class DataPointElement : ChartGroupBase
{
  private MarkerHolder items;
  private BoolFlag text;
  private System.Collections.Generic.List<SeriesText> items3;
  private ChartGroup insets3;

  public DataPointElement() => this.items3 = new System.Collections.Generic.List<SeriesText>();

  /// <summary>
  /// Hides ChartGroupBase.Items. A base reference still sees the List&lt;IntValue&gt;.
  /// </summary>
  public new MarkerHolder Items
  {
    get => this.items;
    set => this.items = value;
  }

  public BoolFlag Text
  {
    get => this.text;
    set => this.text = value;
  }

  public System.Collections.Generic.List<SeriesText> Items3
  {
    get => this.items3;
    set => this.items3 = value;
  }

  /// <summary>
  /// Builds a new list per call from the SeriesText references in Items3. Changes to it are not
  /// kept.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items3);
  }

  public ChartGroup Insets3
  {
    get => this.insets3;
    set => this.insets3 = value;
  }
}
