/*
 * Plain field-backed properties with no validation and no logic across slots. GroupWrapper holds
 * one of these for ShapeContainer.Group.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Six independent nullable slots: two PercentValue values and four IntegerValue values, none created by
/// default.
/// </summary>
internal class GroupFormat2
{
  /// <summary>
  /// Setting one slot leaves the other five untouched. Each getter returns the last value assigned,
  /// or the type's default before any assignment.
  /// </summary>
  private PercentValue fill;
  private PercentValue line;
  private IntegerValue shadow;
  private IntegerValue glow;
  private IntegerValue outline;
  private IntegerValue effects;

  public PercentValue Fill
  {
    get => this.fill;
    set => this.fill = value;
  }

  public PercentValue Line
  {
    get => this.line;
    set => this.line = value;
  }

  public IntegerValue Shadow
  {
    get => this.shadow;
    set => this.shadow = value;
  }

  public IntegerValue Glow
  {
    get => this.glow;
    set => this.glow = value;
  }

  public IntegerValue Outline
  {
    get => this.outline;
    set => this.outline = value;
  }

  public IntegerValue Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
