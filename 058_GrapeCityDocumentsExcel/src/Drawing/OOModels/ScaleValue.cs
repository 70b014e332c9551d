/*
 * Wraps one double named Amount, converting implicitly from double. It has no Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ScaleValue
{
  private double amount;

  public double Amount
  {
    get => this.amount;
    set => this.amount = value;
  }

  public static implicit operator ScaleValue(double v) => new ScaleValue() { Amount = v };
}
