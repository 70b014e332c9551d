/*
 * Pairs one StyleKey with a list of RangeEntry items and compares rules by value, for use as
 * IBorderCollectionData.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleRule : IBorderCollectionData
  {
    private StyleKey _border;
    private IReadOnlyList<RangeEntry> _borders;

    public StyleKey Border
    {
      get { return this._border; }
      set { this._border = value; }
    }

    public IReadOnlyList<RangeEntry> Borders
    {
      get { return this._borders; }
      set { this._borders = value; }
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleRule another))
        return false;

      // The key goes through the default comparer, so two null keys match; the two lists are
      // compared by SequenceComparison.SequenceEqual.
      return EqualityComparer<StyleKey>.Default.Equals(this.Border, another.Border) && SequenceComparison.SequenceEqual(this.Borders, another.Borders);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 1349088080;
        hashCode = hashCode * -1521134295 + EqualityComparer<StyleKey>.Default.GetHashCode(this.Border);
        // The list adds only its count to the hash, with -1 for null.
        hashCode = hashCode * -1521134295 + (this.Borders == null ? -1 : this.Borders.Count);
        return hashCode;
      }
    }
  }
}
