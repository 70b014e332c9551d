/*
 * Groups three BoolFlag switches, a PatternValue and a RatioValue, all optional, with a deep
 * Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class GradientGeometry
{
  private BoolFlag origin;
  private BoolFlag start;
  private BoolFlag end;
  private PatternValue pattern;
  private RatioValue ratio;

  /// <summary>
  /// Each non-null member is cloned separately, so setting copy.Ratio.Ratio to 0.5 leaves the
  /// original's ratio unchanged. Null members stay null.
  /// </summary>
  public GradientGeometry Clone()
  {
    GradientGeometry copy = (GradientGeometry) this.MemberwiseClone();
    if (this.origin != null)
      copy.origin = this.origin.Clone();
    if (this.start != null)
      copy.start = this.start.Clone();
    if (this.end != null)
      copy.end = this.end.Clone();
    if (this.pattern != null)
      copy.pattern = this.pattern.Clone();
    if (this.ratio != null)
      copy.ratio = this.ratio.Clone();
    return copy;
  }

  public BoolFlag Origin
  {
    get => this.origin;
    set => this.origin = value;
  }

  public BoolFlag Start
  {
    get => this.start;
    set => this.start = value;
  }

  public BoolFlag End
  {
    get => this.end;
    set => this.end = value;
  }

  public PatternValue Pattern
  {
    get => this.pattern;
    set => this.pattern = value;
  }

  public RatioValue Ratio
  {
    get => this.ratio;
    set => this.ratio = value;
  }
}
