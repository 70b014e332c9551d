/*
 * Chart-group node whose Children view comes from its own Items list of ShapeText, which hides the
 * base List<IntValue>. It also replaces Insets with a ChartGroup and adds two EntryList members
 * and a SeriesFormat.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class LegendElement : ChartGroupBase
{
  private System.Collections.Generic.List<ShapeText> items;
  private ChartGroup insets;
  private EntryList options;
  private EntryList layout;
  private SeriesFormat frame;

  public LegendElement() => this.items = new System.Collections.Generic.List<ShapeText>();

  /// <summary>
  /// Backed by a field separate from the base items. The inherited Clone deep-copies only the base
  /// list, so this list is shared between clones.
  /// </summary>
  public new System.Collections.Generic.List<ShapeText> Items
  {
    get => this.items;
    set => this.items = value;
  }

  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items);
  }

  /// <summary>
  /// Hides the base ExtensionList Insets. The base Clone copies the hidden ExtensionList, not this
  /// ChartGroup.
  /// </summary>
  public new ChartGroup Insets
  {
    get => this.insets;
    set => this.insets = value;
  }

  public EntryList Options
  {
    get => this.options;
    set => this.options = value;
  }

  public EntryList Layout
  {
    get => this.layout;
    set => this.layout = value;
  }

  public SeriesFormat Frame
  {
    get => this.frame;
    set => this.frame = value;
  }
}
