/*
 * Holds the native script cache handle that the Script methods pass by reference into the shaping
 * and placing calls, and frees it either in Dispose, which also suppresses the finalizer, or in
 * the finalizer.
 */
using System;
using GrapeCity.Win.Platform;

namespace GrapeCity.Win.Core.Uniscribe
{
    internal sealed class ScripCache : IDisposable
    {
        internal IntPtr Buffer;

        ~ScripCache()
        {
            if (Buffer != IntPtr.Zero)
            {
                // release handle
                Usp.ScriptFreeCache(ref Buffer);
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (Buffer != IntPtr.Zero)
            {
                // release handle
                Usp.ScriptFreeCache(ref Buffer);
            }
        }
    }
}
