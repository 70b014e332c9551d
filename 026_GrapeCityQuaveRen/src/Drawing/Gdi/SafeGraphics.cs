using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Provides methods that prevent crashing of windows forms app when graphics HDC sharing is not allowed.
	/// </summary>
	public sealed class SafeGraphics
	{
		/// <summary>
		/// Per-thread, because a GDI+ Bitmap or Graphics must not be used from two threads at once.
		/// </summary>
		[ThreadStatic] static Bitmap __refBitmap;
		[ThreadStatic] static Graphics __refGraphics;
		/// <summary>
		/// Not thread-static: the probe result is shared, and a race only repeats the probe.
		/// </summary>
		static bool? _hdcWorks;

		///<summary>
		/// Gets a value that indicates whether combination of graphics FromHDC()/GetHdc() works as expected.
		///</summary>
		public static bool GraphicsFromHDCWorks
		{
			get
			{
				if (_hdcWorks.HasValue)
					return _hdcWorks.Value;
				try
				{
					// Touching the default font first keeps a font failure from being reported as
					// a failed HDC check.
					_ = SystemFonts.DefaultFont;
					// Both memory and screen device contexts must survive a GetHdc/FromHdc round
					// trip; any exception caches false.
					using (Graphics g = Graphics.FromImage(new Bitmap(10, 10)))
						using (Graphics.FromHdc(g.GetHdc()))
							using (Graphics gf = Graphics.FromHwnd(IntPtr.Zero))
								using (Graphics.FromHdcInternal(gf.GetHdc()))
									_hdcWorks = true;
				}
				catch
				{
					_hdcWorks = false;
				}
				return _hdcWorks.Value;
			}
		}

		/// <summary>A new bitmap has the screen's resolution (libgdiplus leaves it at 0: then the screen's is given to it).</summary>
		private static Bitmap NewRefBitmap()
		{
			var bitmap = new Bitmap(1, 1);
			if (bitmap.HorizontalResolution <= 0 || bitmap.VerticalResolution <= 0)
				using (var screen = Graphics.FromHwnd(IntPtr.Zero))
					bitmap.SetResolution(screen.DpiX, screen.DpiY);
			return bitmap;
		}

		///<summary>
		///Gets horizontal resolution.
		///</summary>
		public static float HorizontalResolution
		{
			get
			{
				if (__refBitmap == null)
					__refBitmap = NewRefBitmap();
				return __refBitmap.HorizontalResolution;
			}
		}

		///<summary>
		///Gets vertical resolution.
		///</summary>
		public static float VerticalResolution
		{
			get
			{
				if (__refBitmap == null)
					__refBitmap = NewRefBitmap();
				return __refBitmap.VerticalResolution;
			}
		}

		///<summary>
		/// Creates Graphics object based on in-memory bitmap, suitable for text measurement.
		///</summary>
		public static Graphics CreateReferenceGraphics()
		{
			if (__refBitmap == null)
				__refBitmap = NewRefBitmap();
			return Graphics.FromImage(__refBitmap);
		}

		///<summary>
		/// Gets a graphics object based on reference bitmap.
		///</summary>
		public static Graphics ReferenceGraphics => __refGraphics ?? (__refGraphics = CreateReferenceGraphics());

		/// <summary>Gets a value that indicates whether the program runs in full trust environment.</summary>
		public static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (__isFullTrust.HasValue)
					return __isFullTrust.Value;
				try
				{
					new PermissionSet(PermissionState.Unrestricted).Demand();
					// Success is not cached, so the demand is rerun on each call; only a
					// SecurityException is remembered.
					return AppDomain.CurrentDomain.IsFullyTrusted;
				}
				catch (SecurityException)
				{
					__isFullTrust = false;
				}
				return __isFullTrust.Value;
			}
		}
		static bool? __isFullTrust;
	}
}
