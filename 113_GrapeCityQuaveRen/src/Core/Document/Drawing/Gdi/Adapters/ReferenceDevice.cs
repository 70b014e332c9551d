/*
 * Reads DPI and page scale from a GDI+ Graphics built over a 1×1 bitmap the first time any
 * property is read, caches them in a static nullable DeviceInfo, and serves later reads from that
 * cache; the bitmap and Graphics are disposed right after measuring.
 */
using System.Linq.Expressions;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal static class ReferenceDevice
	{
		private static DeviceInfo? _deviceInfo;
		public static DeviceInfo ReferenceDeviceInfo
		{
			get { EnsureDeviceInfo(); return _deviceInfo.Value; }
		}

		public static float DotsPerInchX
		{
			get { EnsureDeviceInfo(); return _deviceInfo.Value.DpiX; }
		}

		public static float DotsPerInchY
		{
			get { EnsureDeviceInfo(); return _deviceInfo.Value.DpiY; }
		}

		public static float PageScale
		{
			get { EnsureDeviceInfo(); return _deviceInfo.Value.PageScale; }
		}

		private static void EnsureDeviceInfo()
		{
			if (_deviceInfo.HasValue) return;
			using (var bmp = new Bitmap(1, 1))
			{
				using (var g = Graphics.FromImage(bmp))
				{
					_deviceInfo = new DeviceInfo(g.DpiX, g.DpiY, g.PageScale);
				}
			}
		}
	}
}
