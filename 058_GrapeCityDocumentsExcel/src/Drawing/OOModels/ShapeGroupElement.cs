/*
 * Chart-group node whose Children view comes from Items6, a list of LineNode. It holds a
 * ModeHolder, a BoolFlag, a ChartGroup and an EntryList. ShapeGroupCaption and ShapeGroupWide
 * derive from it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class ShapeGroupElement : ChartGroupBase
{
  private ModeHolder mode;
  private BoolFlag text;
  private System.Collections.Generic.List<LineNode> items6;
  private ChartGroup insets6;
  private EntryList options;

  public ShapeGroupElement() => this.items6 = new System.Collections.Generic.List<LineNode>();

  public ModeHolder Mode
  {
    get => this.mode;
    set => this.mode = value;
  }

  public BoolFlag Text
  {
    get => this.text;
    set => this.text = value;
  }

  public System.Collections.Generic.List<LineNode> Items6
  {
    get => this.items6;
    set => this.items6 = value;
  }

  /// <summary>
  /// A new list holding the LineNode references from Items6 is built on each call. Edits to it are
  /// not kept.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items6);
  }

  /// <summary>
  /// A ChartGroup kept separately from the base Insets, which is an ExtensionList.
  /// </summary>
  public ChartGroup Insets6
  {
    get => this.insets6;
    set => this.insets6 = value;
  }

  public EntryList Options
  {
    get => this.options;
    set => this.options = value;
  }
}
