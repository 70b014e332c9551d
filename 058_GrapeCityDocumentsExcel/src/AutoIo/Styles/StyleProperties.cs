using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

/// <summary>
/// The cell-type settings CellStyleData2 keeps in one holder: merge, shrink, indentation,
/// direction, conditions, extras and wrapping.
/// </summary>
internal class StyleProperties : ICopyable<StyleProperties>
{
  public bool? Enabled { get; set; }

  public bool? Locked { get; set; }

  public double? Offset { get; set; }

  public CellTypeDirection? Direction { get; set; }

  public IReadOnlyList<DoubleOrTextValue> Items { get; set; }

  public IReadOnlyList<EmptyOptions> Ranges { get; set; }

  public bool? Hidden { get; set; }

  /// <summary>
  /// A copy with its own lists (the items themselves are shared).
  /// </summary>
  public StyleProperties Clone()
  {
    StyleProperties clone = (StyleProperties) this.MemberwiseClone();
    clone.Items = this.Items?.ToList();
    clone.Ranges = this.Ranges?.ToList();
    return clone;
  }

  public override bool Equals(object obj)
  {
    if (!(obj is StyleProperties other))
      return false;
    return this.Enabled == other.Enabled && this.Locked == other.Locked && Nullable.Equals(this.Offset, other.Offset)
      && Nullable.Equals(this.Direction, other.Direction) && this.Hidden == other.Hidden
      && SameItems(this.Items, other.Items) && SameItems(this.Ranges, other.Ranges);
  }

  public override int GetHashCode()
  {
    unchecked
    {
      int hash = this.Enabled.GetHashCode();
      hash = hash * -1521134295 + this.Locked.GetHashCode();
      hash = hash * -1521134295 + this.Offset.GetHashCode();
      hash = hash * -1521134295 + this.Direction.GetHashCode();
      hash = hash * -1521134295 + this.Hidden.GetHashCode();
      hash = hash * -1521134295 + (this.Items?.Count ?? -1);
      hash = hash * -1521134295 + (this.Ranges?.Count ?? -1);
      return hash;
    }
  }

  private static bool SameItems<T>(IReadOnlyList<T> first, IReadOnlyList<T> second)
  {
    if (first == null || second == null)
      return first == second;
    return first.SequenceEqual(second);
  }
}
