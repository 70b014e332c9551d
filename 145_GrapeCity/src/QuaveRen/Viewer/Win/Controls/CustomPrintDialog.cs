/*
 * Shows the Win32 print dialog through CommonDialog, with a hook that replaces the native
 * Properties button with a managed one and adds an Advanced button left of OK. RunDialog fills the
 * dialog structure from PrinterSettings or the Document's settings, clones them into a working
 * copy and records each valid installed printer's paper source. While the dialog is open, the hook
 * and button handlers keep that copy in step with the printer combo box and the copies and collate
 * controls. Only when PrintDlg returns true does UpdatePrinterSettings copy the choices back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ShowWindowCommands = GrapeCity.QuaveRen.Viewer.Win.Controls.WinPrintDialog.ShowWindowCommands;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[System.ComponentModel.ToolboxItem(false)]
	public class CustomPrintDialog : CommonDialog
	{
		/// <summary>
		/// PrintRange values share their bits with the dialog's selection, page-number and
		/// current-page flags, so masking the returned flags yields a PrintRange; no bit set gives
		/// 0, which is AllPages.
		/// </summary>
		private const int PrintRangeMask = (int)(PrintRange.Selection | PrintRange.SomePages | PrintRange.CurrentPage);
		private readonly Button _advancedButton = new Button();
		private readonly Button _propertiesButton = new Button();
		/// <summary>
		/// Paper source per printer name, filled by RunDialog and updated by UpdateUi, so switching
		/// printers in the combo box restores that printer's known source.
		/// </summary>
		private readonly IDictionary<string, PaperSource> _paperSorces = new Dictionary<string, PaperSource>();
		private readonly Action<PrinterSettings> _advancedButtonAction;
		private PrintDocument _document;
		private PrinterSettings _printerSettings;
		/// <summary>
		/// Working copy cloned in RunDialog; the caller's settings change only through
		/// UpdatePrinterSettings after a confirmed dialog.
		/// </summary>
		private PrinterSettings _printerSettingsTemp;

		/// <summary>
		/// Control that WM_INITDIALOG named for default focus; focus is returned to it after each
		/// activation.
		/// </summary>
		private IntPtr _defaultControlHwnd;
		/// <summary>
		/// Kept so a later WM_INITDIALOG can remove the old lambda before adding one that captures
		/// the new dialog handle.
		/// </summary>
		private EventHandler _propertiesClickHandler;
		private EventHandler _advancedClickHandler;

		public CustomPrintDialog(Action<PrinterSettings> advancedButtonAction)
		{
			_advancedButtonAction = advancedButtonAction;
		}

		public bool AllowSomePages { get; set; }

		public bool AllowSelection { get; set; }

		public bool ShrinkOutputToFitOnOnePage { get; set; } 

		public bool AllowPrintToFile { get; set; }

		public bool ShowNetwork { get; set; }

		public bool PrintToFile { get; set; }

		public PrinterSettings PrinterSettings
		{
			get
			{
				// Created on first read, so the getter never returns null.
				return _printerSettings ?? (_printerSettings = new PrinterSettings());
			}
			set
			{
				// Different settings detach the Document, so PageSettings falls back to these
				// settings' defaults.
				if (value != PrinterSettings)
				{
					_printerSettings = value;
					_document = null;
				}
			}
		}

		public PrintDocument Document
		{
			get
			{
				return _document;
			}
			set
			{
				_document = value;
				_printerSettings = _document == null ? new PrinterSettings() : _document.PrinterSettings;
			}
		}

		private PageSettings PageSettings
		{
			get
			{
				if (Document != null)
				{
					return Document.DefaultPageSettings;
				}

				return PrinterSettings.DefaultPageSettings;
			}
		}

		private IntPtr PrintCustomizationMethod(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam)
		{
			// The high word of wParam is the notification code, and 1 is taken as a combo box
			// selection change; the names are then compared, so only a real printer switch updates
			// the working copy and restores its remembered paper source.
			if (msg == (int)WinPrintDialog.WindowMessages.WM_COMMAND)
			{
				var code = WinPrintDialog.HiWord((uint)wparam);
				var isComboBoxChanged = code == 1u;
				if (isComboBoxChanged)
				{
					var currentPrinterName = GetPrinterName(hdlg);
					if (_printerSettingsTemp.PrinterName != currentPrinterName)
					{
						_printerSettingsTemp.PrinterName = currentPrinterName;
						if (_paperSorces.ContainsKey(currentPrinterName))
						{
							_printerSettingsTemp.DefaultPageSettings.PaperSource = _paperSorces[currentPrinterName];
						}
					}
				}
			}

			// Hides the native Properties button (psh2) and reparents the managed button onto the
			// same rectangle and caption; its click hands the dialog handle and lParam, which for
			// WM_INITDIALOG points at the dialog structure, to OnPropertiesButtonClick.
			if (msg == (int)WinPrintDialog.WindowMessages.WM_INITDIALOG)
			{
				var handlePropertiesButton = WinPrintDialog.GetDlgItem(hdlg, WinPrintDialog.AppDefinedItems.psh2);
				var rectPropertiesButton = GetWindowRect(hdlg, handlePropertiesButton);
				var text = GetWindowText(handlePropertiesButton);
				WinPrintDialog.ShowWindow(handlePropertiesButton, ShowWindowCommands.Hide);

				WinPrintDialog.SetParent(_propertiesButton.Handle, hdlg);
				_propertiesButton.Size = rectPropertiesButton.Size;
				_propertiesButton.Location = rectPropertiesButton.Location;
				_propertiesButton.Visible = true;
				_propertiesButton.Text = text;
				_propertiesButton.Font = SystemFonts.DialogFont;
				_propertiesButton.Click -= _propertiesClickHandler;
				_propertiesClickHandler = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
				_propertiesButton.Click += _propertiesClickHandler;

				var handleOkButton = WinPrintDialog.GetDlgItem(hdlg, WinPrintDialog.AppDefinedItems.IDOK);
				var rectOkButton = GetWindowRect(hdlg, handleOkButton);

				var handleCancelButton = WinPrintDialog.GetDlgItem(hdlg, WinPrintDialog.AppDefinedItems.IDCANCEL);
				var rectCancelButton = GetWindowRect(hdlg, handleCancelButton);

				// Advanced is 1.2 times as wide as OK and sits the OK–Cancel gap left of OK: OK at
				// left 200, width 75, and Cancel at left 285 give a gap of 10, a width of 90 and a
				// left edge of 200 - 10 - 90 = 100.
				var horizontalOffset = rectCancelButton.Left - rectOkButton.Right;
				WinPrintDialog.SetParent(_advancedButton.Handle, hdlg);
				_advancedButton.Size = new Size((int)(rectOkButton.Width * 1.2), rectOkButton.Height);
				_advancedButton.Location = new Point(rectOkButton.Left - horizontalOffset - _advancedButton.Width, rectOkButton.Top);
				_advancedButton.Visible = true;
				_advancedButton.Text = Wpf.Resources.CustomPrintDialog_AdvancedButtonText;
				_advancedButton.Font = SystemFonts.DialogFont;
				_advancedButton.Click -= _advancedClickHandler;
				_advancedClickHandler = (sender, args) => _advancedButtonAction(_printerSettingsTemp);
				_advancedButton.Click += _advancedClickHandler;
			}

			if (msg == (int)WinPrintDialog.WindowMessages.WM_INITDIALOG)
			{
				MoveToScreenCenter(hdlg);
				_defaultControlHwnd = wparam;
				WinPrintDialog.SetFocus(new HandleRef(null, wparam));
			}
			else if (msg == (int)WinPrintDialog.WindowMessages.WM_ACTIVATE)
			{
				// Posting defers the focus change until activation processing has finished.
				WinPrintDialog.PostMessage(new HandleRef(null, hdlg), (int)WinPrintDialog.WindowMessages.WM_FIXFOCUS, 0, 0);
			}
			else if (msg == (int)WinPrintDialog.WindowMessages.WM_FIXFOCUS)
			{
				WinPrintDialog.SetFocus(new HandleRef(this, _defaultControlHwnd));
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Centers horizontally on the working area under the mouse and puts the top at one third
		/// of the spare height: a 1920x1040 area at 0,0 and a 600x400 dialog give x = 660 and y =
		/// (1040 - 400) / 3 = 213.
		/// </summary>
		private static void MoveToScreenCenter(IntPtr hWnd)
		{
			var rc = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref rc);
			var workingArea = Screen.GetWorkingArea(Control.MousePosition);

			var x = workingArea.X + (workingArea.Width - rc.right + rc.left) / 2;
			var y = workingArea.Y + (workingArea.Height - rc.bottom + rc.top) / 3;

			WinPrintDialog.SetWindowPos(new HandleRef(null, hWnd), WinPrintDialog.NullHandleRef, x, y, 0, 0, WinPrintDialog.SWP_NOSIZE | WinPrintDialog.SWP_NOZORDER | WinPrintDialog.SWP_NOACTIVATE);
		}

		/// <summary>
		/// Typed copies and collate go into the working copy first, so the driver dialog starts
		/// from them; the possibly changed values are then written back into the controls.
		/// </summary>
		private void OnPropertiesButtonClick(IntPtr hdlg, IntPtr ptrPdlg)
		{
			UpdateSettings(hdlg);
			WinPrintDialog.OpenPrinterPropertiesDialog(hdlg, _printerSettingsTemp, ptrPdlg);
			UpdateUi(hdlg);
		}

		private void UpdateSettings(IntPtr hdlg)
		{
			var copies = WinPrintDialog.GetDlgItemInt(hdlg, WinPrintDialog.AppDefinedItems.edt3, false, false);
			_printerSettingsTemp.Copies = (short)copies;

			var collateChecked = WinPrintDialog.IsDlgButtonChecked(hdlg, WinPrintDialog.AppDefinedItems.chx2) != 0;
			_printerSettingsTemp.Collate = collateChecked;
		}

		private void UpdateUi(IntPtr hdlg)
		{
			var printerName = GetPrinterName(hdlg);
			// Remembers the paper source picked in the driver dialog for the printer now shown.
			_paperSorces[printerName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;

			WinPrintDialog.SetDlgItemInt(hdlg, WinPrintDialog.AppDefinedItems.edt3, (uint)_printerSettingsTemp.Copies, false);
			WinPrintDialog.CheckDlgButton(hdlg, WinPrintDialog.AppDefinedItems.chx2, (uint)(_printerSettingsTemp.Collate ? 1 : 0));
		}

		/// <summary>
		/// Converts a child's screen rectangle into the parent's client coordinates, usable
		/// directly as Location and Size inside the dialog.
		/// </summary>
		private static Rectangle GetWindowRect(IntPtr hParentWnd, IntPtr hWnd)
		{
			var rect = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref rect);

			var tl = new WinPrintDialog.POINT { x = rect.left, y = rect.top };
			WinPrintDialog.ScreenToClient(hParentWnd, ref tl);
			var br = new WinPrintDialog.POINT { x = rect.right, y = rect.bottom };
			WinPrintDialog.ScreenToClient(hParentWnd, ref br);
			return new Rectangle(tl.x, tl.y, br.x - tl.x, br.y - tl.y);
		}

		private static string GetWindowText(IntPtr hWnd)
		{
			// The length excludes the terminating null, so one extra character of capacity is
			// reserved.
			var lenWithNull = WinPrintDialog.GetWindowTextLength(hWnd);
			var sb = new StringBuilder(lenWithNull + 1);
			WinPrintDialog.GetWindowText(hWnd, sb, sb.Capacity);
			return sb.ToString();
		}

		private static string GetPrinterName(IntPtr hdlg)
		{
			var comboBoxHandle = WinPrintDialog.GetDlgItem(hdlg, WinPrintDialog.AppDefinedItems.cmb4);
			return GetWindowText(comboBoxHandle);
		}

		protected override bool RunDialog(IntPtr hwndOwner)
		{
			var pdlg = WinPrintDialog.CreatePrintDlgSettings();
			pdlg.Owner = hwndOwner;
			pdlg.DevMode = PageSettings == null ? PrinterSettings.GetHdevmode() : PrinterSettings.GetHdevmode(PageSettings);
			pdlg.DevNames = PrinterSettings.GetHdevnames();
			pdlg.MinPage = (short)PrinterSettings.MinimumPage;
			pdlg.MaxPage = (short)PrinterSettings.MaximumPage;
			// Clamps into MinPage..MaxPage: with pages 1..10, a ToPage of 15 becomes 10, while a
			// stored 0 selects the range end itself (FromPage 1, ToPage 10).
			Func<short, short> restrictPageNum = page => Math.Min(pdlg.MaxPage, Math.Max(page, pdlg.MinPage));
			pdlg.FromPage = (short)PrinterSettings.FromPage == 0 ? pdlg.MinPage : restrictPageNum((short)PrinterSettings.FromPage);
			pdlg.ToPage = (short)PrinterSettings.ToPage == 0 ? pdlg.MaxPage : restrictPageNum((short)PrinterSettings.ToPage);
			pdlg.Copies = PrinterSettings.Copies;

			if (PrinterSettings.Collate)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_COLLATE;

			if (PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.AllPages)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_ALLPAGES;
			else if (PrinterSettings.PrintRange == System.Drawing.Printing.PrintRange.SomePages)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_PAGENUMS;

			if (!AllowSelection)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_NOSELECTION;

			if (!AllowSomePages)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_NOPAGENUMS;

			if (!AllowPrintToFile)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_DISABLEPRINTTOFILE;

			if (!ShowNetwork)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_NONETWORKBUTTON;

			if (PrintToFile)
				pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_PRINTTOFILE;

			pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PD_ENABLEPRINTHOOK;

			pdlg.PrintHook = PrintCustomizationMethod;

			// The clone's page settings point back at the clone before it loads the DEVMODE
			// prepared for the dialog.
			_printerSettingsTemp = (PrinterSettings)PrinterSettings.Clone();
			_printerSettingsTemp.DefaultPageSettings.PrinterSettings = _printerSettingsTemp;
			_printerSettingsTemp.SetHdevmode(pdlg.DevMode);
			var printerSettingsTemp = new PrinterSettings();

			_paperSorces.Clear();
			// One scratch PrinterSettings is reused for each installed printer; invalid printers
			// get no entry.
			foreach (string printer in PrinterSettings.InstalledPrinters)
			{
				printerSettingsTemp.PrinterName = printer;
				if (printerSettingsTemp.IsValid)
				{
					_paperSorces.Add(printer, printerSettingsTemp.DefaultPageSettings.PaperSource);
				}
			}

			// The indexer adds or overwrites, so the current printer ends up with the working
			// copy's source.
			_paperSorces[_printerSettingsTemp.PrinterName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;

			bool result;
			try
			{
				result = WinPrintDialog.PrintDlg(pdlg);
				// Settings are copied back only when the user confirms the dialog.
				if (result)
				{
					UpdatePrinterSettings(pdlg);
				}
			}
			catch (Exception ex)
			{
				throw new ApplicationException("The current printer caused a Windows error:\n ", ex);
			}

			return result;
		}

		/// <summary>
		/// DEVMODE and DEVNAMES are applied first; page settings then take paper size from the
		/// working copy and paper source from the per-printer map.
		/// </summary>
		private void UpdatePrinterSettings(WinPrintDialog.IPrintDlgSettings pdlg)
		{
			IntPtr newDevmode = pdlg.DevMode;
			IntPtr newDevnames = pdlg.DevNames;

			PrinterSettings.SetHdevmode(newDevmode);
			PrinterSettings.SetHdevnames(newDevnames);

			if (PageSettings != null)
			{
				PageSettings.SetHdevmode(newDevmode);
				PageSettings.PaperSize = _printerSettingsTemp.DefaultPageSettings.PaperSize;
				if (_paperSorces.ContainsKey(PrinterSettings.PrinterName))
				{
					PageSettings.PaperSource = _paperSorces[PrinterSettings.PrinterName];
				}
			}

			// For example PD_PAGENUMS becomes SomePages.
			PrinterSettings.PrintRange = (PrintRange)(pdlg.Flags & PrintRangeMask);
			PrintToFile = (pdlg.Flags & WinPrintDialog.PrintDialogFlags.PD_PRINTTOFILE) != 0;
			PrinterSettings.PrintToFile = PrintToFile;

			if (AllowSomePages)
			{
				PrinterSettings.FromPage = pdlg.FromPage;
				PrinterSettings.ToPage = pdlg.ToPage;
			}

			// When this flag is set, copies and collate are already in the applied DEVMODE.
			// Otherwise Windows major version 6 or later uses the dialog values, and older
			// versions keep the larger of the dialog and DEVMODE counts, e.g. 1 and 3 give 3.
			if ((pdlg.Flags & WinPrintDialog.PrintDialogFlags.PD_USEDEVMODECOPIESANDCOLLATE) == 0)
			{
				if (Environment.OSVersion.Version.Major >= 6)
				{
					PrinterSettings.Copies = pdlg.Copies;
					PrinterSettings.Collate = (pdlg.Flags & WinPrintDialog.PrintDialogFlags.PD_COLLATE) == WinPrintDialog.PrintDialogFlags.PD_COLLATE;
				}
				else
				{
					var printerSettings = new PrinterSettings();
					printerSettings.SetHdevmode(newDevmode);
					printerSettings.SetHdevnames(newDevnames);
					PrinterSettings.Copies = Math.Max(pdlg.Copies, printerSettings.Copies);
				}
			}
		}

		/// <summary>
		/// Restores option defaults with ShowNetwork on; the next PrinterSettings read creates
		/// fresh settings.
		/// </summary>
		public override void Reset()
		{
			AllowSomePages = false;
			AllowPrintToFile = false;
			AllowSelection = false;
			PrintToFile = false;
			ShowNetwork = true;

			_document = null;
			_printerSettings = null;
		}
	}
}
