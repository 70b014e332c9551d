/*
 * Wraps a TickLabelPosition2 value as a reference object. It starts at nextTo, converts implicitly
 * from the enum and clones memberwise.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class LabelPositionValue
{
  private TickLabelPosition2 labelPosition;

  /// <summary>
  /// New instances start at nextTo, not at the enum's default value.
  /// </summary>
  public LabelPositionValue() => this.labelPosition = TickLabelPosition2.nextTo;

  public TickLabelPosition2 LabelPosition
  {
    get => this.labelPosition;
    set => this.labelPosition = value;
  }

  public static implicit operator LabelPositionValue(TickLabelPosition2 pos) => new LabelPositionValue() { LabelPosition = pos };

  public LabelPositionValue Clone() => (LabelPositionValue) this.MemberwiseClone();
}
