/*
 * Owns the unmanaged script cache that the Script shaping, placing and drawing calls fill and
 * reuse by reference, and frees it through Usp.ScriptFreeCache on Dispose or finalization.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Uniscribe
{
    /// <summary>
    /// Provides a buffer for <see cref="Script"/>.
    /// </summary>
    internal sealed class ScripCache : IDisposable
    {
        internal IntPtr Buffer;

        ~ScripCache()
        {
            if (Buffer != IntPtr.Zero)
                Usp.ScriptFreeCache(ref Buffer);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (Buffer != IntPtr.Zero)
                Usp.ScriptFreeCache(ref Buffer);
        }
    }
}
