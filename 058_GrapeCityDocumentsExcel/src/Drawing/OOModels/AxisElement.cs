/*
 * Chart-group node whose Children view is built from its Items8 list of GroupNode objects. It also
 * holds several optional settings: BoolFlag switches, a UIntHundredValue, a FillAreaOption and a
 * ChartGroup. Only Items8 is created in the constructor; every other field starts null. The
 * inherited Clone deep-copies only the base IntValue list and ExtensionList, so the fields
 * declared here are copied by reference.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

using System.Collections.Generic;
#nullable disable
internal class AxisElement : ChartGroupBase
{
  private BoolFlag items;
  private System.Collections.Generic.List<GroupNode> items8;
  private ChartGroup insets8;
  private BoolFlag frame;
  private UIntHundredValue gradient;
  private BoolFlag offset;
  private FillAreaOption bounds;

  public AxisElement() => this.items8 = new System.Collections.Generic.List<GroupNode>();

  /// <summary>
  /// Hides the base Items list with a single BoolFlag. Code that reaches the object through a
  /// ChartGroupBase reference still sees the base List&lt;IntValue&gt;.
  /// </summary>
  public new BoolFlag Items
  {
    get => this.items;
    set => this.items = value;
  }

  public System.Collections.Generic.List<GroupNode> Items8
  {
    get => this.items8;
    set => this.items8 = value;
  }

  public override System.Collections.Generic.List<PlotAreaModel> Children
  {
    // Returns a new list on each call. It holds the same GroupNode references as Items8, so adding
    // to or removing from the result leaves Items8 unchanged. If Items8 has been set to null, the
    // List constructor throws ArgumentNullException.
    get => new System.Collections.Generic.List<PlotAreaModel>((IEnumerable<PlotAreaModel>) this.Items8);
  }

  /// <summary>
  /// A ChartGroup kept separately from the base Insets, which is an ExtensionList.
  /// </summary>
  public ChartGroup Insets8
  {
    get => this.insets8;
    set => this.insets8 = value;
  }

  public BoolFlag Frame
  {
    get => this.frame;
    set => this.frame = value;
  }

  public UIntHundredValue Gradient
  {
    get => this.gradient;
    set => this.gradient = value;
  }

  public BoolFlag Offset
  {
    get => this.offset;
    set => this.offset = value;
  }

  public FillAreaOption Bounds
  {
    get => this.bounds;
    set => this.bounds = value;
  }
}
