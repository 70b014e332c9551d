/*
 * Wraps one AxisOrientation value as a reference object that can be cloned and converted to
 * implicitly from the enum.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class BoundsModeValue
{
  private AxisOrientation boundsMode;

  /// <summary>
  /// A new instance starts as minMax rather than the enum's default value, and the implicit
  /// conversion below relies on this constructor before overwriting the value.
  /// </summary>
  public BoundsModeValue() => this.boundsMode = AxisOrientation.minMax;

  public BoundsModeValue Clone() => (BoundsModeValue) this.MemberwiseClone();

  public AxisOrientation BoundsMode
  {
    get => this.boundsMode;
    set => this.boundsMode = value;
  }

  /// <summary>
  /// Each conversion creates a new instance, so two assignments of the same enum value never share
  /// an object.
  /// </summary>
  public static implicit operator BoundsModeValue(AxisOrientation o) => new BoundsModeValue() { BoundsMode = o };
}
