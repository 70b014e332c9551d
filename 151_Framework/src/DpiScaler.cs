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

	/// <summary>Whether the screen's DPI differs from the 96 DPI the skins' bitmaps are drawn for.</summary>
	public static bool IsScalingRequired
	{
		get { return DeviceDpiX != 96f; }
	}

	/// <summary>A copy of the image stretched to the screen's DPI.</summary>
	public static Image Scale(Image image)
	{
		return Scale(image, System.Drawing.Drawing2D.InterpolationMode.Default);
	}

	/// <summary>A copy of the image stretched to the screen's DPI with the given interpolation (null stays null).</summary>
	public static Image Scale(Image image, System.Drawing.Drawing2D.InterpolationMode interpolationMode)
	{
		if (image == null)
		{
			return null;
		}
		Size size = Scale(image.Size);
		Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.InterpolationMode = interpolationMode;
			g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
			g.DrawImage(image, new Rectangle(Point.Empty, bitmap.Size));
		}
		return bitmap;
	}
}
