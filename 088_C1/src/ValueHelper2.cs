/*
 * Small value checks: counting set bits, an inclusive integer range test, and enum membership that
 * treats null as undefined.
 */
using System;

internal static class ValueHelper2
{
  public static int CountBits(uint v)
  {
    int num = 0;
    // Each pass clears the lowest set bit, so 11 (binary 1011) loops three times.
    for (; v > 0U; v &= v - 1U)
      ++num;
    return num;
  }

  public static bool IsInRange(Enum @enum, int value, int minValue, int maxValue)
  {
    return value >= minValue && value <= maxValue;
  }

  public static bool IsDefinedValue(Type type, object value)
  {
    return value != null && Enum.IsDefined(type, value);
  }
}
