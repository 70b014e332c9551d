/*
 * Wraps one double in a reference object. A double converts to it implicitly, and Clone copies it
 * with MemberwiseClone, which is enough because the only field is a value type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class AmountValue
{
  private double amount;

  public double Amount
  {
    get => this.amount;
    set => this.amount = value;
  }

  public static implicit operator AmountValue(double d) => new AmountValue() { Amount = d };

  public AmountValue Clone() => (AmountValue) this.MemberwiseClone();
}
