using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// OLE declarations that UnsafeNativeMethods.OleLoadPicture returns: the picture object of an
	/// OLE picture stream (Windows only), read by Picture for pictures of older layouts.
	/// </summary>
	internal static class SafeNativeMethods
	{
		/// <summary>The first members of the OLE IPicture interface, in their table order.</summary>
		[ComImport, Guid("7BF80980-BF32-101A-8BBB-00AA00300CAB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPicture
		{
			IntPtr GetHandle();
			IntPtr GetHPal();
			short GetPictureType();
		}
	}
}
