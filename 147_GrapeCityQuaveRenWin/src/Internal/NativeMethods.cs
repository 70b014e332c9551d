/*
 * Declares private P/Invoke entry points into gdi32 and kernel32: one turns an enhanced metafile
 * handle into Windows metafile bits, and two lock and unlock a global memory handle.
 */
using System;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class NativeMethods
    {
        /// <summary>
        /// With SetLastError set, a caller can read the Win32 error code through
        /// Marshal.GetLastWin32Error after a failed call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32", EntryPoint = "GetWinMetaFileBits", SetLastError = true)]
        private static extern uint GetWinMetaFileBitsExtern(IntPtr hemf, uint cbBuffer, IntPtr lpBuffer, int fnMapMode, IntPtr hdcRef);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GlobalLock", SetLastError = true)]
        private static extern IntPtr GlobalLockExtern(IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GlobalUnlock", SetLastError = true)]
        private static extern bool GlobalUnlockExtern(IntPtr hMem);
    }
}
