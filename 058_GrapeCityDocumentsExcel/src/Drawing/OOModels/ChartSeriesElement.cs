/*
 * Chart-group node whose Children view comes from Items7, a list of EffectNode. It holds a
 * BoolFlag that hides the base Items, a ChartGroup and a UShortNoneValue. SeriesBarElement,
 * SeriesLineElement, SeriesNoteElement and SeriesDetailElement derive from it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class ChartSeriesElement : ChartGroupBase
{
  private BoolFlag items;
  private System.Collections.Generic.List<EffectNode> items7;
  private ChartGroup insets7;
  private UShortNoneValue legend;

  public ChartSeriesElement() => this.items7 = new System.Collections.Generic.List<EffectNode>();

  /// <summary>
  /// Hides the base List&lt;IntValue&gt;. A ChartGroupBase reference still reads the base list.
  /// </summary>
  public new BoolFlag Items
  {
    get => this.items;
    set => this.items = value;
  }

  public System.Collections.Generic.List<EffectNode> Items7
  {
    get => this.items7;
    set => this.items7 = value;
  }

  /// <summary>
  /// A new list is built per call from Items7. Subclasses that hide Items7, such as
  /// SeriesDetailElement, still get this list from the base field.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items7);
  }

  public ChartGroup Insets7
  {
    get => this.insets7;
    set => this.insets7 = value;
  }

  public UShortNoneValue Legend
  {
    get => this.legend;
    set => this.legend = value;
  }
}
