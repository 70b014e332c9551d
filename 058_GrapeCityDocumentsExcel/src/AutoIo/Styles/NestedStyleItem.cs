/*
 * Extends StyleItem with a list-valued Name that hides the inherited string Name. Equals runs the
 * StyleItem and ValueFormat checks and then compares the new list element by element. The hash
 * uses counts instead of element hashes for the two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

internal class NestedStyleItem : StyleItem, ICopyable<NestedStyleItem>
{
  /// <summary>
  /// Because this hides ValueFormat.Name, code here reaches the string name only through base.Name
  /// or a cast to ValueFormat.
  /// </summary>
  private IReadOnlyList<DoubleOrTextValue> name;

  public IReadOnlyList<DoubleOrTextValue> Name
  {
    get => this.name;
    set => this.name = value;
  }

  public override bool Equals(object obj)
  {
    // base.Equals is StyleItem.Equals, which itself runs ValueFormat.Equals. The checks repeated
    // here re-test the same inherited members before the list comparison at the end.
    if (!(obj is NestedStyleItem other) || !base.Equals(obj) || base.Name != ((ValueFormat) other).Name || !EqualityComparer<StyleOptions>.Default.Equals(this.Border, other.Border))
      return false;
    bool? flag1 = this.Flag;
    bool? flag2 = other.Flag;
    if (!(flag1.GetValueOrDefault() == flag2.GetValueOrDefault() & flag1.HasValue == flag2.HasValue))
      return false;
    // The cast is needed because StyleItem declares a string Level that hides ValueFormat's
    // JsonValueKind? Level. base.Level further down therefore means the string.
    JsonValueKind? level1 = ((ValueFormat) this).Level;
    JsonValueKind? level2 = ((ValueFormat) other).Level;
    return level1.GetValueOrDefault() == level2.GetValueOrDefault() & level1.HasValue == level2.HasValue && SequenceComparison.SequenceEqual<StyleItem>(this.Children, other.Children) && base.Level == other.Level && this.Key == other.Key && this.Value == other.Value && SequenceComparison.SequenceEqual<DoubleOrTextValue>(this.Name, other.Name);
  }

  public override int GetHashCode()
  {
    unchecked
    {
      int hash = -459772005 * -1521134295 + base.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(base.Name);
      hash = hash * -1521134295 + EqualityComparer<StyleOptions>.Default.GetHashCode(this.Border);
      hash = hash * -1521134295 + this.Flag.GetHashCode();
      hash = hash * -1521134295 + ((ValueFormat) this).Level.GetHashCode();
      // Only the list sizes enter the hash, with -1 for a null list, so element hashes are never
      // computed.
      hash = hash * -1521134295 + (this.Children == null ? -1 : this.Children.Count);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(base.Level);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Key);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Value);
      hash = hash * -1521134295 + (this.Name == null ? -1 : this.Name.Count);
      return hash;
    }
  }

  public NestedStyleItem Clone()
  {
    NestedStyleItem clone = (NestedStyleItem) this.MemberwiseClone();
    // Only Name gets a fresh list here; all other fields come from MemberwiseClone. A null element
    // in Name throws, because item.Clone() is called without a null check.
    clone.Name = this.Name == null ? (IReadOnlyList<DoubleOrTextValue>) null : (IReadOnlyList<DoubleOrTextValue>) this.Name.Select<DoubleOrTextValue, DoubleOrTextValue>((Func<DoubleOrTextValue, DoubleOrTextValue>) (item => item.Clone())).ToList<DoubleOrTextValue>();
    return clone;
  }
}
