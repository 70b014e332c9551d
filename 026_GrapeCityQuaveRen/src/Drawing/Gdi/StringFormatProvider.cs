/*
 * Hands out GDI+ StringFormat objects based on the generic default and typographic formats, with
 * no hotkey prefix, near alignment in both directions and user digit substitution. Each template
 * is built on first use and kept in a static field, and every call returns a new clone, so callers
 * can change the result without altering the cached template.
 */
using System.Drawing;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	public sealed class StringFormatProvider
	{
		private static StringFormat _genericDefault;
		private static StringFormat _genericTypographic;

		/// <summary>
		/// Gets default string format.
		/// </summary>
		public static StringFormat GetGenericDefault()
		{
			if (_genericDefault == null)
			{
				_genericDefault = (StringFormat)StringFormat.GenericDefault.Clone();
				_genericDefault.FormatFlags = 0;
				_genericDefault.Alignment = StringAlignment.Near;
				_genericDefault.LineAlignment = StringAlignment.Near; 
				_genericDefault.Trimming = StringTrimming.Character;
				_genericDefault.HotkeyPrefix = HotkeyPrefix.None;
				_genericDefault.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}
			return (StringFormat)_genericDefault.Clone(); ;
		}

		public static StringFormat GetGenericTypographic()
		{
			if (_genericTypographic == null)
			{
				_genericTypographic = (StringFormat)StringFormat.GenericTypographic.Clone();
				// Unlike the default template, the typographic one sets FitBlackBox, LineLimit and
				// NoClip and does no trimming.
				_genericTypographic.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
				_genericTypographic.Alignment = StringAlignment.Near;
				_genericTypographic.LineAlignment = StringAlignment.Near;
				_genericTypographic.Trimming = StringTrimming.None;
				_genericTypographic.HotkeyPrefix = HotkeyPrefix.None;
				_genericTypographic.SetDigitSubstitution(0, StringDigitSubstitute.User);
			}
			return (StringFormat)_genericTypographic.Clone();
		}
	}
}
