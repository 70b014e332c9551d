/*
 * Chart-group node whose Children view comes from Items4, a list of PlaceholderNode. It holds a
 * SeriesTypeHolder in place of the base Items, a BoolFlag and a ChartGroup.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class LineSeriesElement : ChartGroupBase
{
  private SeriesTypeHolder items;
  private BoolFlag text;
  private System.Collections.Generic.List<PlaceholderNode> items4;
  private ChartGroup insets4;

  public LineSeriesElement() => this.items4 = new System.Collections.Generic.List<PlaceholderNode>();

  /// <summary>
  /// Hides ChartGroupBase.Items. A base reference still reads the List&lt;IntValue&gt;.
  /// </summary>
  public new SeriesTypeHolder Items
  {
    get => this.items;
    set => this.items = value;
  }

  public BoolFlag Text
  {
    get => this.text;
    set => this.text = value;
  }

  public System.Collections.Generic.List<PlaceholderNode> Items4
  {
    get => this.items4;
    set => this.items4 = value;
  }

  /// <summary>
  /// A new list is built on each call from Items4, holding the same PlaceholderNode references.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items4);
  }

  public ChartGroup Insets4
  {
    get => this.insets4;
    set => this.insets4 = value;
  }
}
