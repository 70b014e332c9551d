/*
 * Supplies StringFormat objects for GDI+ text drawing from two lazily built templates. One is
 * based on GenericDefault with character trimming; the other is based on GenericTypographic, with
 * no clipping and whole lines only. Each call returns a clone, so callers own and dispose their
 * copy while the cached template stays unchanged.
 */
using System.Drawing;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations
{
	internal static class StringFormats
	{
		private static StringFormat defaultFormat;

		private static StringFormat typographicFormat;

		public static StringFormat GetDefaultFormat()
		{
			if (defaultFormat == null)
			{
				defaultFormat = new StringFormat(StringFormat.GenericDefault)
				{
					FormatFlags = 0,
					Alignment = StringAlignment.Near,
					LineAlignment = StringAlignment.Near,
					Trimming = StringTrimming.Character,
					HotkeyPrefix = HotkeyPrefix.None
				};
				defaultFormat.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}
			return (StringFormat)defaultFormat.Clone();
		}

		public static StringFormat GetTypographicFormat()
		{
			if (typographicFormat == null)
			{
				// FitBlackBox lets glyphs overhang the layout box, LineLimit lays out only whole
				// lines, and NoClip leaves drawing unclipped.
				typographicFormat = new StringFormat(StringFormat.GenericTypographic)
				{
					FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip),
					Alignment = StringAlignment.Near,
					LineAlignment = StringAlignment.Near,
					Trimming = StringTrimming.None,
					HotkeyPrefix = HotkeyPrefix.None
				};
				typographicFormat.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}
			return (StringFormat)typographicFormat.Clone();
		}
	}
}
