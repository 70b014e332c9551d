/*
 * Wraps one double as a reference object, with implicit conversion from double and a memberwise
 * Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class RatioValue
{
  private double ratio;

  public double Ratio
  {
    get => this.ratio;
    set => this.ratio = value;
  }

  public static implicit operator RatioValue(double d) => new RatioValue() { Ratio = d };

  public RatioValue Clone() => (RatioValue) this.MemberwiseClone();
}
