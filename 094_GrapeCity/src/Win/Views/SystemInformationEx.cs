/*
 * Reads system UI settings: the status font from the non-client metrics, a bold caption variant of
 * it, and the password character a Windows Forms text box uses. Every call returns a new Font
 * object that the caller owns. The password character is cached per culture LCID.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using future = GrapeCity.Win.Views;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	internal class SystemInformationEx
	{
		static string _systemPasswordChar;
		static int _LCID;

		private SystemInformationEx()
		{
		}

		public static Font SystemTipFont
		{
			get
			{
				Font font = null;
				try
				{
					NativeMethods.NONCLIENTMETRICS ncm = new NativeMethods.NONCLIENTMETRICS();

					uint structSize = (uint)Marshal.SizeOf(ncm);
					ncm.cbSize = structSize;
					IntPtr pncm = Marshal.AllocHGlobal((int)structSize);
					Marshal.StructureToPtr(ncm, pncm, false);

					if (UnsafeNativeMethods.SystemParametersInfo(NativeMethods.SPI_GETNONCLIENTMETRICS, structSize, pncm, 0))
					{
						ncm = (NativeMethods.NONCLIENTMETRICS)Marshal.PtrToStructure(pncm, typeof(NativeMethods.NONCLIENTMETRICS));
						font = Font.FromLogFont(ncm.lfStatusFont);
					}

                    Marshal.FreeHGlobal(pncm);
				}
				catch
				{
				}
				// A failed or throwing metrics query leaves font null, so a clone of
				// Control.DefaultFont is returned instead.
				if (font == null)
				{
					font = (Font)Control.DefaultFont.Clone();
				}
				else if (font.Unit != GraphicsUnit.Point)
				{
					// A font not measured in points is rebuilt at its point size with the same
					// family, style and vertical flag, and the original font is disposed.
					byte gdiCharSet = font.GdiCharSet;
					// DEFAULT_CHARSET -> SHIFTJIS_CHARSET
					if (gdiCharSet == 1)
					{
						gdiCharSet = 128;
					}
					var newFont = new Font(font.FontFamily, font.SizeInPoints, font.Style, GraphicsUnit.Point, gdiCharSet, font.GdiVerticalFont);
					font.Dispose();
					font = newFont;
				}
				return font;
			}
		}
		public static Font SystemTipCaptionFont
		{
			get
			{
				Font systemTipFont = SystemTipFont;
				var structure = new Font(systemTipFont, systemTipFont.Style | FontStyle.Bold);
				systemTipFont.Dispose();
				return structure;
			}
		}
		public static char SystemPasswordChar
		{
			get
			{
				int lcid = CultureInfo.CurrentCulture.LCID;
				// A temporary TextBox is created only when nothing is cached or the culture has
				// changed. Otherwise the call costs only the LCID check.
				if (_systemPasswordChar == null || _LCID != lcid)
				{
					_LCID = lcid;
					var textBox = new TextBox { UseSystemPasswordChar = true };
					_systemPasswordChar = textBox.PasswordChar.ToString();
					textBox.Dispose();
				}
				return _systemPasswordChar[0];
			}
		}
	}
}
