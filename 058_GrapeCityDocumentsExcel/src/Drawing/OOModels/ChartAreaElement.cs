/*
 * Chart-group node whose Children view is built from its Items5 list of ShapeBody objects. It
 * carries optional sizing, direction, a BoolFlag, a separate ChartGroup and a ShadowBlurValue.
 * Only Items5 is created up front. Subclasses such as PlotAreaElement and ValueAxisElement hide
 * Items and Insets again with their own types.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class ChartAreaElement : ChartGroupBase
{
  private SizingValue sizing;
  private DirectionValue direction;
  private BoolFlag text;
  private System.Collections.Generic.List<ShapeBody> items5;
  private ChartGroup insets5;
  private ShadowBlurValue caption;

  /// <summary>
  /// Items5 starts as an empty list, so Children works on a new instance. Every other field starts
  /// null.
  /// </summary>
  public ChartAreaElement() => this.items5 = new System.Collections.Generic.List<ShapeBody>();

  public SizingValue Sizing
  {
    get => this.sizing;
    set => this.sizing = value;
  }

  public DirectionValue Direction
  {
    get => this.direction;
    set => this.direction = value;
  }

  public BoolFlag Text
  {
    get => this.text;
    set => this.text = value;
  }

  public System.Collections.Generic.List<ShapeBody> Items5
  {
    get => this.items5;
    set => this.items5 = value;
  }

  /// <summary>
  /// Builds a new list on each call from the ShapeBody references in Items5. Changes to the
  /// returned list are not written back.
  /// </summary>
  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items5);
  }

  /// <summary>
  /// A ChartGroup kept separately from the base Insets, which is an ExtensionList.
  /// </summary>
  public ChartGroup Insets5
  {
    get => this.insets5;
    set => this.insets5 = value;
  }

  public ShadowBlurValue Caption
  {
    get => this.caption;
    set => this.caption = value;
  }
}
