/*
 * Gives each thread a lazily built 1x1 bitmap, which supplies the horizontal and vertical
 * resolution and backs the reference Graphics. CreateMeta records a metafile through a Graphics's
 * device context. Two shared checks test whether Graphics can be built from device contexts and
 * whether unrestricted permissions are granted.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SmartAssembly.Attributes;
using System.Runtime.Versioning;

[assembly: SatelliteContractVersion("10.0.0.0")]
[assembly: NeutralResourcesLanguage("en-US")]

[assembly: CLSCompliant(true)]
[assembly: ComVisible(false)]

#pragma warning disable 436 // Type conflicts with imported type

namespace DataDynamics.QuaveRen
{
	#region SystemProvider

	internal sealed class SafeGraphics
	{
		/// <summary>
		/// Thread-static, so each thread creates its own bitmap and Graphics on first use, and both
		/// start null on every new thread.
		/// </summary>
		[ThreadStatic]
		private static System.Drawing.Bitmap __refBitmap;
		[ThreadStatic]
		private static System.Drawing.Graphics __refGraphics;
		private static bool? __isFullTrust = null;

		public static float HorizontalResolution
		{
			get
			{
				if (__refBitmap == null) __refBitmap = new System.Drawing.Bitmap(1, 1);
				return __refBitmap.HorizontalResolution;
			}
		}

		public static float VerticalResolution
		{
			get
			{
				if (__refBitmap == null) __refBitmap = new System.Drawing.Bitmap(1, 1);
				return __refBitmap.VerticalResolution;
			}
		}

		/// <summary>
		/// Shared by all threads; null until the first probe, after which it holds the outcome.
		/// </summary>
		private static bool? _hdcWorks;

		public static bool GraphicsFromHDCWorks
		{
			get
			{
				if (_hdcWorks != null)
					return _hdcWorks.Value;

				try
				{
					// Any exception while reading the default font or building Graphics from an
					// image HDC, the desktop window or that window's HDC records false.
					var f = System.Drawing.SystemFonts.DefaultFont;
					using (var g = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(10, 10)))
					using (var g0 = System.Drawing.Graphics.FromHdc(g.GetHdc()))
					using (var g1 = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
					using (System.Drawing.Graphics.FromHdcInternal(g1.GetHdc()))
					{
						_hdcWorks = true;
					}
				}
				catch
				{
					_hdcWorks = false;
				}
				return _hdcWorks.Value;
			}
		}

		public static System.Drawing.Graphics CreateReferenceGraphics()
		{
			if (__refBitmap == null) __refBitmap = new System.Drawing.Bitmap(1, 1);
			return System.Drawing.Graphics.FromImage(__refBitmap);
		}

		public static System.Drawing.Image CreateMeta(System.Drawing.Graphics refGfx, System.Drawing.RectangleF outputRect)
		{
			var hdc = refGfx.GetHdc();

			// The frame is in pixels and both EMF and EMF+ records are written; the HDC is
			// released afterwards because the Graphics cannot draw while it is held.
			var image = new System.Drawing.Imaging.Metafile(hdc, outputRect,
				System.Drawing.Imaging.MetafileFrameUnit.Pixel,
				System.Drawing.Imaging.EmfType.EmfPlusDual);

			refGfx.ReleaseHdc(hdc);
			return image;
		}

		public static System.Drawing.Graphics ReferenceGraphics
		{
			get
			{
				return __refGraphics ?? (__refGraphics = CreateReferenceGraphics());
			}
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
					// A SecurityException from the demand records false; any other exception
					// propagates.
					new PermissionSet(PermissionState.Unrestricted).Demand();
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
	#endregion
}
