/*
 * Holds an optional label, numeric bounds and order value, and compares entries by value so they
 * can be matched or used as hash keys. Equals and GetHashCode read the same four properties, so
 * entries that Equals treats as equal get the same hash.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class RangeEntry
  {
    private string _label;
    private double? _minimum;
    private double? _maximum;
    private int? _order;

    public string Label
    {
      get { return this._label; }
      set { this._label = value; }
    }

    public double? Minimum
    {
      get { return this._minimum; }
      set { this._minimum = value; }
    }

    public double? Maximum
    {
      get { return this._maximum; }
      set { this._maximum = value; }
    }

    public int? Order
    {
      get { return this._order; }
      set { this._order = value; }
    }

    public override bool Equals(object obj)
    {
      // A null argument or an object of another type fails the pattern test, so the result is
      // false.
      if (!(obj is RangeEntry another))
        return false;

      // The nullable comparisons are lifted: two nulls match, but a null Minimum never matches 0.
      return this.Label == another.Label && this.Minimum == another.Minimum && this.Maximum == another.Maximum &&
             this.Order == another.Order;
    }

    public override int GetHashCode()
    {
      // With unchecked, the multiplications wrap on overflow instead of throwing in a checked
      // build.
      unchecked
      {
        var hashCode = 140814956;
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Label);
        hashCode = hashCode * -1521134295 + this.Minimum.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Maximum.GetHashCode();
        hashCode = hashCode * -1521134295 + this.Order.GetHashCode();
        return hashCode;
      }
    }
  }
}
