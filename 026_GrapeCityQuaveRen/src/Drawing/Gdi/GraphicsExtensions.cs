/*
 * Extension helpers that inspect a Graphics. One asks gdi32's GetDeviceCaps whether the device is
 * a printer. Two read a private backing-image field through reflection to tell whether the
 * Graphics draws onto a Bitmap or a Metafile. One scans a string for characters in certain
 * scripts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class GraphicsExtensions
	{
		/// <summary>
		/// TECHNOLOGY is the capability index passed to GetDeviceCaps, and the DT_ constants are
		/// the values it can return; only RASPRINTER and CHARSTREAM count as a printer.
		/// </summary>
		private const int TECHNOLOGY = 2;
		private const int DT_RASDISPLAY = 1;
		private const int DT_RASPRINTER = 2;
		private const int DT_RASCAMERA = 3;
		private const int DT_CHARSTREAM = 4;
		// ReSharper disable once UnusedMember.Local
		private const int DT_METAFILE = 5;
		// ReSharper disable once UnusedMember.Local
		private const int DT_DISPFILE = 6;

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(
			IntPtr hdc, // handle to DC
			int nIndex // index of capability
		);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsPrinter(this Graphics graphics)
		{
			// Find out if this is a printer.
			var hdc = graphics.GetHdc();
			var device = GetDeviceCaps(hdc, TECHNOLOGY);
			// Released immediately after the query, because GDI+ will not draw on the Graphics
			// while its HDC is held.
			graphics.ReleaseHdc(hdc);
			return device == DT_RASPRINTER || device == DT_CHARSTREAM;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool PreferGdiRendering(this string text)
		{
			// Returns true at the first Devanagari or Thai character or Ideographic Variation
			// Sequence; an empty string returns false.
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c >= 0x0900 && c <= 0x097F) return true; // Devanagari
				if (c >= 0x0E00 && c <= 0x0E7F) return true; // Thai
				if (char.IsSurrogatePair(text, i))
				{
					if (StringExtensions.IsIvs(text, i)) return true; // Variation Selectors https://en.wikipedia.org/wiki/Variation_Selectors_(Unicode_block)
					i++;// We can skip the second character of surrogate pair as it was already checked
				}
			}
			return false;
		}

		internal static bool IsBitmapBased(this Graphics graphics)
		{
			// If the private field is not found, both this method and IsMetafileBased return false
			// rather than throwing.
			var field = typeof(Graphics).GetField("backingImage", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null)
			{
				return field.GetValue(graphics) is Bitmap;
			}
			return false;
		}

		internal static bool IsMetafileBased(this Graphics graphics)
		{
			var field = typeof(Graphics).GetField("backingImage", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null)
			{
				return field.GetValue(graphics) is Metafile;
			}
			return false;
		}
	}
}
