/*
 * Holds an integer either as a 64-bit number or as unparsed text, and converts it to nullable or
 * zero-defaulted int, uint and long. Every conversion goes through ToNullableLong, directly or
 * through GetLongOrDefault, so they all share one rule: LongValue first, then parsed text.
 * Equality and hashing compare the stored number and text, not the parsed result.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal class IntegerValue : ICopyable<IntegerValue>
  {
    private long? longValue;
    private string textValue;

    public IntegerValue()
    {
    }

    public IntegerValue(int value) => this.LongValue = new long?((long) value);

    public IntegerValue(long value) => this.LongValue = new long?(value);

    /// <summary>
    /// A missing input gives a null object rather than an empty IntegerValue, so absence stays
    /// null.
    /// </summary>
    public static IntegerValue FromNullableInt(int? value)
    {
      return !value.HasValue ? null : new IntegerValue(value.Value);
    }

    public static IntegerValue FromInt(int value) => new IntegerValue(value);

    public static IntegerValue FromNullableLong(long? value)
    {
      return !value.HasValue ? null : new IntegerValue(value.Value);
    }

    public static IntegerValue FromLong(long value) => new IntegerValue(value);

    public int? ToNullableInt()
    {
      long? number = this.ToNullableLong();
      // Convert.ToInt32 throws OverflowException when the number is outside int range, for example
      // 3000000000.
      return !number.HasValue ? new int?() : new int?(Convert.ToInt32(number.Value));
    }

    public uint? ToNullableUInt()
    {
      long? number = this.ToNullableLong();
      // A negative number such as -1 throws OverflowException here.
      return !number.HasValue ? new uint?() : new uint?(Convert.ToUInt32(number.Value));
    }

    /// <summary>
    /// LongValue wins over TextValue. Text is parsed with the invariant culture and
    /// NumberStyles.Integer, so "-42" gives -42, while "1,000" and "12.5" give null.
    /// </summary>
    public long? ToNullableLong()
    {
      if (!this.LongValue.HasValue && this.TextValue == null)
        return new long?();
      if (this.LongValue.HasValue)
        return this.LongValue;
      long result;
      return this.TextValue != null && long.TryParse(this.TextValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? new long?(result) : new long?();
    }

    /// <summary>
    /// Returns 0 for a null object, an empty one, or text that does not parse.
    /// </summary>
    internal static long GetLongOrDefault(IntegerValue value)
    {
      long? nullable = value == null ? new long?() : value.ToNullableLong();
      return !nullable.HasValue ? 0L : nullable.GetValueOrDefault();
    }

    /// <summary>
    /// Zero-defaulting covers only missing values; a long outside int range still throws in
    /// Convert.ToInt32.
    /// </summary>
    internal static int ToIntOrZero(IntegerValue value) => Convert.ToInt32(IntegerValue.GetLongOrDefault(value));

    internal static uint ToUIntOrZero(IntegerValue value) => Convert.ToUInt32(IntegerValue.GetLongOrDefault(value));

    public long? LongValue
    {
      get => this.longValue;
      set => this.longValue = value;
    }

    public string TextValue
    {
      get => this.textValue;
      set => this.textValue = value;
    }

    /// <summary>
    /// Unlike DoubleOrTextValue, the number wins over the text here when both are set.
    /// </summary>
    public override string ToString()
    {
      return this.LongValue.HasValue ? this.LongValue.Value.ToString() : this.TextValue;
    }

    public IntegerValue Clone() => (IntegerValue) this.MemberwiseClone();

    /// <summary>
    /// Both presence and value of LongValue must match, and so must the text, so text "5" is not
    /// equal to the number 5.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is IntegerValue other && this.LongValue.GetValueOrDefault() == other.LongValue.GetValueOrDefault() & this.LongValue.HasValue == other.LongValue.HasValue && this.TextValue == other.TextValue;
    }

    public override int GetHashCode()
    {
      return (unchecked (-984934258 * -1521134295) + this.LongValue.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.TextValue);
    }
  }
}
