namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    /// <summary>
    /// Provides a collection of helper methods for the different flag values.
    /// </summary>
    internal static class DatumHelper
    {
        /// <summary>
        /// Calculates a boolean value indicating whether a flag has been set.
        /// </summary>
        /// <param name="flags">The flags to calculate.</param>
        /// <param name="flagMask">The flag mask to inspect.</param>
        /// <returns><c>true</c> if the flag has been set, otherwise <c>false</c>.</returns>
        internal static bool GetFlag(ushort flags, ushort flagMask)
        {
            // Every bit in flagMask must be set for a true result, so a mask with several bits
            // asks whether all of them are set, not any of them.
            int mask = (flags & flagMask);
            return mask == flagMask;
        }

        /// <summary>
        /// Calculates a boolean value indicating whether a flag has been set.
        /// </summary>
        /// <param name="flags">The flags to calculate.</param>
        /// <param name="flagMask">The flag mask to inspect.</param>
        /// <returns><c>true</c> if the flag has been set, otherwise <c>false</c>.</returns>
        internal static bool GetFlag(short flags, short flagMask)
        {
            // The short values are widened to int, so sign extension affects both sides equally
            // and the comparison still holds for a negative mask.
            int mask = (flags & flagMask);
            return mask == flagMask;
        }

        /// <summary>
        /// Calculates a boolean value indicating whether a flag has been set.
        /// </summary>
        /// <param name="flags">The flags to calculate.</param>
        /// <param name="flagMask">The flag mask to inspect.</param>
        /// <returns><c>true</c> if the flag has been set, otherwise <c>false</c>.</returns>
        internal static bool GetFlag(ulong flags, ulong flagMask)
        {
            // Both sides are cast to long in the same way, so the result matches a direct ulong
            // comparison even when bit 63 is set.
            long mask = (long)(flags & flagMask);
            return mask == (long)flagMask;
        }

        /// <summary>
        /// Calculates a boolean value indicating whether a flag has been set.
        /// </summary>
        /// <param name="flags">The flags to calculate.</param>
        /// <param name="flagMask">The flag mask to inspect.</param>
        /// <returns><c>true</c> if the flag has been set, otherwise <c>false</c>.</returns>
        internal static bool GetFlag(byte flags, byte flagMask)
        {
            int mask = (flags & flagMask);
            return mask == flagMask;
        }

        /// <summary>
        /// Sets a flag on or off.
        /// </summary>
        /// <param name="flags">The flags being set.</param>
        /// <param name="flagMask">The flag mask to set.</param>
        /// <param name="value">If <c>true</c>, set flag on.</param>
        internal static void SetFlag(ref ushort flags, ushort flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
            }
            else
            {
                // The complement is computed as int, so it has to be cast back to ushort before
                // the AND.
                flags &= (ushort)~flagMask;
            }
        }

        /// <summary>
        /// Sets a flag on or off.
        /// </summary>
        /// <param name="flags">The flags being set.</param>
        /// <param name="flagMask">The flag mask to set.</param>
        /// <param name="value">If <c>true</c>, set flag on.</param>
        internal static void SetFlag(ref short flags, short flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
            }
            else
            {
                // The complement is computed as int, so it has to be cast back to short before the
                // AND.
                flags &= (short)~flagMask;
            }
        }

        /// <summary>
        /// Sets a flag on or off.
        /// </summary>
        /// <param name="flags">The flags being set.</param>
        /// <param name="flagMask">The flag mask to set.</param>
        /// <param name="value">If <c>true</c>, set flag on.</param>
        internal static void SetFlag(ref ulong flags, ulong flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
            }
            else
            {
                flags &= ~flagMask;
            }
        }

        /// <summary>
        /// Sets a flag on or off.
        /// </summary>
        /// <param name="flags">The flags being set.</param>
        /// <param name="flagMask">The flag mask to set.</param>
        /// <param name="value">If <c>true</c>, set flag on.</param>
        internal static void SetFlag(ref byte flags, byte flagMask, bool value)
        {
            if (value)
            {
                flags |= flagMask;
            }
            else
            {
                // The complement is computed as int, so it has to be cast back to byte before the
                // AND.
                flags &= (byte)~flagMask;
            }
        }
    }
}
