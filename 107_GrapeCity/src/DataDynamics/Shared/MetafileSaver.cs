/*
 * Declares private P/Invoke bindings to gdi32 and kernel32 for turning an enhanced metafile handle
 * into Windows metafile bits and for locking global memory.
 */
using System;
using System.Runtime.InteropServices;

namespace DataDynamics.Shared
{
	internal class MetafileSaver
	{
		/// <summary>
		/// Passing zero for lpBuffer returns the required buffer size instead of copying.
		/// </summary>
		[DllImport("gdi32",SetLastError=true,EntryPoint="GetWinMetaFileBits")]
		private static extern uint GetWinMetaFileBitsExtern(IntPtr hemf, uint cbBuffer, IntPtr lpBuffer, int fnMapMode, IntPtr hdcRef);

		/// <summary>
		/// Each GlobalLock call needs a matching GlobalUnlock call.
		/// </summary>
		[DllImport("kernel32",SetLastError=true,EntryPoint="GlobalLock")]
		private static extern IntPtr GlobalLockExtern(IntPtr hMem);

		[DllImport("kernel32",SetLastError=true,EntryPoint="GlobalUnlock")]
		private static extern bool GlobalUnlockExtern(IntPtr hMem);
	}
}
