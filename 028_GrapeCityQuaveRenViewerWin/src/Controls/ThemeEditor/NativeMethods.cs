/*
 * Two helpers for the theme editor. The first renders an image into a bordered bitmap that keeps
 * the image's aspect ratio. The second, a lazily cached border colour, is read from the combo box
 * visual style through uxtheme and falls back to the system ActiveBorder colour. The theme lookup
 * runs only when IsAppThemed finds Windows NT 5.1 or later and comctl32 major version 5 or higher.
 * Any exception raised there is caught, so the fallback colour is used instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	internal static class NativeMethods
	{
		#region GetImageThumbnail

		/// <summary>
		/// Example: a 400x200 original at 100x100 gives a 100x100 canvas with newWidth 100 and
		/// newHeight 0.5*100 = 50; centred, x = 0 and y = 50-25 = 25. A 60x30 original gets a 60x30
		/// canvas, because the size is clamped to the original, so small images are never enlarged.
		/// </summary>
		public static Image GetImageThumbnail(Image originalImage, int imgWidth, int imgHeight, Color penColor, VerticalAlignment alignment)
		{
			imgWidth = Math.Min(imgWidth, originalImage.Width);
			imgHeight = Math.Min(imgHeight, originalImage.Height);

			Bitmap bitmap = new Bitmap(imgWidth, imgHeight, PixelFormat.Format64bppPArgb);
			Graphics destinationGraphic = Graphics.FromImage(bitmap);

			//photo aspect ratio
			int newWidth = imgWidth;
			int newHeight = imgHeight;
			if (originalImage.Width > originalImage.Height)
			{
				newHeight = (int)(((float)originalImage.Height / (float)originalImage.Width) * newWidth);
			}
			else if (originalImage.Width < originalImage.Height)
			{
				newWidth = (int)(((float)originalImage.Width / (float)originalImage.Height) * newHeight);
			}
			int x = 0;
			int y = 0;
			// Center centres the image on both axes and Bottom centres it horizontally against the
			// bottom edge; any other value draws it at 0,0.
			switch (alignment)
			{
				case VerticalAlignment.Center:
					x = (imgWidth / 2) - (newWidth / 2);
					y = (imgHeight / 2) - (newHeight / 2);
					break;
				case VerticalAlignment.Bottom:
					x = (imgWidth / 2) - (newWidth / 2);
					y = imgHeight - newHeight;
					break;
				default:
					break;
			}

			// copy the source image into the destination bitmap
			destinationGraphic.PixelOffsetMode = PixelOffsetMode.None;
			destinationGraphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
			destinationGraphic.DrawImage(originalImage, x, y, newWidth, newHeight);

			Pen blackPen = new Pen(penColor, 1);
			// Draw the border.
			destinationGraphic.DrawRectangle(blackPen, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
			destinationGraphic.Dispose();

			return bitmap;
		}

		#endregion

		#region ActiveBorderColor

		/// <summary>
		/// Color.Empty means the colour has not been computed yet; once set, the getter returns the
		/// cached value on every later call.
		/// </summary>
		private static Color activeBorderColor = Color.Empty;
		private static readonly int CP_DROPDOWNBUTTON = 1;
		private static readonly int CBXS_NORMAL = 1;
		private static readonly int TMT_BORDERCOLOR = 3801;

		[DllImport("Comctl32.dll", ExactSpelling = true,
				  CharSet = CharSet.Unicode, EntryPoint = "DllGetVersion")]
		private static extern int DllGetVersion(ref DLLVERSIONINFO s);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, EntryPoint = "OpenThemeData")]
		private static extern IntPtr OpenThemeData(IntPtr hwnd, string classes);

		/// <summary>
		/// PreserveSig = false turns a failing HRESULT into an exception, which the
		/// ActiveBorderColor getter catches.
		/// </summary>
		[DllImport("uxtheme.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "CloseThemeData", PreserveSig = false)]
		private static extern int CloseThemeData(IntPtr hwnd);

		[DllImport("uxTheme.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "GetThemeColor", PreserveSig = false)]
		private static extern void GetThemeColor(IntPtr hTheme, int partID, int stateID, int propID, out int color);

		public static Color ActiveBorderColor
		{
			get
			{
				if (activeBorderColor.IsEmpty)
				{

					if (IsAppThemed)
					{
						int temp;
						// A temporary ComboBox supplies the window handle that OpenThemeData
						// needs; the finally block disposes it.
						ComboBox cb = new ComboBox();
						try
						{
							NativeMethods.GetThemeColor(NativeMethods.OpenThemeData(cb.Handle, "Combobox"), NativeMethods.CP_DROPDOWNBUTTON, NativeMethods.CBXS_NORMAL, NativeMethods.TMT_BORDERCOLOR, out temp);
							// ColorTranslator.FromWin32 converts the returned COLORREF integer
							// into a Color.
							activeBorderColor = ColorTranslator.FromWin32(temp);
						}
						catch (Exception)
						{
						}
						finally
						{
							cb.Dispose();
						}
					}
					// Reached both when the application is unthemed and when the theme lookup
					// threw.
					if (activeBorderColor.IsEmpty)
					{
						activeBorderColor = Color.FromKnownColor(KnownColor.ActiveBorder);
					}
				}
				return activeBorderColor;
			}
		}

		private static bool IsAppThemed
		{
			get
			{
				try
				{
					OperatingSystem os = Environment.OSVersion;

					// Passes for NT major version above 5, or for 5 with a minor version of at
					// least 1.
					if ((os.Platform == PlatformID.Win32NT)&&
						((os.Version.Major > 5)||
						 ((os.Version.Major == 5)&&(os.Version.Minor >= 1))))
					{
						DLLVERSIONINFO version = new DLLVERSIONINFO();

						// DllGetVersion expects cbSize to hold the structure size before the call;
						// a return of 0 means success.
						version.cbSize = Marshal.SizeOf(typeof(DLLVERSIONINFO));

						if (NativeMethods.DllGetVersion(ref version) == 0)
						{
							return version.dwMajorVersion >= 5;
						}
					}
				}
				catch (Exception)
				{ }

				return false;
			}
		}

		/// <summary>
		/// Field order and types must match the native DLLVERSIONINFO layout for DllGetVersion to
		/// fill it.
		/// </summary>
		private struct DLLVERSIONINFO
		{
			public int cbSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformID;
		}
		#endregion
	}
}
