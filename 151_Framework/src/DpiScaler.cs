using System;
using System.Drawing;

/// <summary>
/// The screen-DPI side of DpiScaler that the themes use: sizes drawn at 96 DPI scaled to the
/// screen's DPI.
/// </summary>
internal partial class DpiScaler
{
	private static float deviceDpiX;

	/// <summary>The horizontal DPI of the screen, read once.</summary>
	public static float DeviceDpiX
	{
		get
		{
			if (deviceDpiX == 0f)
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				{
					deviceDpiX = g.DpiX;
				}
			}
			return deviceDpiX;
		}
	}

	/// <summary>Scales a size given at 96 DPI to the screen's DPI, rounding to the nearest pixel.</summary>
	public static Size Scale(Size size)
	{
		float factor = DeviceDpiX / 96f;
		return new Size((int)Math.Round(size.Width * factor), (int)Math.Round(size.Height * factor));
	}
}
