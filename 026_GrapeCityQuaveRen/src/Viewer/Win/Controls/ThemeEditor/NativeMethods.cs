/*
 * Static Windows helpers for the theme editor: one draws an image as a bordered, aspect-preserving
 * thumbnail, and one reports the border colour of the current visual theme. The colour is read
 * once from the combo box theme through uxtheme and comctl32 platform calls, falls back to the
 * system ActiveBorder colour if that fails, and is cached in a static field for the life of the
 * process.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
    internal static class NativeMethods
    {
		/// <summary>
		/// Reports the comctl32 version; it returns 0 on success, and IsAppThemed requires a major
		/// version of at least 5.
		/// </summary>
		[DllImport( "Comctl32.dll", EntryPoint = "DllGetVersion",  ExactSpelling = true, CharSet = CharSet.Unicode )]
		static extern int DllGetVersion( ref DLLVERSIONINFO s );

		[DllImport( "uxtheme.dll", EntryPoint = "OpenThemeData", CharSet = CharSet.Unicode )]
		static extern IntPtr OpenThemeData( IntPtr hwnd, string classes );

		[DllImport( "uxtheme.dll",
						ExactSpelling = true,
						CharSet = CharSet.Unicode,
						PreserveSig = false )]
		private static extern int CloseThemeData( IntPtr hwnd );

		/// <summary>
		/// With PreserveSig false, a failing result from the call is raised as an exception instead
		/// of being returned, and ActiveBorderColor catches it.
		/// </summary>
		[DllImport( "uxTheme.dll", ExactSpelling = true,  CharSet = CharSet.Unicode,PreserveSig=false)]
		private static extern void GetThemeColor( IntPtr hTheme,int partID, int stateID, int propID,out int color);

		/// <summary>
		/// Cache for ActiveBorderColor; Empty means not yet looked up.
		/// </summary>
		static Color activeBorderColor = Color.Empty;
        private static readonly int CP_DROPDOWNBUTTON = 1;
        private static readonly int CBXS_NORMAL = 1;
        private static readonly int TMT_BORDERCOLOR = 3801;

        /// <summary>
        /// Returns a new bitmap no larger than the original in either dimension, with the image
        /// fitted inside it keeping its proportions. For example, a 200x100 image asked for at
        /// 50x50 is drawn 50x25; Center places it at (0,12), Bottom at (0,25), and any other
        /// alignment at the top-left corner. A square original fills the whole clamped area.
        /// </summary>
        public static Image GetImageThumbnail(
            Image originalImage,
            int imgWidth, int imgHeight, Color penColor, VerticalAlignment alignment)
        {
            imgWidth = Math.Min(imgWidth, originalImage.Width);
            imgHeight = Math.Min(imgHeight, originalImage.Height);

            var thumb = new Bitmap(imgWidth, imgHeight, PixelFormat.Format64bppPArgb);
            Graphics g = Graphics.FromImage(thumb);

            int w = imgWidth;
            int h = imgHeight;

            if (originalImage.Width > originalImage.Height)
            {
                h = (int)((float)originalImage.Height / (float)originalImage.Width * (float)w);
            }
            else if (originalImage.Width < originalImage.Height)
            {
                w = (int)((float)originalImage.Width / (float)originalImage.Height * (float)h);
            }

            int left = 0;
            int upper = 0;
            switch (alignment)
            {
                case VerticalAlignment.Center:
                    left = imgWidth / 2 - w / 2;
                    upper = imgHeight / 2 - h / 2;
                    break;
                case VerticalAlignment.Bottom:
                    left = imgWidth / 2 - w / 2;
                    upper = imgHeight - h;
                    break;
            }

            g.PixelOffsetMode = PixelOffsetMode.None;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(originalImage, left, upper, w, h);
            var pen = new Pen(penColor);
            // One-pixel frame inside the bitmap's edges, drawn over the image.
            g.DrawRectangle(pen, 0, 0, thumb.Width - 1, thumb.Height - 1);
            g.Dispose();

            return thumb;
        }

		/// <summary>
		/// Layout passed to DllGetVersion; cbSize must hold the structure's size before the call.
		/// </summary>
		private struct DLLVERSIONINFO
		{
			public int cbSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformID;
		}

		/// <summary>
		/// Gets the border color of the non-focused active window when the application is themed.
		/// </summary>
		/// <value>The active border color in the current Windows XP theme.</value>
		public static Color ActiveBorderColor
		{
			// The first call does the lookup and every later call returns the cached colour. If
			// the theme read throws or is not attempted, the system ActiveBorder colour is used
			// instead.
			get
			{
				if( activeBorderColor.IsEmpty )
				{
					if( IsAppThemed )
					{
						// A temporary combo box supplies the window handle that OpenThemeData
						// needs; it is disposed in the finally block.
						ComboBox comboBox = new ComboBox();
						try
						{
							int rgbColor;
							GetThemeColor(
								OpenThemeData( comboBox.Handle, "Combobox" ),
								CP_DROPDOWNBUTTON,
								CBXS_NORMAL, // not pressed/hot/disabled
								TMT_BORDERCOLOR,
								out rgbColor );

							activeBorderColor = ColorTranslator.FromWin32( rgbColor );
						}
						catch( Exception )
						{
						}
						finally
						{
							comboBox.Dispose();
						}
					}

					if( activeBorderColor.IsEmpty )
					{
						activeBorderColor = Color.FromKnownColor( KnownColor.ActiveBorder );
					}
				}

				return activeBorderColor;
			}
		}

		/// <summary>
		/// True only on NT 5.1 or later, or on any OS with a major version above 5, when comctl32
		/// reports a major version of at least 5; any exception during the check gives false.
		/// </summary>
		private static bool IsAppThemed
		{
			get
			{
				try
				{
					OperatingSystem osInfo = Environment.OSVersion;
					if( ( osInfo.Platform == PlatformID.Win32NT &&
						  osInfo.Version.Major == 5 && osInfo.Version.Minor >= 1 ) ||
						osInfo.Version.Major > 5 )
					{
						DLLVERSIONINFO vi = new DLLVERSIONINFO();
						vi.cbSize = Marshal.SizeOf( typeof( DLLVERSIONINFO ) );
						if( DllGetVersion( ref vi ) == 0 )
						{
							if( vi.dwMajorVersion >= 5 )
							{
								return true;
							}
						}
					}
				}
				catch( Exception )
				{
				}

				return false;
			}
		}
    }
}
