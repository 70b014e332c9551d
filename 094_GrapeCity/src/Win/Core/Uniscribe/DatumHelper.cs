/*
 * Bit helpers shared by the Uniscribe structs, overloaded for byte, short, ushort and ulong flag
 * words so that each struct can test and change its own packed bits.
 */
namespace GrapeCity.Win.Core.Uniscribe
{
    internal static class DatumHelper
    {
        /// <summary>
        /// True only when every bit of the mask is set, so a two-bit mask of 3 tested against flags
        /// of 1 gives false; the callers shown pass single-bit masks.
        /// </summary>
        internal static bool GetFlag(ushort flags, ushort flagMask)
        {
            return (flags & flagMask) == flagMask;
        }

        internal static bool GetFlag(short flags, short flagMask)
        {
            return (flags & flagMask) == flagMask;
        }

        internal static bool GetFlag(ulong flags, ulong flagMask)
        {
            return (flags & flagMask) == flagMask;
        }

        internal static bool GetFlag(byte flags, byte flagMask)
        {
            return (flags & flagMask) == flagMask;
        }

        /// <summary>
        /// Sets or clears the mask bits and leaves all other bits alone; the cast back is needed
        /// because ~ on a ushort yields an int.
        /// </summary>
        internal static void SetFlag(ref ushort flags, ushort flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
                return;
            }
            flags &= (ushort)~flagMask;
        }

        internal static void SetFlag(ref short flags, short flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
                return;
            }
            flags &= (short)~flagMask;
        }

        internal static void SetFlag(ref ulong flags, ulong flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
                return;
            }
            flags &= ~flagMask;
        }

        internal static void SetFlag(ref byte flags, byte flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
                return;
            }
            flags &= (byte)~flagMask;
        }
    }
}
