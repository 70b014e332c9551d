/*
 * Probes once whether GDI+ can build Graphics from device-context handles, and whether the app
 * domain is fully trusted. The font factory uses these answers to choose its font data path.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	/// <summary>
	///     To avoid direct links to Graphics from code can be executed in medium trust/security exceptions.
	/// </summary>
	internal static class SafeGraphics
	{
		private static bool? _hdcWorks;
		private static bool? __isFullTrust;

		public static bool GraphicsFromHDCWorks
		{
			get
			{
				if (_hdcWorks != null)
				{
					return _hdcWorks.Value;
				}

				// Any exception during the probe caches false, and success caches true.
				try
				{
					var forceLoad = SystemFonts.DefaultFont;
					using (var ifg = Graphics.FromImage(new Bitmap(10, 10)))
					{
						using (Graphics.FromHdc(ifg.GetHdc()))
						{
							using (var scrG = Graphics.FromHwnd(IntPtr.Zero))
							{
								// do nothing if works
								using (Graphics.FromHdcInternal(scrG.GetHdc()))
								{
									_hdcWorks = true;
								}
							}
						}
					}
				}
				catch
				{
					_hdcWorks = false;
				}

				return _hdcWorks.Value;
			}
		}

		public static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the SecurityException path stores a value. A true or false read from the
				// domain is returned without being cached, so it is read again on the next call.
				if (__isFullTrust != null) return __isFullTrust.Value;

				try
				{
					return AppDomain.CurrentDomain.IsFullyTrusted;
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
