/*
 * Identifies a style by optional size, name and weight, and compares by value so instances can act
 * as hash keys, as StyleRule's Border comparison relies on.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleKey
  {
    private double? _size;
    private string _name;
    private int? _weight;

    public double? Size
    {
      get { return this._size; }
      set { this._size = value; }
    }

    public string Name
    {
      get { return this._name; }
      set { this._name = value; }
    }

    public int? Weight
    {
      get { return this._weight; }
      set { this._weight = value; }
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleKey another))
        return false;

      // Size uses exact double equality lifted to nullables, with no tolerance: null equals only
      // null, and 10.5 differs from 10.5000001.
      return this.Size == another.Size && this.Name == another.Name && this.Weight == another.Weight;
    }

    /// <summary>
    /// Changing a property after the object is stored as a dictionary key changes this hash, and
    /// the entry can no longer be found.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 702678046;
        hashCode = hashCode * -1521134295 + this.Size.GetHashCode();
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
        hashCode = hashCode * -1521134295 + this.Weight.GetHashCode();
        return hashCode;
      }
    }
  }
}
