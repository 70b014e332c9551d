/*
 * Holds a value that is either a number or unparsed text. A helper reduces it to a double, and
 * equality and hashing compare the stored values, so instances can be copied and compared like
 * plain values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class DoubleOrTextValue : ICopyable<DoubleOrTextValue>
  {
    private double? doubleValue;
    private string textValue;

    public double? DoubleValue
    {
      get => this.doubleValue;
      set => this.doubleValue = value;
    }

    public string TextValue
    {
      get => this.textValue;
      set => this.textValue = value;
    }

    /// <summary>
    /// Text wins over the number when both are set; with neither set the result is null.
    /// </summary>
    public override string ToString() => this.TextValue ?? this.DoubleValue?.ToString();

    /// <summary>
    /// A null object, an empty pair, or text that does not parse gives 0. A set DoubleValue is
    /// returned without looking at the text. Example: TextValue "1,234.5" gives 1234.5, because
    /// thousands separators are allowed.
    /// </summary>
    internal static double ToDouble(DoubleOrTextValue value)
    {
      if (value == null)
        return 0.0;
      if (value.DoubleValue.HasValue)
        return value.DoubleValue.Value;
      double result;
      // This parse uses the invariant culture, so the text reads the same on every machine.
      return value.TextValue != null && double.TryParse(value.TextValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result) ? result : 0.0;
    }

    /// <summary>
    /// A shallow copy is enough, since the fields are a nullable double and an immutable string.
    /// </summary>
    public DoubleOrTextValue Clone() => (DoubleOrTextValue) this.MemberwiseClone();

    /// <summary>
    /// Equal only when both sides hold a number or both do not, the numbers match, and the texts
    /// match ordinally.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is DoubleOrTextValue other && this.DoubleValue.GetValueOrDefault() == other.DoubleValue.GetValueOrDefault() & this.DoubleValue.HasValue == other.DoubleValue.HasValue && this.TextValue == other.TextValue;
    }

    public override int GetHashCode()
    {
      return (unchecked (-751391382 * -1521134295) + this.DoubleValue.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.TextValue);
    }
  }
}
