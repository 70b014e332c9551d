/*
 * Reports whether a GDI+ Graphics draws to a raster printer, by asking GDI for the technology of
 * the Graphics' device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Viewer.Win.Printing
{
	using System.Drawing;

	[System.Security.SecuritySafeCritical]
	static class GraphicsExt
	{
		[DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		public const int TECHNOLOGY = 2;
		public const int DT_RASDISPLAY = 1;
		public const int DT_RASPRINTER = 2;
		public const int DT_RASCAMERA = 3;
		public const int DT_CHARSTREAM = 4;
		public const int DT_METAFILE = 5;
		public const int DT_DISPFILE = 6;

		public static bool IsPrinter(this Graphics graphics)
		{
			// The device context is released right after the query, because a Graphics cannot draw
			// while its HDC is held.
			var hdc = graphics.GetHdc();
			var result = GetDeviceCaps(hdc, TECHNOLOGY);
			graphics.ReleaseHdc(hdc);
			return result == DT_RASPRINTER;
		}
	}
}
