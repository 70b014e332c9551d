/*
 * Splits 32-bit values and native pointers into 16-bit halves and joins two halves back into one
 * value, as in Windows message parameters.
 */
using System;

namespace C1.Framework
{
    internal sealed class NumberTranslator
    {
        public static ushort LowWord(uint value) => (ushort)(value & 65535U);
        public static ushort HighWord(uint value) => (ushort)((value & 4294901760U) >> 16);
        public static short LowWord(Int32 value) => (System.Int16)LowWord((System.UInt32)value);
        public static short HighWord(Int32 value) => (System.Int16)HighWord((System.UInt32)value);
        public static short LowWord(IntPtr intValue)
        {
            if (System.IntPtr.Size == 4) //  32bit
                return LowWord(intValue.ToInt32());
            // is 64bit
            return LowWord((Int32)(intValue.ToInt64() & uint.MaxValue));
        }
        public static short HighWord(IntPtr intValue)
        {
            if (System.IntPtr.Size == 4) //  32bit
                return HighWord(intValue.ToInt32());
            // is 64bit
            return HighWord((Int32)(intValue.ToInt64() & uint.MaxValue));
        }
        /// <summary>
        /// With low 0x0003 and high 0x0002 the result is 0x00020003.
        /// </summary>
        public static uint MakeDoubleWord(ushort lowWord, ushort highWord) => (uint)(lowWord | highWord << 16);
        /// <summary>
        /// Casting to ushort first stops a negative low word from sign-extending into the high
        /// half.
        /// </summary>
        public static int MakeDoubleWord(short lowWord, short highWord) => (int)MakeDoubleWord((ushort)lowWord, (ushort)highWord);
    }
}
