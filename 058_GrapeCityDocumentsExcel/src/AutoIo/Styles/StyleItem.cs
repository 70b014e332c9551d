/*
 * Extends ValueFormat with three string fields: a string Level that hides the inherited
 * JsonValueKind? Level, a Key and a Value. Clone reuses ValueFormat's deep copy, and Equals layers
 * the new fields over ValueFormat.Equals.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles;

internal class StyleItem : ValueFormat, ICopyable<StyleItem>
{
  /// <summary>
  /// Hides ValueFormat.Level; inside this class base.Level reaches the JsonValueKind? one.
  /// </summary>
  private string level;

  private string key;

  private string value;

  public string Level
  {
    get => this.level;
    set => this.level = value;
  }

  public string Key
  {
    get => this.key;
    set => this.key = value;
  }

  public string Value
  {
    get => this.value;
    set => this.value = value;
  }

  public StyleItem Clone()
  {
    // ValueFormat.Clone uses MemberwiseClone, which keeps the runtime type, so the cast to
    // StyleItem succeeds. Border and Children arrive already deep-copied.
    StyleItem clone = (StyleItem) base.Clone();
    clone.Level = this.Level;
    clone.Key = this.Key;
    clone.Value = this.Value;
    return clone;
  }

  public override bool Equals(object obj)
  {
    // base.Equals(obj) already checks Name, Border, Flag, the JsonValueKind Level and Children
    // element by element; the checks after it repeat those before the string fields.
    if (!(obj is StyleItem other) || !base.Equals(obj) || base.Name != other.Name || !EqualityComparer<StyleOptions>.Default.Equals(base.Border, other.Border))
      return false;
    bool? flag1 = base.Flag;
    bool? flag2 = other.Flag;
    if (!(flag1.GetValueOrDefault() == flag2.GetValueOrDefault() & flag1.HasValue == flag2.HasValue))
      return false;
    JsonValueKind? level1 = base.Level;
    JsonValueKind? level2 = ((ValueFormat) other).Level;
    // Children is compared again here with the default comparer, that is, through the list
    // instance's own Equals.
    if (!(level1.GetValueOrDefault() == level2.GetValueOrDefault() & level1.HasValue == level2.HasValue) || !EqualityComparer<IReadOnlyList<StyleItem>>.Default.Equals(this.Children, other.Children) || this.Level != other.Level || this.Key != other.Key)
      return false;
    return this.Value == other.Value;
  }

  public override int GetHashCode()
  {
    unchecked
    {
      // base.GetHashCode is ValueFormat's hash, which is then mixed with this class's members
      // using the same multiplier.
      int hash = 116868920 * -1521134295 + base.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(base.Name);
      hash = hash * -1521134295 + EqualityComparer<StyleOptions>.Default.GetHashCode(base.Border);
      hash = hash * -1521134295 + base.Flag.GetHashCode();
      hash = hash * -1521134295 + base.Level.GetHashCode();
      hash = hash * -1521134295 + EqualityComparer<IReadOnlyList<StyleItem>>.Default.GetHashCode(this.Children);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Level);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Key);
      hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Value);
      return hash;
    }
  }
}
