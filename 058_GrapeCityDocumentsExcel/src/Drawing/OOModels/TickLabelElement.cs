/*
 * Chart-group node that hides Items with a BoolFlag and Insets with a list of MarkerNode. It takes
 * Children from that list and also holds a LinkStyleList. TickLabelHeader and TickLabelFooter
 * derive from it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class TickLabelElement : ChartGroupBase
{
  private BoolFlag items;
  private System.Collections.Generic.List<MarkerNode> insets;
  private LinkStyleList layout;

  public TickLabelElement() => this.insets = new System.Collections.Generic.List<MarkerNode>();

  public new BoolFlag Items
  {
    get => this.items;
    set => this.items = value;
  }

  /// <summary>
  /// Created empty in the constructor. It hides the base ExtensionList Insets, which the base Clone
  /// still copies instead of this list.
  /// </summary>
  public new System.Collections.Generic.List<MarkerNode> Insets
  {
    get => this.insets;
    set => this.insets = value;
  }

  /// <summary>
  /// Builds a new list per call from the MarkerNode list in Insets, not from Items.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Insets);
  }

  public LinkStyleList Layout
  {
    get => this.layout;
    set => this.layout = value;
  }
}
