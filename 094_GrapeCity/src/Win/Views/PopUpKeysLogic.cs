/*
 * Turns a Windows Forms key into one of the calculator key names, or an empty string if the key
 * has no use. Ctrl-only shortcuts are checked first. Other keys are turned into a character using
 * the current keyboard state, so the layout and Shift decide whether a key gives, for example, '*'
 * or '8'. Keys that give no character are then checked for Delete and F9.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
	internal class PopUpKeysLogic
	{
		public static string GetCorrespondingInputName(Keys keyData)
		{
			if ((keyData & Keys.Modifiers) == Keys.Control)
			{
				switch (keyData)
				{
				case Keys.Control | Keys.L:
					return "MC";
				case Keys.Control | Keys.R:
					return "MR";
				case Keys.Control | Keys.M:
					return "MS";
				case Keys.Control | Keys.P:
					return "M+";
				case Keys.Control | Keys.Delete:
					return "C";
				default:
					return string.Empty;
				}
			}
			int num = (int)UnsafeNativeMethods.MapVirtualKey((uint)keyData, 0u);
			byte[] lpKeyState = new byte[256];
			UnsafeNativeMethods.GetKeyboardState(lpKeyState);
			byte[] destinationChar = new byte[2];
			// A return of 1 means exactly one character was produced.
			if (UnsafeNativeMethods.ToAscii((uint)keyData, (uint)num, lpKeyState, destinationChar, 0u) == 1)
			{
				char c = (char)destinationChar[0];
				switch (c)
				{
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					return c.ToString();
				// Both comma and period enter the decimal point.
				case ',':
				case '.':
					return ".";
				case '%':
				case '*':
				case '+':
				case '-':
				case '/':
				case '=':
					return c.ToString();
				case '@':
					return "SQRT";
				case 'R':
				case 'r':
					return "1/x";
				case '\b':
					return "BS";
				case '\r':
					return "=";
				case '\u001b':
					return "C";
				default:
					return string.Empty;
				}
			}
			if (keyData == Keys.Delete)
			{
				return "CE";
			}
			if (keyData == Keys.F9)
			{
				return "+/-";
			}
			return string.Empty;
		}
		public PopUpKeysLogic()
		{
		}
	}
}
