/*
 * Supplies GDI+ string formats based on the generic default and generic typographic formats. Each
 * one is built once, kept in a static field, and handed out as a clone, so callers can change or
 * dispose their copy without touching the cached one.
 */
using System.Drawing;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	public sealed class StringFormatProvider
	{
		private static StringFormat _genericDefault;
		private static StringFormat _genericTypographic;

		public static StringFormat GetGenericDefault()
		{
			if (_genericDefault == null)
			{
				_genericDefault = new StringFormat(StringFormat.GenericDefault)
				{
					FormatFlags = 0,
					Alignment = StringAlignment.Near,
					LineAlignment = StringAlignment.Near,
					Trimming = StringTrimming.Character,
					HotkeyPrefix = HotkeyPrefix.None
				};
				// Digit substitution uses the User mode with language 0 in both formats.
				_genericDefault.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}

			return (StringFormat)_genericDefault.Clone();
		}

		public static StringFormat GetGenericTypographic()
		{
			if (_genericTypographic == null)
			{
				// Unlike the default format, this one sets FitBlackBox, LineLimit and NoClip and
				// applies no trimming.
				_genericTypographic = new StringFormat(StringFormat.GenericTypographic)
				{
					FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip,
					Alignment = StringAlignment.Near,
					LineAlignment = StringAlignment.Near,
					Trimming = StringTrimming.None,
					HotkeyPrefix = HotkeyPrefix.None
				};
				_genericTypographic.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}

			return (StringFormat)_genericTypographic.Clone();
		}
	}
}
