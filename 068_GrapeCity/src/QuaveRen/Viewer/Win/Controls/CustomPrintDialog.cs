/*
 * Shows the Windows print dialog through WinPrintDialog.PrintDlg and copies the user's choices
 * back into PrinterSettings and the page settings. RunDialog builds the dialog settings from the
 * current printer settings and makes a working copy in _printerSettingsTemp. It also fills
 * _paperSorces with one paper source per valid installed printer, then runs the dialog with
 * PrintCustomizationMethod as its hook. The hook swaps the native Properties button for a managed
 * one, adds an Advanced button, and updates the working copy when the printer changes.
 * UpdatePrinterSettings writes the results back only after the dialog succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[ToolboxItem(false)]
	internal class CustomPrintDialog : CommonDialog
	{
		/// <summary>
		/// PrintRange values are used as dialog flag bits, so this mask pulls the chosen range out
		/// of the returned Flags. AllPages is zero and is the result when no bit is set.
		/// </summary>
		private const int PrintRangeMask = (int)(PrintRange.Selection | PrintRange.SomePages | PrintRange.CurrentPage);

		private readonly Button _advancedButton = new Button();
		private readonly Button _propertiesButton = new Button();
		private PrintDocument _document;
		/// <summary>
		/// Paper source remembered per printer name, so switching printers in the dialog and back
		/// restores what was chosen for each one.
		/// </summary>
		private readonly IDictionary<string, PaperSource> _paperSorces = new Dictionary<string, PaperSource>();
		private PrinterSettings _printerSettings;
		/// <summary>
		/// Working copy used while the dialog is open; it is created in RunDialog before PrintDlg
		/// and passed to the Properties dialog and AdvancedButtonAction.
		/// </summary>
		private PrinterSettings _printerSettingsTemp;

		/// <summary>
		/// Control handle received with WM_INITDIALOG; focus is put back on it after every
		/// WM_SETFOCUS.
		/// </summary>
		private IntPtr _defaultControlHwnd;
		/// <summary>
		/// The buttons are reused across runs, so the previous lambda is kept here to be detached
		/// before a new one with the new dialog handle is attached.
		/// </summary>
		private EventHandler _propertiesClickHandler;
		private EventHandler _advancedClickHandler;

		static CustomPrintDialog() => EmbeddedResourceManager.InjectTo(typeof(PageSetupResources));

		/// <summary>
		/// When null, the Advanced button is hidden; otherwise it is called with the working copy.
		/// </summary>
		public Action<PrinterSettings> AdvancedButtonAction { get; set; }

		public bool AllowSomePages { get; set; }

		public bool AllowSelection { get; set; }

		public bool ShrinkOutputToFitOnOnePage { get; set; }

		public bool AllowPrintToFile { get; set; }

		public bool ShowNetwork { get; set; }

		public bool PrintToFile { get; set; }

		public PrinterSettings PrinterSettings
		{
			get => _printerSettings ?? (_printerSettings = new PrinterSettings());
			set
			{
				// Assigning other settings drops Document, so PageSettings then comes from these
				// settings' DefaultPageSettings.
				if (value != PrinterSettings)
				{
					_printerSettings = value;
					_document = null;
				}
			}
		}

		public PrintDocument Document
		{
			get => _document;
			set
			{
				_document = value;
				// The document's own printer settings become the dialog's settings; a null
				// document gives fresh default settings.
				_printerSettings = _document == null ? new PrinterSettings() : _document.PrinterSettings;
			}
		}

		private PageSettings PageSettings => Document != null ? Document.DefaultPageSettings : PrinterSettings.DefaultPageSettings;

		/// <summary>
		/// Hook for the native dialog; returning zero lets the dialog's default handling run for
		/// every message.
		/// </summary>
		private IntPtr PrintCustomizationMethod(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam)
		{
			if (msg == (int)WinPrintDialog.PrintDialogMessages.WM_COMMAND
				&& WinPrintDialog.HiWord((uint)wparam) == 1u) // User changed the printer.
			{
				// The printer name is read from the cmb4 text. Only the Color default comes from
				// the new printer; the paper source comes from the per-printer map, if it has an
				// entry.
				string printerName = GetPrinterName(hdlg);
				if (_printerSettingsTemp.PrinterName != printerName)
				{
					_printerSettingsTemp.PrinterName = printerName;
					var printerSettingsFromName = new PrinterSettings { PrinterName = printerName };
					_printerSettingsTemp.DefaultPageSettings.Color = printerSettingsFromName.DefaultPageSettings.Color;
					if (_paperSorces.ContainsKey(printerName))
					{
						_printerSettingsTemp.DefaultPageSettings.PaperSource = _paperSorces[printerName];
					}
				}
			}

			if (msg == (int)WinPrintDialog.PrintDialogMessages.WM_INITDIALOG)
			{
				// The native psh3 button is hidden and a managed button with the same rectangle
				// and caption takes its place, so its click can first copy the dialog's fields
				// into the working copy.
				var hwndPropertyButton = WinPrintDialog.GetDlgItem(hdlg, (int)WinPrintDialog.PrintDialogControls.psh3);
				Rectangle rcPropertyButton = GetWindowRect(hdlg, hwndPropertyButton);
				string propertiesText = GetWindowText(hwndPropertyButton);

				// Set properties button location
				WinPrintDialog.ShowWindow(hwndPropertyButton, WinPrintDialog.ShowWindowCommands.Hide);
				WinPrintDialog.SetParent(_propertiesButton.Handle, hdlg);
				_propertiesButton.Size = rcPropertyButton.Size;
				_propertiesButton.Location = rcPropertyButton.Location;
				_propertiesButton.Visible = true;
				_propertiesButton.Text = propertiesText;
				_propertiesButton.Font = SystemFonts.DialogFont;
				// Without this removal, each run would add another handler bound to an old dialog
				// handle.
				_propertiesButton.Click -= _propertiesClickHandler;
				_propertiesClickHandler = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
				_propertiesButton.Click += _propertiesClickHandler;

				// Calculate and set custom button position
				var rcOk = GetWindowRect(hdlg, WinPrintDialog.GetDlgItem(hdlg, (int)WinPrintDialog.PrintDialogControls.IDOK));
				var rcCancel = GetWindowRect(hdlg, WinPrintDialog.GetDlgItem(hdlg, (int)WinPrintDialog.PrintDialogControls.IDCANCEL));
				// The Advanced button goes left of OK with the same gap as between OK and Cancel.
				// For example, OK spanning 300–375 and Cancel at 381 give a gap of 6; the width is
				// 75×1.2=90, so x=300−6−90=204.
				int deltaButtons = rcCancel.Left - rcOk.Right;
				WinPrintDialog.SetParent(_advancedButton.Handle, hdlg);
				_advancedButton.Size = new Size((int)(rcOk.Width * 1.2), rcOk.Height);
				_advancedButton.Location = new Point(rcOk.Left - deltaButtons - _advancedButton.Width, rcOk.Top);
				_advancedButton.Visible = AdvancedButtonAction != null;
				_advancedButton.Text = PageSetupResources.CustomPrintDialog_AdvancedButtonText;
				_advancedButton.Font = SystemFonts.DialogFont;
				_advancedButton.Click -= _advancedClickHandler;
				_advancedClickHandler = (sender, args) => AdvancedButtonAction(_printerSettingsTemp);
				_advancedButton.Click += _advancedClickHandler;
			}

			if (msg == (int)WinPrintDialog.PrintDialogMessages.WM_INITDIALOG)
			{
				MoveToScreenCenter(hdlg);
				_defaultControlHwnd = wparam;
				WinPrintDialog.SetFocus(new HandleRef(null, wparam));
			}

			if (msg == (int)WinPrintDialog.PrintDialogMessages.WM_SETFOCUS)
			{
				// Focus is restored through a posted message so it happens after the current focus
				// change has been handled.
				WinPrintDialog.PostMessage(new HandleRef(null, hdlg), WinPrintDialog.WM_USER + 81, 0, 0);
			}
			if (msg == WinPrintDialog.WM_USER + 81)
			{
				WinPrintDialog.SetFocus(new HandleRef(this, _defaultControlHwnd));
			}
			return IntPtr.Zero;
		}

		private static void MoveToScreenCenter(IntPtr hWnd)
		{
			WinPrintDialog.RECT rcDlg = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref rcDlg);
			Rectangle rectArea = Screen.GetWorkingArea(Control.MousePosition);
			// The dialog is centered horizontally and placed a third of the way down the working
			// area of the screen under the mouse. For example, a 1920×1040 area and a 500×400
			// dialog give x=710, y=213.
			int x = rectArea.X + ((rectArea.Width - rcDlg.right + rcDlg.left) / 2);
			int y = rectArea.Y + ((rectArea.Height - rcDlg.bottom + rcDlg.top) / 3);

			WinPrintDialog.SetWindowPos(new HandleRef(null, hWnd), WinPrintDialog.NullHandleRef, x, y, 0, 0, WinPrintDialog.SWP_NOACTIVATE | WinPrintDialog.SWP_NOSIZE | WinPrintDialog.SWP_NOZORDER);
		}

		private void OnPropertiesButtonClick(IntPtr hdlg, IntPtr ptrPdlg)
		{
			// Copies and collate are pushed into the working copy before the Properties dialog
			// opens, and read back into the dialog after it closes.
			UpdateSettings(hdlg);
			WinPrintDialog.OpenPrinterPropertiesDialog(hdlg, _printerSettingsTemp, ptrPdlg);
			UpdateUi(hdlg);
		}

		private void UpdateSettings(IntPtr hdlg)
		{
			int copies = WinPrintDialog.GetDlgItemInt(hdlg, (int)WinPrintDialog.PrintDialogControls.edt3, false, false);
			_printerSettingsTemp.Copies = (short)copies;
			bool collate = WinPrintDialog.IsDlgButtonChecked(hdlg, (int)WinPrintDialog.PrintDialogControls.chx2) != 0;
			_printerSettingsTemp.Collate = collate;
		}

		private void UpdateUi(IntPtr hdlg)
		{
			string printerName = GetPrinterName(hdlg);
			// Keeps any paper source chosen in the Properties dialog for the current printer.
			_paperSorces[printerName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;
			WinPrintDialog.SetDlgItemInt(hdlg, (int)WinPrintDialog.PrintDialogControls.edt3, (uint)_printerSettingsTemp.Copies, false);
			WinPrintDialog.CheckDlgButton(hdlg, (int)WinPrintDialog.PrintDialogControls.chx2, _printerSettingsTemp.Collate ? 1u : 0u);
		}

		/// <summary>
		/// Both corners of the child's screen rectangle are converted to the parent's client
		/// coordinates, giving a rectangle usable as a child control location.
		/// </summary>
		private static Rectangle GetWindowRect(IntPtr hParentWnd, IntPtr hWnd)
		{
			var rcChild = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref rcChild);

			var pt = new WinPrintDialog.POINT { x = rcChild.left, y = rcChild.top };
			WinPrintDialog.ScreenToClient(hParentWnd, ref pt);

			var ptRb = new WinPrintDialog.POINT { x = rcChild.right, y = rcChild.bottom };
			WinPrintDialog.ScreenToClient(hParentWnd, ref ptRb);

			return new Rectangle(pt.x, pt.y, ptRb.x - pt.x, ptRb.y - pt.y);
		}

		private static string GetWindowText(IntPtr hWnd)
		{
			// One extra character of capacity leaves room for the terminating null.
			var sb = new StringBuilder(WinPrintDialog.GetWindowTextLength(hWnd) + 1);
			WinPrintDialog.GetWindowText(hWnd, sb, sb.Capacity);
			return sb.ToString();
		}

		private static string GetPrinterName(IntPtr hdlg)
		{
			return GetWindowText(WinPrintDialog.GetDlgItem(hdlg, (int)WinPrintDialog.PrintDialogControls.cmb4));
		}

		protected override bool RunDialog(IntPtr hwndOwner)
		{
			WinPrintDialog.IPrintDlgSettings pdlg = WinPrintDialog.CreatePrintDlgSettings();
			pdlg.Owner = hwndOwner;
			pdlg.DevMode = PageSettings != null ? PrinterSettings.GetHdevmode(PageSettings) : PrinterSettings.GetHdevmode();
			pdlg.DevNames = PrinterSettings.GetHdevnames();
			pdlg.MinPage = (short)PrinterSettings.MinimumPage;
			pdlg.MaxPage = (short)PrinterSettings.MaximumPage;

			// Clamps a page into the dialog's range; with MinPage 1 and MaxPage 10, page 15
			// becomes 10.
			short ValidateMinMax(short page) => Math.Min(pdlg.MaxPage, Math.Max(page, pdlg.MinPage));

			if (PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				pdlg.FromPage = pdlg.MinPage;
				pdlg.ToPage = pdlg.MaxPage;
			}
			else if (PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				// A zero page means unset, so the range is opened to its full extent.
				pdlg.FromPage = (short)PrinterSettings.FromPage == 0
					? pdlg.MinPage
					: ValidateMinMax((short)PrinterSettings.FromPage);
				pdlg.ToPage = (short)PrinterSettings.ToPage == 0
					? pdlg.MaxPage
					: ValidateMinMax((short)PrinterSettings.ToPage);
			}

			pdlg.Copies = PrinterSettings.Copies;

			if (PrinterSettings.Collate)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.Collate;
			}

			if (PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.AllPages;
			}
			else if (PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.PageNums;
			}

			if (!AllowSelection)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.NoSelection;
			}

			if (!AllowSomePages)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.NoPageNums;
			}

			if (!AllowPrintToFile)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.HidePrintToFile;
			}

			if (!ShowNetwork)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.NoNetwork;
			}

			if (PrintToFile)
			{
				pdlg.Flags |= WinPrintDialog.DisableFlags.PrintToFile;
			}

			// Without this flag the hook assigned below would not receive the dialog's messages.
			pdlg.Flags |= WinPrintDialog.DisableFlags.EnablePrintHook;
			pdlg.PrintHook = PrintCustomizationMethod;

			_printerSettingsTemp = (PrinterSettings)PrinterSettings.Clone();
			// The clone's page settings are pointed back at the clone, so changes made through the
			// working copy stay on it. The DevMode built above is then applied.
			_printerSettingsTemp.DefaultPageSettings.PrinterSettings = _printerSettingsTemp;
			_printerSettingsTemp.SetHdevmode(pdlg.DevMode);

			// One settings object is reused for each installed printer; printers whose settings
			// are not valid get no entry. The current printer's entry is then taken from the
			// working copy.
			PrinterSettings printerSettings = new PrinterSettings();
			_paperSorces.Clear();
			foreach (string printerName in PrinterSettings.InstalledPrinters)
			{
				printerSettings.PrinterName = printerName;
				if (printerSettings.IsValid)
				{
					_paperSorces.Add(printerName, printerSettings.DefaultPageSettings.PaperSource);
				}
			}
			_paperSorces[_printerSettingsTemp.PrinterName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;
			
			try
			{
				bool result = WinPrintDialog.PrintDlg(pdlg);
				// Settings are written back only when PrintDlg succeeds, not when the user
				// cancels.
				if (result)
				{
					UpdatePrinterSettings(pdlg);
				}
				return result;
			}
			catch (Exception e)
			{
				// Any failure inside PrintDlg or the write-back surfaces as an
				// ApplicationException wrapping the original error.
				throw new ApplicationException("The current printer caused a Windows error:\n ", e);
			}
		}

		private void UpdatePrinterSettings(WinPrintDialog.IPrintDlgSettings pdlg)
		{
			IntPtr ptrDevMode = pdlg.DevMode;
			IntPtr ptrDevNames = pdlg.DevNames;
			
			// DevMode and DevNames go to both printer and page settings. The paper size comes from
			// the working copy, which the Properties dialog may have changed, and the paper source
			// from the per-printer map.
			PrinterSettings.SetHdevmode(ptrDevMode);
			PrinterSettings.SetHdevnames(ptrDevNames);
			if (PageSettings != null)
			{
				PageSettings.SetHdevmode(ptrDevMode);
				PageSettings.PaperSize = _printerSettingsTemp.DefaultPageSettings.PaperSize;

				if (_paperSorces.ContainsKey(PrinterSettings.PrinterName))
				{
					PageSettings.PaperSource = _paperSorces[PrinterSettings.PrinterName];
				}
			}
			// For example, returned Flags holding only the SomePages bit give
			// PrintRange.SomePages; no range bit gives AllPages.
			var printRange = (PrintRange)((int)pdlg.Flags & PrintRangeMask);

			PrinterSettings.PrintRange = printRange;
			PrintToFile = (pdlg.Flags & WinPrintDialog.DisableFlags.PrintToFile) != 0;
			PrinterSettings.PrintToFile = PrintToFile;
			// The dialog's page numbers are kept only when page ranges were allowed.
			if (AllowSomePages)
			{
				PrinterSettings.FromPage = pdlg.FromPage;
				PrinterSettings.ToPage = pdlg.ToPage;
			}

			// When this flag is clear, copies come from the dialog structure. On version 6 or
			// later, collate also comes from its Flags. Earlier versions instead take the larger
			// of the dialog's copies and the DevMode's copies.
			if ((pdlg.Flags & WinPrintDialog.DisableFlags.UseDevModeCopiesAndCollate) == 0)
			{
				var systemVersion = Environment.OSVersion.Version;
				if (systemVersion.Major >= 6)
				{
					PrinterSettings.Copies = pdlg.Copies;
					PrinterSettings.Collate = (pdlg.Flags & WinPrintDialog.DisableFlags.Collate) == WinPrintDialog.DisableFlags.Collate;
				}
				else
				{
					PrinterSettings printerSettings_TempForLowWin = new PrinterSettings();
					printerSettings_TempForLowWin.SetHdevmode(ptrDevMode);
					printerSettings_TempForLowWin.SetHdevnames(ptrDevNames);
					PrinterSettings.Copies = Math.Max(pdlg.Copies, printerSettings_TempForLowWin.Copies);
				}
			}
		}

		public override void Reset()
		{
			AdvancedButtonAction = null;
			AllowPrintToFile = false;
			AllowSelection = false;
			AllowSomePages = false;
			PrintToFile = false;
			// ShowNetwork defaults to true, unlike the other options. Clearing _printerSettings
			// makes the next read create fresh settings.
			ShowNetwork = true;
			_document = null;
			_printerSettings = null;
		}
	}
}
