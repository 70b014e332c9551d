/*
 * Holds a name, a StyleOptions border, an optional flag, an optional JsonValueKind level and a
 * list of child StyleItem entries. Clone deep-copies the border and the child list. Equals
 * compares children as sequences, and the hash uses only the child count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

internal class ValueFormat : ICopyable<ValueFormat>
{
  private string name;

  private StyleOptions border;

  private bool? flag;

  private JsonValueKind? level;

  /// <summary>
  /// Elements are StyleItem, which itself derives from ValueFormat, so a format can nest further
  /// formats.
  /// </summary>
  private IReadOnlyList<StyleItem> children;

  public string Name
  {
    get => this.name;
    set => this.name = value;
  }

  public StyleOptions Border
  {
    get => this.border;
    set => this.border = value;
  }

  public bool? Flag
  {
    get => this.flag;
    set => this.flag = value;
  }

  public JsonValueKind? Level
  {
    get => this.level;
    set => this.level = value;
  }

  public IReadOnlyList<StyleItem> Children
  {
    get => this.children;
    set => this.children = value;
  }

  public ValueFormat Clone()
  {
    ValueFormat clone = (ValueFormat) this.MemberwiseClone();
    clone.Border = this.Border?.Clone();
    // item.Clone() binds to StyleItem.Clone at compile time, so a NestedStyleItem element is
    // copied by that method rather than its own Clone. A null element throws.
    clone.Children = this.Children == null ? (IReadOnlyList<StyleItem>) null : (IReadOnlyList<StyleItem>) this.Children.Select<StyleItem, StyleItem>((Func<StyleItem, StyleItem>) (item => item.Clone())).ToList<StyleItem>();
    return clone;
  }

  public override bool Equals(object obj)
  {
    // Name is compared by string value; a null and a non-null Name differ.
    if (!(obj is ValueFormat other) || this.Name != other.Name || !EqualityComparer<StyleOptions>.Default.Equals(this.Border, other.Border))
      return false;
    bool? flag1 = this.Flag;
    bool? flag2 = other.Flag;
    if (!(flag1.GetValueOrDefault() == flag2.GetValueOrDefault() & flag1.HasValue == flag2.HasValue))
      return false;
    JsonValueKind? level1 = this.Level;
    JsonValueKind? level2 = other.Level;
    // Null and a set Level differ even if the set value is the enum's default.
    if (!(level1.GetValueOrDefault() == level2.GetValueOrDefault() & level1.HasValue == level2.HasValue))
      return false;
    return SequenceComparison.SequenceEqual<StyleItem>(this.Children, other.Children);
  }

  public override int GetHashCode()
  {
    unchecked
    {
      int hash = -507004168 * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
      hash = hash * -1521134295 + EqualityComparer<StyleOptions>.Default.GetHashCode(this.Border);
      hash = hash * -1521134295 + this.Flag.GetHashCode();
      hash = hash * -1521134295 + this.Level.GetHashCode();
      // Only the child count enters the hash (-1 for null), so two formats whose children compare
      // equal element by element and have the same count also hash alike.
      hash = hash * -1521134295 + (this.Children == null ? -1 : this.Children.Count);
      return hash;
    }
  }
}
