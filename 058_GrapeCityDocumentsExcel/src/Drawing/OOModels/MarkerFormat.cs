/*
 * Groups a LegendOptions, a GroupedExtension, a ChartOptions3 and a ShapeContainer, all optional,
 * with a deep Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class MarkerFormat
{
  private LegendOptions tags;
  private GroupedExtension marker;
  private ChartOptions3 style;
  private ShapeContainer shadow;

  /// <summary>
  /// MemberwiseClone shares all four references first, then every non-null member is replaced by
  /// its own Clone. Null members stay null in the copy.
  /// </summary>
  public MarkerFormat Clone()
  {
    MarkerFormat copy = (MarkerFormat) this.MemberwiseClone();
    if (this.tags != null)
      copy.tags = this.tags.Clone();
    if (this.marker != null)
      copy.marker = this.marker.Clone();
    if (this.style != null)
      copy.style = this.style.Clone();
    if (this.shadow != null)
      copy.shadow = this.shadow.Clone();
    return copy;
  }

  public LegendOptions Tags
  {
    get => this.tags;
    set => this.tags = value;
  }

  public GroupedExtension Marker
  {
    get => this.marker;
    set => this.marker = value;
  }

  public ChartOptions3 Style
  {
    get => this.style;
    set => this.style = value;
  }

  public ShapeContainer Shadow
  {
    get => this.shadow;
    set => this.shadow = value;
  }
}
