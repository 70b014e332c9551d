/*
 * ChartSeriesElement variant that hides four inherited members with other types and adds Scale and
 * Alignment. The hidden members are Items, Insets, Items7 and Legend. Children is still built from
 * the base EffectNode list, not from the ItemList declared here.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesDetailElement : ChartSeriesElement
{
  private TintValue items;
  private ShadowBlurValue insets;
  private AutoModeOption scale;
  private DoubleValue alignment;
  private ItemList items7;
  private UShortSeventyFiveValue insets7;
  private System.Collections.Generic.List<EntryList> legend;

  public SeriesDetailElement() => this.legend = new System.Collections.Generic.List<EntryList>();

  /// <summary>
  /// Hides ChartSeriesElement's BoolFlag Items, which in turn hides the base List&lt;IntValue&gt;.
  /// Which one is read depends on the static type of the reference.
  /// </summary>
  public new TintValue Items
  {
    get => this.items;
    set => this.items = value;
  }

  public new ShadowBlurValue Insets
  {
    get => this.insets;
    set => this.insets = value;
  }

  public AutoModeOption Scale
  {
    get => this.scale;
    set => this.scale = value;
  }

  public DoubleValue Alignment
  {
    get => this.alignment;
    set => this.alignment = value;
  }

  /// <summary>
  /// Hides the base List&lt;EffectNode&gt;. The inherited Children override reads the base field,
  /// so values stored here never appear in Children.
  /// </summary>
  public new ItemList Items7
  {
    get => this.items7;
    set => this.items7 = value;
  }

  public new UShortSeventyFiveValue Insets7
  {
    get => this.insets7;
    set => this.insets7 = value;
  }

  /// <summary>
  /// Created empty in the constructor. It hides the base UShortNoneValue Legend.
  /// </summary>
  public new System.Collections.Generic.List<EntryList> Legend
  {
    get => this.legend;
    set => this.legend = value;
  }
}
