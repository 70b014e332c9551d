using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace DataDynamics.QuaveRen
{
	/// <summary>
	/// General purpose cached reference graphics.
	/// </summary>
	internal sealed class SafeGraphics
	{
		/// <summary>
		/// The bitmap and graphics are per thread, because GDI+ objects must not be shared between
		/// threads. Each thread builds its own on first use.
		/// </summary>
		[ThreadStatic]
		private static Bitmap __refBitmap;
		[ThreadStatic]
		private static Graphics __refGraphics;
		/// <summary>
		/// Cached once per process, not per thread.
		/// </summary>
		private static bool? __isFullTrust;
		private static bool? _hdcWorks;

		/// <summary>
		/// Gets a general-purpose reference surface resolution (dpiX).
		/// </summary>
		public static float HorizontalResolution
		{
			get
			{
				if (__refBitmap == null)
				{
					__refBitmap = new Bitmap(1, 1);
				}
				return __refBitmap.HorizontalResolution;
			}
		}

		/// <summary>
		/// Gets a general-purpose reference surface resolution (dpiY).
		/// </summary>
		public static float VerticalResolution
		{
			get
			{
				if (__refBitmap == null)
				{
					__refBitmap = new Bitmap(1, 1);
				}
				return __refBitmap.VerticalResolution;
			}
		}

		/// <summary>
		/// The probe runs once per process and its result is cached. Only OutOfMemoryException is
		/// treated as "does not work"; any other exception reaches the caller and leaves the cache
		/// unset.
		/// </summary>
		public static bool GraphicsFromHDCWorks
		{
			get
			{
				if (_hdcWorks != null)
					return _hdcWorks.Value;

				try
				{
					// fixes the problem that in Vista an unhandled exception is thrown when using graphcis.getHDC() for the
					// first time after an application startup in a web server environment.
					var dummy = SystemFonts.DefaultFont;

					using (var g = Graphics.FromHwnd(IntPtr.Zero))
					{
						using (Graphics.FromHdcInternal(g.GetHdc())) // here an unhandled exception is thrown in vista which
							// can't be catched
						{
							_hdcWorks = true;
						}
					}
				}
				catch (OutOfMemoryException)
				{
					_hdcWorks = false;
				}

				return _hdcWorks.Value;
			}
		}

		public static Graphics CreateReferenceGraphics()
		{
			if (__refBitmap == null)
			{
				__refBitmap = new Bitmap(1, 1);
			}

			return Graphics.FromImage(__refBitmap);
		}

		/// <summary>
		/// The HDC is released right after the metafile is created. Between GetHdc and ReleaseHdc,
		/// refGfx cannot be drawn on. If the Metafile constructor throws, the HDC is not released.
		/// </summary>
		public static Image CreateMeta(Graphics refGfx, RectangleF outputRect)
		{
			var hDC = refGfx.GetHdc();
			var image = new Metafile(
				hDC,
				outputRect,
				MetafileFrameUnit.Pixel,
				EmfType.EmfPlusDual);
			refGfx.ReleaseHdc(hDC);

			return image;
		}

		/// <summary>
		/// One Graphics per thread over the shared 1x1 bitmap. Callers must not dispose it.
		/// </summary>
		public static Graphics ReferenceGraphics
		{
			get { return (__refGraphics ?? (__refGraphics = CreateReferenceGraphics())); }
		}

		public static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (__isFullTrust != null)
					return __isFullTrust.Value;

				try
				{
					var perms = new PermissionSet(PermissionState.Unrestricted);
					perms.Demand();
					return true;
				}
				catch (SecurityException)
				{
					__isFullTrust = false;
				}

				return __isFullTrust.Value;
			}
		}
	}
}
