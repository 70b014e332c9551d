/*
 * Reads the horizontal DPI from a Graphics over a 1x1 bitmap once and caches it.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	internal static class DpiInfo
	{
		public const int RenderDpi = 96;
		public static float ScreenDpi
		{
			get
			{
				if (_screenDpi < 0)
				{
					using (Bitmap bmp = new Bitmap(1, 1))
					using (Graphics g = Graphics.FromImage(bmp))
						_screenDpi = g.DpiX;
				}
				return _screenDpi;
			}
		}
		/// <summary>
		/// The value -1 marks that no DPI has been measured yet.
		/// </summary>
		public static float _screenDpi = -1;
	}
}
