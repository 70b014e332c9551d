/*
 * Clamps a 16-bit value to the largest number that fits in the given bit count, 2^n − 1;
 * TrimBits(300, 8) returns 255 and TrimBits(100, 8) returns 100.
 */
using System;

namespace GrapeCity.SpreadBuilder.Tools
{
    class BitTools
    {
        public static UInt16 TrimBits(UInt16 theValue, Byte numberOfBits)
        {
            UInt16 maximum = (UInt16)(Math.Pow(2, numberOfBits) - 1);
            // Negative numbers are represented in 2's complement in EXCEL.
            if (theValue > maximum)
            {
                return (UInt16)maximum;
            }
            if (theValue < 0)
            {
                return 0;
            }
            return theValue;
        }
    }
}
