/*
 * Describes a named section with a list of items and an optional visibility flag, and supports
 * deep copy and comparison by value. Clone gives the copy a new list of cloned items, so changing
 * an item in one object leaves the other unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleSection : ICopyable<StyleSection>
  {
    private string _name;
    private IReadOnlyList<StringCollectionData> _items;
    private bool? _visible;

    public string Name
    {
      get { return this._name; }
      set { this._name = value; }
    }

    public IReadOnlyList<StringCollectionData> Items
    {
      get { return this._items; }
      set { this._items = value; }
    }

    public bool? Visible
    {
      get { return this._visible; }
      set { this._visible = value; }
    }

    public StyleSection Clone()
    {
      var result = (StyleSection)MemberwiseClone();
      // A null Items stays null, which keeps the hash's -1 for a null list.
      result.Items = this.Items == null ? null : this.Items.Select(x => x.Clone()).ToList();
      return result;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleSection another))
        return false;

      return this.Name == another.Name && SequenceComparison.SequenceEqual(this.Items, another.Items) && this.Visible == another.Visible;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = -522046693;
        hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
        // Only the item count goes into the hash, so sections with lists of equal length can hash
        // alike and Equals decides.
        hashCode = hashCode * -1521134295 + (this.Items == null ? -1 : this.Items.Count);
        hashCode = hashCode * -1521134295 + this.Visible.GetHashCode();
        return hashCode;
      }
    }
  }
}
