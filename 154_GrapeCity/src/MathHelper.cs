using System;

namespace GrapeCity
{
    /// <summary>
    /// Small numeric helpers of the spreadsheet and drawing code: clamping, bit counts, table sizes
    /// and rounding.
    /// </summary>
    internal static class MathHelper
    {
        /// <summary>The value limited to the range min..max.</summary>
        public static int Clamp(int min, int max, int value)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>The value limited to the range min..max.</summary>
        public static double Clamp(double min, double max, double value)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>The number of set bits.</summary>
        public static int PopCnt(int value)
        {
            return PopCnt((ulong)(uint)value);
        }

        /// <summary>The number of set bits.</summary>
        public static int PopCnt(long value)
        {
            return PopCnt((ulong)value);
        }

        /// <summary>The number of set bits.</summary>
        public static int PopCnt(ulong value)
        {
            value -= (value >> 1) & 0x5555555555555555UL;
            value = (value & 0x3333333333333333UL) + ((value >> 2) & 0x3333333333333333UL);
            return (int)((((value + (value >> 4)) & 0x0F0F0F0F0F0F0F0FUL) * 0x0101010101010101UL) >> 56);
        }

        /// <summary>The smallest power of two greater than value.</summary>
        public static int NextLargestPowerOf2(int value)
        {
            value |= value >> 1;
            value |= value >> 2;
            value |= value >> 4;
            value |= value >> 8;
            value |= value >> 16;
            return value + 1;
        }

        /// <summary>The smallest prime not less than min (a hash table size).</summary>
        public static int GetPrime(int min)
        {
            for (int candidate = Math.Max(min, 2); ; candidate++)
            {
                bool prime = true;
                for (int d = 2; d * d <= candidate; d++)
                {
                    if (candidate % d == 0)
                    {
                        prime = false;
                        break;
                    }
                }
                if (prime)
                    return candidate;
            }
        }

        /// <summary>The value rounded to the nearest multiple of step (halves away from zero).</summary>
        public static int RoundToNearest(int value, int step)
        {
            return (int)Math.Round(value / (double)step, MidpointRounding.AwayFromZero) * step;
        }
    }
}
