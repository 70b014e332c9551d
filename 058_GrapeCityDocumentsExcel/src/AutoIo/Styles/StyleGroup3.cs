/*
 * Holds an optional scale and a list of sections, and supports deep copy and comparison by value.
 * Clone builds a new list of cloned sections, so the copy shares no section with the original.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class StyleGroup3 : ICopyable<StyleGroup3>
  {
    private double? _scale;
    private IReadOnlyList<StyleSection> _sections;

    public double? Scale
    {
      get { return this._scale; }
      set { this._scale = value; }
    }

    public IReadOnlyList<StyleSection> Sections
    {
      get { return this._sections; }
      set { this._sections = value; }
    }

    public StyleGroup3 Clone()
    {
      var result = (StyleGroup3)MemberwiseClone();
      // A null list stays null rather than becoming empty.
      result.Sections = this.Sections == null ? null : this.Sections.Select(x => x.Clone()).ToList();
      return result;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is StyleGroup3 another))
        return false;

      return this.Scale == another.Scale && SequenceComparison.SequenceEqual(this.Sections, another.Sections);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = -892417595;
        hashCode = hashCode * -1521134295 + this.Scale.GetHashCode();
        // Only the section count enters the hash, not the sections themselves. A null list gives
        // -1, so it hashes differently from an empty list's 0.
        hashCode = hashCode * -1521134295 + (this.Sections == null ? -1 : this.Sections.Count);
        return hashCode;
      }
    }
  }
}
