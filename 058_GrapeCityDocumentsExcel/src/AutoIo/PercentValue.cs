/*
 * Holds a percentage as a number or as text, and converts it to a fraction, to a rounded integer,
 * or to an integer scaled by 100000.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class PercentValue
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
    /// DoubleValue wins. Otherwise text ending in % is divided by 100, so "50%" gives 0.5 and "0.5"
    /// also gives 0.5; text that does not parse gives null.
    /// </summary>
    public double? GetValue()
    {
      if (!this.DoubleValue.HasValue && this.TextValue == null)
        return new double?();
      if (this.DoubleValue.HasValue)
        return this.DoubleValue;
      return this.TextValue != null ? PercentValue.ParsePercent(this.TextValue) : new double?();
    }

    public int? GetIntValue()
    {
      double? nullable = this.GetValue();
      // Convert.ToInt32 rounds halves to even, so 0.5 gives 0 and 1.5 gives 2; values beyond int
      // range throw.
      return !nullable.HasValue ? new int?() : new int?(Convert.ToInt32(nullable.Value));
    }

    public static int GetIntOrZero(PercentValue value) => value == null ? 0 : value.GetIntValue().GetValueOrDefault();

    public int? GetScaledInt()
    {
      double? nullable = this.GetValue();
      // Example: "50%" becomes 0.5, which is scaled to 50000.
      return !nullable.HasValue ? new int?() : new int?(Convert.ToInt32(nullable.Value * 100000.0));
    }

    private static double? ParsePercent(string text)
    {
      bool isPercent = text.EndsWith("%");
      if (isPercent)
        text = text.Substring(0, text.Length - 1);
      double result;
      return !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? new double?() : new double?(isPercent ? (result / 100.0) : result);
    }
  }
}
