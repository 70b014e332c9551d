/*
 * Shows the Win32 print dialog through WinPrintDialog.PrintDlg with a hook,
 * PrintCustomizationMethod, that changes and tracks the dialog while it is open. RunDialog turns
 * PrinterSettings (or the Document's page settings) into the dialog's settings, clones them into
 * _printerSettingsTemp and records each valid installed printer's paper source in _paperSorces.
 * While the dialog runs, the hook swaps the native Properties button for a managed one, adds an
 * Advanced button, keeps focus on the default control and updates the working copy when the
 * printer combo changes. Only when PrintDlg returns true does UpdatePrinterSettings copy the
 * results back into PrinterSettings and the page settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	[ToolboxItem(false)]
	internal class CustomPrintDialog : CommonDialog
	{
		/// <summary>
		/// Runs EmbeddedResourceManager.InjectTo on PageSetupResources once, before the type is
		/// first used; the Advanced button's text is read from PageSetupResources.
		/// </summary>
		static CustomPrintDialog()
		{
			EmbeddedResourceManager.InjectTo(typeof(PageSetupResources));
		}

		private const int WmActivate = 0x0007;
		private const int WmInitDialog = 0x0110;
		private const int WmCommand = 0x0111;
		/// <summary>
		/// Private message the hook posts to its own dialog so focus is restored after WM_ACTIVATE
		/// handling has finished.
		/// </summary>
		private const int UserMessageSetFocus = 0x0451;
		private const uint CbnSelChange = 1;

		private const int OkBtnId = 1;
		private const int CancelBtnId = 2;
		private const int PropertiesBtnId = 1025;
		private const int CollateBtnId = 1041;
		private const int PrinterId = 1139;
		private const int CopiesId = 1154;

		private const int SetWindowPosPartFlags = 0x0015;
		private const int VistaMajorVersion = 6;

		/// <summary>
		/// Zero, so ORing it into the flags adds nothing; all pages means none of the other range
		/// bits is set.
		/// </summary>
		private const int PdAllPages = 0x0;
		private const int PdSelection = 0x1;
		private const int PdPageNums = 0x2;
		private const int PdNoSelection = 0x4;
		private const int PdNoPageNums = 0x8;
		private const int PdCollate = 0x10;
		private const int PdPrintToFile = 0x20;
		private const int PdEnablePrintHook = 0x1000;
		private const int PdUseDevModeCopies = 0x40000;
		private const int PdDisablePrintToFile = 0x80000;
		private const int PdNoNetworkButton = 0x200000;
		private const int PdCurrentPage = 0x400000;

		/// <summary>
		/// The three range bits match the values of the PrintRange enum (Selection 1, SomePages 2,
		/// CurrentPage 0x400000), so masking the returned flags and casting gives the range
		/// directly.
		/// </summary>
		private const int PrintRangeMask = PdSelection | PdPageNums | PdCurrentPage;

		#region Signatures

		public System.Action<PrinterSettings> AdvancedButtonAction { get; set; }

		public bool AllowSomePages { get; set; }

		public bool AllowSelection { get; set; }

		public bool ShrinkOutputToFitOnOnePage { get; set; }

		public bool AllowPrintToFile { get; set; }

		public bool ShowNetwork { get; set; }

		public bool PrintToFile { get; set; }

		/// <summary>
		/// The getter creates settings on first use; assigning different settings drops the
		/// Document, so PageSettings then comes from the new printer settings.
		/// </summary>
		public PrinterSettings PrinterSettings
		{
			get { return this._printerSettings ?? (this._printerSettings = new PrinterSettings()); }
			set
			{
				if(value != PrinterSettings)
				{
					this._printerSettings = value;
					this._document = null;
				}
			}
		}

		/// <summary>
		/// Setting a document adopts its PrinterSettings; setting null replaces them with fresh
		/// default settings.
		/// </summary>
		public PrintDocument Document
		{
			get { return this._document; }
			set
			{
				this._document = value;
				this._printerSettings = (_document == null) ? new PrinterSettings() : this._document.PrinterSettings;
			}
		}

		/// <summary>
		/// The document's default page settings when a document is set, otherwise the printer
		/// settings' own defaults.
		/// </summary>
		private System.Drawing.Printing.PageSettings PageSettings
		{
			get { return this.Document != null ? this.Document.DefaultPageSettings : PrinterSettings.DefaultPageSettings; }
		}
		#endregion

		#region Custom code

		private PrintDocument _document;

		private PrinterSettings _printerSettings;

		/// <summary>
		/// Working copy edited while the dialog is open; the hook, the Properties button and the
		/// Advanced action all see this object, not PrinterSettings.
		/// </summary>
		private PrinterSettings _printerSettingsTemp;

		private readonly Button _advancedButton = new Button();

		private readonly Button _propertiesButton = new Button();

		/// <summary>
		/// Paper source remembered per printer name, so switching printers in the combo and back
		/// restores each one's choice.
		/// </summary>
		private readonly IDictionary<string, PaperSource> _paperSorces = new Dictionary<string, PaperSource>();

		/// <summary>
		/// The control Windows named in WM_INITDIALOG's wParam as the default focus target.
		/// </summary>
		private System.IntPtr _defaultControlHwnd;

		/// <summary>
		/// Kept so the old handler can be detached before a new one is attached on the next
		/// WM_INITDIALOG; without this, each RunDialog would add another handler.
		/// </summary>
		private EventHandler _propertiesClickHandler;

		private EventHandler _advancedClickHandler;

		/// <summary>
		/// Returns zero for every message, so the default dialog procedure still handles each of
		/// them after this code runs.
		/// </summary>
		private IntPtr PrintCustomizationMethod(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam)
		{
			#region Printer changed

			// WM_COMMAND carries the notification code in the high word of wParam; a selection
			// change in the printer combo brings the working copy to the new printer.
			if(msg == WmCommand && WinPrintDialog.HiWord((uint) (int) wparam) == CbnSelChange)
			{
				var printerName = GetPrinterName(hdlg);
				if(_printerSettingsTemp.PrinterName != printerName)
				{
					_printerSettingsTemp.PrinterName = printerName;

					var tempPrinterSettings = new PrinterSettings {PrinterName = printerName};

					// A throwaway PrinterSettings for the new printer supplies its color
					// capability; paper source comes from the remembered map when that printer has
					// an entry.
					_printerSettingsTemp.DefaultPageSettings.Color = tempPrinterSettings.DefaultPageSettings.Color;

					if(_paperSorces.ContainsKey(printerName))
						_printerSettingsTemp.DefaultPageSettings.PaperSource = _paperSorces[printerName];
				}
			}

			#endregion

			#region Adding button

			// The native Properties button is hidden and a managed button is placed in its exact
			// spot with its text, so clicks run OnPropertiesButtonClick.
			if(msg == WmInitDialog)
			{
				var btnHwnd = WinPrintDialog.GetDlgItem(hdlg, PropertiesBtnId);

				var btnRect = GetWindowRect(hdlg, btnHwnd);
				var btnText = GetWindowText(btnHwnd);

				WinPrintDialog.ShowWindow(btnHwnd, WinPrintDialog.ShowWindowCommands.Hide);
				WinPrintDialog.SetParent(this._propertiesButton.Handle, hdlg);
				this._propertiesButton.Size = btnRect.Size;
				this._propertiesButton.Location = btnRect.Location;
				this._propertiesButton.Visible = true;
				this._propertiesButton.Text = btnText;
				this._propertiesButton.Font = SystemFonts.DialogFont;
				this._propertiesButton.Click -= this._propertiesClickHandler;
				// The closure keeps this dialog's hwnd and WM_INITDIALOG's lParam, which the
				// properties call receives as the PRINTDLG pointer.
				this._propertiesClickHandler = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
				this._propertiesButton.Click += this._propertiesClickHandler;

				var okBtnHwnd = WinPrintDialog.GetDlgItem(hdlg, OkBtnId);
				var okBtnRect = GetWindowRect(hdlg, okBtnHwnd);

				var cancelBtnHwnd = WinPrintDialog.GetDlgItem(hdlg, CancelBtnId);
				var cancelBtnRect = GetWindowRect(hdlg, cancelBtnHwnd);

				// The gap between OK and Cancel is reused to place the Advanced button left of OK.
				// Example: OK spans 200–275, Cancel starts at 281, so margin is 6; width 75*1.2 =
				// 90 gives a left edge of 200-6-90 = 104.
				var margin = cancelBtnRect.Left - okBtnRect.Right;

				WinPrintDialog.SetParent(this._advancedButton.Handle, hdlg);
				this._advancedButton.Size = new Size((int) (okBtnRect.Width*1.2), okBtnRect.Height);
				this._advancedButton.Location = new Point(okBtnRect.Left - margin - this._advancedButton.Width, okBtnRect.Top);
				// Hidden when no AdvancedButtonAction is set; the click passes the working copy to
				// the action.
				this._advancedButton.Visible = this.AdvancedButtonAction != null;
				this._advancedButton.Text = PageSetupResources.CustomPrintDialog_AdvancedButtonText;
				this._advancedButton.Font = SystemFonts.DialogFont;
				this._advancedButton.Click -= this._advancedClickHandler;
				this._advancedClickHandler = (sender, args) => AdvancedButtonAction(_printerSettingsTemp);
				this._advancedButton.Click += this._advancedClickHandler;
			}

			#endregion

			#region Focus fixing

			if(msg == WmInitDialog)
			{
				MoveToScreenCenter(hdlg);
				_defaultControlHwnd = wparam;
				WinPrintDialog.SetFocus(new HandleRef(null, wparam));
			}
			else if(msg == WmActivate)
			{
				// Focus set during activation can be overridden by the dialog, so it is re-applied
				// later via the posted message.
				WinPrintDialog.PostMessage(new HandleRef(null, hdlg), UserMessageSetFocus, 0, 0);
			}
			else if(msg == UserMessageSetFocus)
			{
				WinPrintDialog.SetFocus(new HandleRef(this, _defaultControlHwnd));
			}

			#endregion

			return IntPtr.Zero;
		}

		/// <summary>
		/// Places the dialog on the working area of the screen under the mouse, centered
		/// horizontally and one third of the free space down. Example: a 1920x1040 area and a
		/// 500x400 dialog give x = 710 and y = 213.
		/// </summary>
		private static void MoveToScreenCenter(IntPtr hWnd)
		{
			var dlgRect = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref dlgRect);
			var screenRect = Screen.GetWorkingArea(Control.MousePosition);
			var x = screenRect.X + (screenRect.Width - dlgRect.right + dlgRect.left)/2;
			var y = screenRect.Y + (screenRect.Height - dlgRect.bottom + dlgRect.top)/3;
			WinPrintDialog.SetWindowPos(new HandleRef(null, hWnd), WinPrintDialog.NullHandleRef, x, y, 0, 0,
				SetWindowPosPartFlags);
		}

		/// <summary>
		/// Copies and collate are read from the dialog first so the properties dialog starts from
		/// what the user typed; afterwards UpdateUi writes its results back.
		/// </summary>
		private void OnPropertiesButtonClick(IntPtr hdlg, IntPtr ptrPdlg)
		{
			UpdateSettings(hdlg);
			WinPrintDialog.OpenPrinterPropertiesDialog(hdlg, _printerSettingsTemp, ptrPdlg);
			UpdateUi(hdlg);
		}

		private void UpdateSettings(IntPtr hdlg)
		{
			// The copies count is truncated to short when stored.
			var numberOfCopies = WinPrintDialog.GetDlgItemInt(hdlg, CopiesId, false, false);
			_printerSettingsTemp.Copies = (short) numberOfCopies;
			var collateState = WinPrintDialog.IsDlgButtonChecked(hdlg, CollateBtnId);
			_printerSettingsTemp.Collate = collateState != 0;
		}

		private void UpdateUi(IntPtr hdlg)
		{
			var name = GetPrinterName(hdlg);
			// Records the paper source chosen in the properties dialog for the current printer so
			// confirming or switching back keeps it.
			_paperSorces[name] = _printerSettingsTemp.DefaultPageSettings.PaperSource;
			WinPrintDialog.SetDlgItemInt(hdlg, CopiesId, (uint) _printerSettingsTemp.Copies, false);
			WinPrintDialog.CheckDlgButton(hdlg, CollateBtnId, (uint) (_printerSettingsTemp.Collate ? 1 : 0));
		}

		/// <summary>
		/// Converts both screen corners into the parent's client coordinates and returns a
		/// rectangle of their difference, ready for Location and Size of a child button.
		/// </summary>
		private static Rectangle GetWindowRect(IntPtr hParentWnd, IntPtr hWnd)
		{
			var rect = new WinPrintDialog.RECT();
			WinPrintDialog.GetWindowRect(hWnd, ref rect);
			var location = new WinPrintDialog.POINT {x = rect.left, y = rect.top};
			WinPrintDialog.ScreenToClient(hParentWnd, ref location);
			var size = new WinPrintDialog.POINT {x = rect.right, y = rect.bottom};
			WinPrintDialog.ScreenToClient(hParentWnd, ref size);
			return new Rectangle(location.x, location.y, size.x - location.x, size.y - location.y);
		}

		private static string GetWindowText(IntPtr hWnd)
		{
			// One extra character leaves room for the terminating null.
			var sb = new System.Text.StringBuilder(WinPrintDialog.GetWindowTextLength(hWnd) + 1);
			WinPrintDialog.GetWindowText(hWnd, sb, sb.Capacity);
			return sb.ToString();
		}

		private static string GetPrinterName(IntPtr hdlg)
		{
			return GetWindowText(WinPrintDialog.GetDlgItem(hdlg, PrinterId));
		}

		/// <summary>
		/// Builds the dialog settings, prepares the working copy and paper-source map the hook
		/// relies on, then runs the dialog; the settings are only changed on a true result.
		/// </summary>
		protected override bool RunDialog(IntPtr hwndOwner)
		{
			var pdlg = WinPrintDialog.CreatePrintDlgSettings();
			pdlg.Owner = hwndOwner;
			pdlg.DevMode = (PageSettings == null)
				? PrinterSettings.GetHdevmode()
				: PrinterSettings.GetHdevmode(PageSettings);
			pdlg.DevNames = PrinterSettings.GetHdevnames();
			pdlg.MinPage = (short) PrinterSettings.MinimumPage;
			pdlg.MaxPage = (short) PrinterSettings.MaximumPage;
			// Clamps a page into [MinPage, MaxPage] using the values just set; with Min 1 and Max
			// 10, page 15 becomes 10 and page 0 would become 1.
			Func<short, short> bound = page => Math.Min(pdlg.MaxPage, Math.Max(page, pdlg.MinPage));
			if(PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				pdlg.FromPage = pdlg.MinPage;
				pdlg.ToPage = pdlg.MaxPage;
			}
			else if(PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				// A stored page of zero means unset and falls back to the whole range.
				pdlg.FromPage = (short) PrinterSettings.FromPage == 0 ? pdlg.MinPage : bound((short) PrinterSettings.FromPage);
				pdlg.ToPage = (short) PrinterSettings.ToPage == 0 ? pdlg.MaxPage : bound((short) PrinterSettings.ToPage);
			}
			pdlg.Copies = PrinterSettings.Copies;
			if(PrinterSettings.Collate)
			{
				pdlg.Flags |= PdCollate;
			}
			if(PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				pdlg.Flags |= PdAllPages;
			}
			else if(PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				pdlg.Flags |= PdPageNums;
			}
			if(!AllowSelection)
			{
				pdlg.Flags |= PdNoSelection;
			}
			if(!AllowSomePages)
			{
				pdlg.Flags |= PdNoPageNums;
			}
			if(!AllowPrintToFile)
			{
				pdlg.Flags |= PdDisablePrintToFile;
			}
			if(!ShowNetwork)
			{
				pdlg.Flags |= PdNoNetworkButton;
			}
			if(PrintToFile)
			{
				pdlg.Flags |= PdPrintToFile;
			}
			// The hook is always enabled, so PrintCustomizationMethod runs for every dialog shown.
			pdlg.Flags |= PdEnablePrintHook;
			pdlg.PrintHook = PrintCustomizationMethod;

			// customization
			this._printerSettingsTemp = (PrinterSettings) this.PrinterSettings.Clone();
			// The clone's page settings are pointed back at the clone so edits through either
			// object stay in the working copy.
			this._printerSettingsTemp.DefaultPageSettings.PrinterSettings = this._printerSettingsTemp;
			this._printerSettingsTemp.SetHdevmode(pdlg.DevMode);
			var printerSettings = new PrinterSettings();
			this._paperSorces.Clear();
			// One PrinterSettings object is reused to read each installed printer's default paper
			// source; printers that are not valid are skipped, then the current printer's entry is
			// overwritten with the working copy's value.
			foreach(string installedPrinter in PrinterSettings.InstalledPrinters)
			{
				printerSettings.PrinterName = installedPrinter;
				if(printerSettings.IsValid)
				{
					this._paperSorces.Add(installedPrinter, printerSettings.DefaultPageSettings.PaperSource);
				}
			}
			this._paperSorces[this._printerSettingsTemp.PrinterName] =
				this._printerSettingsTemp.DefaultPageSettings.PaperSource;

			var r = false;
			try
			{
				r = WinPrintDialog.PrintDlg(pdlg);
				// Settings are written back only when the user confirms the dialog.
				if(r)
				{
					UpdatePrinterSettings(pdlg);
				}
			}
			catch(Exception e)
			{
				// Any failure in the dialog call, including after confirmation, surfaces as an
				// ApplicationException wrapping the original.
				throw new ApplicationException("The current printer caused a Windows error:\n ", e);
			}
			return r;
		}

		/// <summary>
		/// Applies the confirmed DEVMODE and DEVNAMES, then range, print-to-file, pages and copies.
		/// </summary>
		private void UpdatePrinterSettings(WinPrintDialog.IPrintDlgSettings pdlg)
		{
			var devMode = pdlg.DevMode;
			var devNames = pdlg.DevNames;

			PrinterSettings.SetHdevmode(devMode);
			PrinterSettings.SetHdevnames(devNames);
			if(this.PageSettings != null)
			{
				this.PageSettings.SetHdevmode(devMode);
				// Paper size comes from the working copy, which the Properties button may have
				// changed, and paper source from the map for the chosen printer.
				this.PageSettings.PaperSize = this._printerSettingsTemp.DefaultPageSettings.PaperSize;

				if(this._paperSorces.ContainsKey(this.PrinterSettings.PrinterName))
					this.PageSettings.PaperSource = this._paperSorces[this.PrinterSettings.PrinterName];
			}
			// Example: flags 0x1012 masked with 0x400003 leave 2, which is SomePages.
			PrinterSettings.PrintRange = (PrintRange) (pdlg.Flags & PrintRangeMask);
			PrintToFile = (pdlg.Flags & PdPrintToFile) != 0;
			PrinterSettings.PrintToFile = PrintToFile;
			// From and To are taken only when page numbers were allowed in the dialog.
			if(AllowSomePages)
			{
				PrinterSettings.FromPage = pdlg.FromPage;
				PrinterSettings.ToPage = pdlg.ToPage;
			}
			// When the copies flag is clear, the dialog's own copies count applies rather than the
			// DEVMODE's.
			if((pdlg.Flags & PdUseDevModeCopies) == 0)
			{
				if(Environment.OSVersion.Version.Major >= VistaMajorVersion)
				{
					PrinterSettings.Copies = pdlg.Copies;
					PrinterSettings.Collate = (pdlg.Flags & PdCollate) == PdCollate;
				}
				else
				{
					// by default user cannot set collation, it is controlled by driver
					// if driver supports collation, .NET uses it till next call of dialog
					// so value of Copies(with Collate simultaneously) can differ from value of Copies(without Collate)
					// even in the simplest case when there are 2 copies
					// because driver can support only one of 2 collation modes
					// driver always returns dm.dmCollate = DMCOLLATE_FALSE, because only one mode is available
					// PRN_USEDEVMODECOPIES... flags are not set - there is no message that driver supports collate only
					// collate can be supported or not support for 1,2 or more copies
					// therefore we always set the only available value - for user it should be transparent
					var settings = new PrinterSettings();
					settings.SetHdevmode(devMode);
					settings.SetHdevnames(devNames);
					// The larger of the dialog's count and the DEVMODE's count is kept.
					PrinterSettings.Copies = Math.Max(pdlg.Copies, settings.Copies);
				}
			}
		}

		/// <summary>
		/// Restores defaults: network button shown, every other option off, and document and
		/// settings cleared so the next read creates fresh settings.
		/// </summary>
		public override void Reset()
		{
			AdvancedButtonAction = null;
			AllowSomePages = false;
			AllowPrintToFile = false;
			AllowSelection = false;
			PrintToFile = false;
			ShowNetwork = true;
			this._document = null;
			this._printerSettings = null;
		}

		#endregion
	}
}
