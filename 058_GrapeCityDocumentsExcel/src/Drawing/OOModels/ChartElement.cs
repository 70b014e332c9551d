/*
 * Chart-group node whose Children view comes from Items2, a list of ShapeText. It also holds a
 * ModeHolder, a BoolFlag, a ChartGroup and an EntryList of options. The list behind Items2 is the
 * only field created in the constructor.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class ChartElement : ChartGroupBase
{
  private ModeHolder mode;
  private BoolFlag offset;
  private System.Collections.Generic.List<ShapeText> items;
  private ChartGroup insets;
  private EntryList options;

  public ChartElement() => this.items = new System.Collections.Generic.List<ShapeText>();

  public ModeHolder Mode
  {
    get => this.mode;
    set => this.mode = value;
  }

  public BoolFlag Offset
  {
    get => this.offset;
    set => this.offset = value;
  }

  /// <summary>
  /// Backed by the field named items. That field is separate from the base class's own items list.
  /// </summary>
  public System.Collections.Generic.List<ShapeText> Items2
  {
    get => this.items;
    set => this.items = value;
  }

  /// <summary>
  /// Returns a new list with the same ShapeText references as Items2 on each call. Edits to the
  /// result do not reach Items2.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items2);
  }

  public ChartGroup Insets2
  {
    get => this.insets;
    set => this.insets = value;
  }

  public EntryList Options
  {
    get => this.options;
    set => this.options = value;
  }
}
