/*
 * Tells whether a Graphics draws to a printer by asking GDI for the device's technology through
 * GetDeviceCaps on the Graphics' device context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class DeviceHelper
	{
		#region Constants and Fields

		private const int TECHNOLOGY = 2;
		private const int DT_RASDISPLAY = 1;
		private const int DT_RASPRINTER = 2;
		private const int DT_RASCAMERA = 3;
		private const int DT_CHARSTREAM = 4;
		private const int DT_METAFILE = 5;
		private const int DT_DISPFILE = 6;

		#endregion

		#region Public Methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsPrinter(this Graphics graphics)
		{
			// The HDC is released right after the query, because the Graphics cannot be used while
			// its HDC is held.
			var hdc = graphics.GetHdc();
			var technology = GetDeviceCaps(hdc, TECHNOLOGY);
			graphics.ReleaseHdc(hdc);
			// Raster printers and character stream devices count as printers; displays, metafiles
			// and the other kinds do not.
			return technology == DT_RASPRINTER || technology == DT_CHARSTREAM;
		}

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		#endregion

	}
}
