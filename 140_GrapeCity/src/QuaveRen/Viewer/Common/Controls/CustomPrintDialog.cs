/*
 * Shows the Win32 print dialog as a WinForms CommonDialog and customizes it through a hook
 * procedure. RunDialog builds the native dialog structure from CustomPrinterSettings, installs
 * PrintCustomizationMethod as the hook, and copies the results back into those settings only when
 * the user confirms. At WM_INITDIALOG the hook hides the native Properties button and lays a
 * managed Properties button over it, plus an Advanced button left of OK. Both buttons work on
 * PrinterSettingsTemp, the working copy shared with PrintDialogSettings. When the printer combo
 * box changes, the hook moves PrinterSettingsTemp to the new printer and restores its cached paper
 * source.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Controls
{
	[ToolboxItem(false)]
	internal class CustomPrintDialog : CommonDialog
	{
#pragma warning disable 0414
		private const int PrintRangeMask = 0x400003;
#pragma warning restore 0414
		private const int WM_SETFOCUS = 0x0007;
		private const int WM_INITDIALOG = 0x0110;
		private const int WM_COMMAND = 0x0111;
		private const int CDM_SETDEFAULTFOCUS = 0x0400 + 0x51;
		private const int CBN_SELCHANGE = 1;
		private const int IDOK = 1;
		private const int IDCANCEL = 2;
		private const int PropertiesButtonId = 1025;
		private const int CollateCheckBoxId = 1041;
		private const int PrinterNameComboBoxId = 1139;
		private const int CopiesEditId = 1154;
		private const int PD_ENABLEPRINTHOOK = 0x1000;
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOZORDER = 0x0004;
		private const int SWP_NOACTIVATE = 0x0010;

		/// <summary>
		/// Handle of the control that should own focus, taken from wparam at WM_INITDIALOG and
		/// reapplied when the posted CDM_SETDEFAULTFOCUS comes back through the hook.
		/// </summary>
		private nint _defaultControlHwnd;
		/// <summary>
		/// The click handlers are kept in fields so each WM_INITDIALOG can unsubscribe the previous
		/// closure first; otherwise a reused instance would stack handlers bound to the handle of
		/// an earlier dialog.
		/// </summary>
		private EventHandler _propertiesClickHandler;
		private EventHandler _advancedClickHandler;
		/// <summary>
		/// Both buttons are created once per instance and reparented into whichever native dialog
		/// is currently open.
		/// </summary>
		private readonly Button _advancedButton = new Button();
		private readonly Button _propertiesButton = new Button();
		internal IApplicationContext Context { get; set; }
		public readonly PrintDialogSettings CustomPrinterSettings = new PrintDialogSettings();

		static CustomPrintDialog() => EmbeddedResourceManager.InjectTo(typeof(Resources));

		/// <summary>
		/// When null, the Advanced button is hidden; when set, it is called with
		/// PrinterSettingsTemp on click.
		/// </summary>
		public Action<PrinterSettings> AdvancedButtonAction { get; set; }

		/// <summary>
		/// Returning zero lets the dialog's default procedure still process every message,
		/// including those handled here.
		/// </summary>
		private nint PrintCustomizationMethod(nint hdlg, int msg, nint wparam, nint lparam)
		{
			// The high word of wparam carries the control notification code.
			if (msg == WM_COMMAND
				&& NativePrintApi.HiWord((uint)wparam) == CBN_SELCHANGE)
			{
				var pointer = NativePrintApi.GetDlgItem(hdlg, PrinterNameComboBoxId);
				var name = GetWindowText(pointer);
				// A real change is required, so reselecting the current printer keeps the working
				// settings as they are.
				if (CustomPrinterSettings.PrinterSettingsTemp.PrinterName != name)
				{
					CustomPrinterSettings.PrinterSettingsTemp.PrinterName = name;
					// A fresh PrinterSettings for the new printer supplies its default colour
					// mode; the paper source comes from the cache filled by CreatePrintDlgSettings
					// and updated by UpdateUi.
					var settings = new PrinterSettings { PrinterName = name };
					CustomPrinterSettings.PrinterSettingsTemp.DefaultPageSettings.Color = settings.DefaultPageSettings.Color;
					if (CustomPrinterSettings.PaperSources.ContainsKey(name))
						CustomPrinterSettings.PrinterSettingsTemp.DefaultPageSettings.PaperSource = CustomPrinterSettings.PaperSources[name];
				}
			}
			if (msg == WM_INITDIALOG)
			{
				var buttonPointer = NativePrintApi.GetDlgItem(hdlg, PropertiesButtonId); // Get the Properties button window handle
				var buttonCoordinates = GetWindowRect(hdlg, buttonPointer); // obtain pos from Properties button
				var buttonText = GetWindowText(buttonPointer); // obtain 'Properties' text from button
				NativePrintApi.ShowWindow(buttonPointer, NativePrintApi.ShowWindowCommands.Hide); // hide the old Properties button
				// put in the custom Properties button and hook into the click button
				NativePrintApi.SetParent(_propertiesButton.Handle, hdlg);
				_propertiesButton.Size = buttonCoordinates.Size;
				_propertiesButton.Location = buttonCoordinates.Location;
				_propertiesButton.Visible = true;
				_propertiesButton.Text = buttonText;
				_propertiesButton.Font = SystemFonts.DialogFont;
				_propertiesButton.Click -= _propertiesClickHandler;
				// The closure captures this dialog's handle and lparam, which at WM_INITDIALOG
				// points to the print dialog structure that the properties dialog needs.
				_propertiesClickHandler = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
				_propertiesButton.Click += _propertiesClickHandler;

				var okButtonPointer = NativePrintApi.GetDlgItem(hdlg, IDOK);
				var okButtonRect = GetWindowRect(hdlg, okButtonPointer);
				var cancelButtonPointer = NativePrintApi.GetDlgItem(hdlg, IDCANCEL);
				var cancelButtonRect = GetWindowRect(hdlg, cancelButtonPointer);
				// Example: OK spans 200..275 and Cancel starts at 283, so the gap is 8; the
				// Advanced button is 90 wide (75 × 1.2) and starts at 200 − 8 − 90 = 102, leaving
				// the same gap before OK.
				var spaceBetweenButtons = cancelButtonRect.Left - okButtonRect.Right;
				NativePrintApi.SetParent(_advancedButton.Handle, hdlg);
				_advancedButton.Size = new Size((int)(okButtonRect.Width * 1.2), okButtonRect.Height);
				_advancedButton.Location = new Point(okButtonRect.Left - spaceBetweenButtons - _advancedButton.Width,
					okButtonRect.Top);
				_advancedButton.Visible = AdvancedButtonAction != null;
				_advancedButton.Text = Resources.CustomPrintDialog_AdvancedButtonText;
				_advancedButton.Font = SystemFonts.DialogFont;
				_advancedButton.Click -= _advancedClickHandler;
				_advancedClickHandler = (sender, args) => AdvancedButtonAction(CustomPrinterSettings.PrinterSettingsTemp);
				_advancedButton.Click += _advancedClickHandler;
			}

			if (msg == WM_INITDIALOG)
			{
				MoveToScreenCenter(hdlg);
				// The default control does not have the focus when WM_INITDIALOG is sent to CustomPrintDialog, so
				// save it for WM_SETFOCUS.
				_defaultControlHwnd = wparam;
				// At WM_INITDIALOG, wparam is the handle of the control chosen to receive default
				// focus.
				NativePrintApi.SetFocus(new HandleRef(null, wparam));
			}
			else if (msg == WM_SETFOCUS)
			{
				// Mitigate the dialog-focusing-wrong-control-on-display bug in ComCtl32 v6.
				NativePrintApi.PostMessage(new HandleRef(null, hdlg), CDM_SETDEFAULTFOCUS, 0, 0);
			}
			else if (msg == CDM_SETDEFAULTFOCUS)
				NativePrintApi.SetFocus(new HandleRef(this, _defaultControlHwnd));
			return IntPtr.Zero;
		}

		/// <summary>
		/// Centres the window horizontally and places it one third of the way down the working area
		/// of the screen under the mouse. Example: area 1920×1040 at the origin with a 600×400
		/// dialog gives x = 660 and y = 640 / 3 = 213.
		/// </summary>
		private static void MoveToScreenCenter(nint hWnd)
		{
			var rc = default(NativePrintApi.NativeRect); NativePrintApi.GetWindowRect(hWnd, ref rc);
			var b = Screen.GetWorkingArea(Control.MousePosition);
			var x = b.X + (b.Width - rc.right + rc.left) / 2;
			var y = b.Y + (b.Height - rc.bottom + rc.top) / 3;
			NativePrintApi.SetWindowPos(new HandleRef(null, hWnd), NativePrintApi.NullHandleRef, x, y, 0, 0,
				SWP_NOACTIVATE | SWP_NOZORDER | SWP_NOSIZE);
		}

		/// <summary>
		/// Typed copies and collate are pushed into PrinterSettingsTemp first, so the properties
		/// dialog starts from them; afterwards its changes are written back to the dialog controls.
		/// </summary>
		private void OnPropertiesButtonClick(nint hdlg, nint ptrPdlg)
		{
			UpdateSettings(hdlg);
			NativePrintApi.OpenPrinterPropertiesDialog(hdlg, CustomPrinterSettings.PrinterSettingsTemp, ptrPdlg);
			UpdateUi(hdlg);
		}

		private void UpdateSettings(nint hdlg)
		{
			var copies = NativePrintApi.GetDlgItemInt(hdlg, CopiesEditId, false, false);
			// The unchecked cast to short keeps only the low 16 bits of the entered value.
			CustomPrinterSettings.PrinterSettingsTemp.Copies = (short)copies;
			var collate = NativePrintApi.IsDlgButtonChecked(hdlg, CollateCheckBoxId) != 0;
			CustomPrinterSettings.PrinterSettingsTemp.Collate = collate;
		}

		private void UpdateUi(nint hdlg)
		{
			var printerName = GetPrinterName(hdlg);
			// The cache entry for the current printer is updated, so a later printer switch or
			// UpdatePrinterSettings restores the source picked in the properties dialog.
			CustomPrinterSettings.PaperSources[printerName] = CustomPrinterSettings.PrinterSettingsTemp.DefaultPageSettings.PaperSource;
			NativePrintApi.SetDlgItemInt(hdlg, CopiesEditId, (uint)CustomPrinterSettings.PrinterSettingsTemp.Copies, false);
			NativePrintApi.CheckDlgButton(hdlg, CollateCheckBoxId, CustomPrinterSettings.PrinterSettingsTemp.Collate ? 1u : 0u);
		}

		/// <summary>
		/// Both corners of the window's screen rectangle are converted to hParentWnd's client
		/// coordinates, giving a rectangle that can position a control reparented into that window.
		/// </summary>
		private static Rectangle GetWindowRect(nint hParentWnd, nint hWnd)
		{
			var rc = default(NativePrintApi.NativeRect); NativePrintApi.GetWindowRect(hWnd, ref rc);
			var topLeft = default(NativePrintApi.NativePoint);
			topLeft.x = rc.left;
			topLeft.y = rc.top;
			NativePrintApi.ScreenToClient(hParentWnd, ref topLeft);
			var bottomRight = default(NativePrintApi.NativePoint);
			bottomRight.x = rc.right;
			bottomRight.y = rc.bottom;
			NativePrintApi.ScreenToClient(hParentWnd, ref bottomRight);
			return new Rectangle(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y);
		}

		private static string GetWindowText(nint hWnd)
		{
			// The extra character leaves room for the terminating null; a zero-length text gives
			// capacity 1 and an empty string.
			var title = new StringBuilder(NativePrintApi.GetWindowTextLength(hWnd) + 1);
			NativePrintApi.GetWindowText(hWnd, title, title.Capacity);
			var str = title.ToString();
			return str;
		}

		private static string GetPrinterName(nint hdlg) => GetWindowText(NativePrintApi.GetDlgItem(hdlg, PrinterNameComboBoxId));

		protected override bool RunDialog(nint hwndOwner)
		{
			var dlgSettings = CustomPrinterSettings.CreatePrintDlgSettings();
			dlgSettings.Owner = hwndOwner;
			if (Context != null)
				Context.ServiceContainer.GetService<IPrintDialogOwner>().SetOwnerPrintDialog(hwndOwner);
			// The hook is called only while this flag is set alongside PrintHook.
			dlgSettings.Flags |= PD_ENABLEPRINTHOOK;
			dlgSettings.PrintHook = PrintCustomizationMethod;
			bool result;
			try
			{
				// A false result (cancel) leaves CustomPrinterSettings unchanged; any exception is
				// rethrown wrapped, with the original as the inner exception.
				result = NativePrintApi.PrintDlg(dlgSettings);
				if (result)
					CustomPrinterSettings.UpdatePrinterSettings(dlgSettings);
			}
			catch (Exception e)
			{
				throw new ApplicationException("The current printer caused a Windows error:\n ", e);
			}
			return result;
		}

		/// <summary>
		/// Setting Document to null installs a fresh PrinterSettings; assigning null afterwards
		/// then clears that field, so the getter creates new defaults on next use.
		/// </summary>
		public override void Reset()
		{
			AdvancedButtonAction = null;
			CustomPrinterSettings.AllowSomePages = false;
			CustomPrinterSettings.AllowPrintToFile = false;
			CustomPrinterSettings.AllowSelection = false;
			CustomPrinterSettings.PrintToFile = false;
			CustomPrinterSettings.ShowNetwork = true;
			CustomPrinterSettings.Document = null;
			CustomPrinterSettings.PrinterSettings = null;
		}
	}
}
