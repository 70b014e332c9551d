/*
 * ChartAreaElement variant that hides Items with an SByteZeroValue and Insets with a list of
 * EntryList. Its Children still come from the inherited Items5.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class PlotAreaElement : ChartAreaElement
{
  private SByteZeroValue items;
  private System.Collections.Generic.List<EntryList> insets;

  public PlotAreaElement() => this.insets = new System.Collections.Generic.List<EntryList>();

  public new SByteZeroValue Items
  {
    get => this.items;
    set => this.items = value;
  }

  /// <summary>
  /// Starts as an empty list. It hides both the base ExtensionList and ChartAreaElement's
  /// ChartGroup Insets5 naming path only where this type is known.
  /// </summary>
  public new System.Collections.Generic.List<EntryList> Insets
  {
    get => this.insets;
    set => this.insets = value;
  }
}
