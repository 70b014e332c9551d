/*
 * Stores three optional margin values with value equality and copying; CellStyleData2 reaches only
 * Top and Bottom.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles;

internal class Margins2 : ICopyable<Margins2>
{
  private double? top;

  private double? bottom;

  private double? left;

  public double? Top
  {
    get => this.top;
    set => this.top = value;
  }

  public double? Bottom
  {
    get => this.bottom;
    set => this.bottom = value;
  }

  public double? Left
  {
    get => this.left;
    set => this.left = value;
  }

  public Margins2 Clone()
  {
    // All three fields are nullable doubles, so the memberwise copy already yields an independent
    // object.
    return (Margins2) this.MemberwiseClone();
  }

  public override bool Equals(object obj)
  {
    if (!(obj is Margins2 other))
      return false;
    double? top1 = this.Top;
    double? top2 = other.Top;
    // Two nulls match, and null never matches a value: null against 0.0 fails on HasValue.
    if (!(top1.GetValueOrDefault() == top2.GetValueOrDefault() & top1.HasValue == top2.HasValue))
      return false;
    double? bottom1 = this.Bottom;
    double? bottom2 = other.Bottom;
    if (!(bottom1.GetValueOrDefault() == bottom2.GetValueOrDefault() & bottom1.HasValue == bottom2.HasValue))
      return false;
    double? left1 = this.Left;
    double? left2 = other.Left;
    return left1.GetValueOrDefault() == left2.GetValueOrDefault() & left1.HasValue == left2.HasValue;
  }

  public override int GetHashCode()
  {
    unchecked
    {
      // Null members contribute 0 through Nullable GetHashCode; unchecked lets the multiplication
      // wrap.
      int hash = 1889805960 * -1521134295 + this.Top.GetHashCode();
      hash = hash * -1521134295 + this.Bottom.GetHashCode();
      hash = hash * -1521134295 + this.Left.GetHashCode();
      return hash;
    }
  }
}
