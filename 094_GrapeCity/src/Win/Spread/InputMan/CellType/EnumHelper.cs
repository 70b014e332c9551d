using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal static class EnumHelper
    {
        /// <summary>
        /// Calculates the number of bits necessay to represent the specified integer.
        /// </summary>
        /// <param name="x">Integer.</param>
        /// <returns>Number of bits.</returns>
        public static int GetBitCount(uint x)
        {
            int n = 0;
            while (x > 0)
            {
                // Clearing the lowest set bit each pass counts set bits, not bit width; for
                // example 12 (1100) takes two passes and returns 2.
                x &= x - 1;
                n++;
            }
            return n;
        }

        public static bool IsEnumValid(System.Enum enumValue, int value, int minValue, int maxValue)
        {
            // The enum argument is ignored; only the numeric bounds, inclusive on both ends,
            // decide the result.
            bool result = (value >= minValue && value <= maxValue);
            return result;
        }

        public static bool ValidateEnum(System.Type enumType, object value)
        {
            // Null is rejected first because Enum.IsDefined throws on null.
            return value != null && Enum.IsDefined(enumType, value);
        }
    }
}
