/*
 * Abstract base of the chart-group nodes. It owns a list of IntValue and an ExtensionList, and
 * each subclass must expose its own child list through Children. Clone gives every subclass a copy
 * of these two members.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal abstract class ChartGroupBase
{
  private System.Collections.Generic.List<IntValue> items;
  private ExtensionList insets;

  /// <summary>
  /// Each subclass maps Children to its own typed list, and the overrides shown build a new
  /// List&lt;PlotAreaModel&gt; on each call.
  /// </summary>
  public abstract System.Collections.Generic.List<PlotAreaModel> Children { get; }

  public ChartGroupBase() => this.items = new System.Collections.Generic.List<IntValue>();

  /// <summary>
  /// MemberwiseClone keeps the runtime subclass type and copies every field by reference. Only the
  /// base list and the ExtensionList are then replaced, so fields declared in subclasses stay
  /// shared with the original.
  /// </summary>
  public ChartGroupBase Clone()
  {
    ChartGroupBase copy = (ChartGroupBase) this.MemberwiseClone();
    // The list is rebuilt and each IntValue cloned. A null entry would throw
    // NullReferenceException at item.Clone().
    if (this.items != null)
    {
      copy.items = new System.Collections.Generic.List<IntValue>();
      foreach (IntValue item in this.items)
        copy.items.Add(item.Clone());
    }
    if (this.insets != null)
      copy.insets = this.insets.Clone();
    return copy;
  }

  public System.Collections.Generic.List<IntValue> Items
  {
    get => this.items;
    set => this.items = value;
  }

  public ExtensionList Insets
  {
    get => this.insets;
    set => this.insets = value;
  }
}
