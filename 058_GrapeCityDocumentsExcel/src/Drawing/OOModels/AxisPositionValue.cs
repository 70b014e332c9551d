/*
 * Wraps one LegendPosition2 value in a reference object. The enum converts to it implicitly, and
 * Clone copies it memberwise.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class AxisPositionValue
{
  private LegendPosition2 axisPosition;

  public LegendPosition2 AxisPosition
  {
    get => this.axisPosition;
    set => this.axisPosition = value;
  }

  /// <summary>
  /// Lets callers assign a LegendPosition2 directly wherever an AxisPositionValue is expected. Each
  /// conversion creates a new instance.
  /// </summary>
  public static implicit operator AxisPositionValue(LegendPosition2 axPos) => new AxisPositionValue() { AxisPosition = axPos };

  public AxisPositionValue Clone() => (AxisPositionValue) this.MemberwiseClone();
}
