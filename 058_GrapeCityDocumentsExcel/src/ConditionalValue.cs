/*
 * Holds one conditional-format value: its kind, a raw Value, and an inclusive flag that both
 * constructors default to true. A string Value counts as a formula only when it starts with '='
 * and has more text after it, so "=" alone does not. IsAutomatic is true for Min, Max, AutoMin and
 * AutoMax. Copy hands the same Value object to the new instance.
 */
namespace GrapeCity.Documents.Excel
{
  internal class ConditionalValue
  {
    public ColorScaleValueType kind;
    public object Value;
    public bool isInclusive;

    public bool IsFormula
    {
      get
      {
        string s = this.Value as string;
        if (this.Value != null && s != null)
          return s.Length > 1 && s[0] == '=';
        return false;
      }
    }

    public bool IsAutomatic
    {
      get
      {
        if (this.kind != ColorScaleValueType.Min && this.kind != ColorScaleValueType.Max && (this.kind != ColorScaleValueType.AutoMin && this.kind != ColorScaleValueType.AutoMax))
          return false;
        return true;
      }
    }

    public ConditionalValue()
    {
      this.isInclusive = true;
    }

    public ConditionalValue(object value, ColorScaleValueType kind = ColorScaleValueType.Percent, bool isInclusive = true)
    {
      this.kind = kind;
      this.Value = value;
      this.isInclusive = isInclusive;
    }

    public ConditionalValue Copy()
    {
      return new ConditionalValue(this.Value, this.kind, this.isInclusive);
    }
  }
}
