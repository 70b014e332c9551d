/*
 * Shows the native Windows print dialog through a hook procedure and reads the user's choices back
 * into PrinterSettings. RunDialog fills the native settings from PrinterSettings or the Document's
 * page settings, then clones them into a working copy that the dialog edits while open. It also
 * records each installed printer's default paper source and installs PrintCustomizationMethod as
 * the hook. The hook swaps the native Properties button for a managed one, adds an Advanced button
 * to the left of Print, places the window and follows printer selection changes. After OK,
 * UpdatePrinterSettings writes the device data, range, copies, collate and paper back. Document
 * and PrinterSettings share state: setting Document replaces the settings, and setting a different
 * PrinterSettings clears Document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    [ToolboxItem(false)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal class CustomPrintDialog : CommonDialog
    {
        /// <summary>
        /// With none of these flags set, the masked value is 0, which is PrintRange.AllPages; the
        /// other PrintRange values match these flags, so the cast in UpdatePrinterSettings maps
        /// them directly.
        /// </summary>
        private const int PrintRangeMask = NativeMethods.PD_PAGENUMS | NativeMethods.PD_SELECTION | NativeMethods.PD_CURRENTPAGE;
        private const int WM_SETFOCUS = 7;
        /// <summary>
        /// Private message the hook posts to its own dialog so that refocusing happens after the
        /// current focus message has been handled.
        /// </summary>
        private const int WM_CUSTOM_FOCUS = 1105;

        private PrintDocument _document;
        private PrinterSettings _printerSettings;
        /// <summary>
        /// Working copy edited while the dialog is open; the public PrinterSettings is changed only
        /// after OK.
        /// </summary>
        private PrinterSettings _printerSettingsTemp;

        /// <summary>
        /// Paper source per printer name, so switching printers in the combobox restores that
        /// printer's source, including any source chosen in its Properties dialog.
        /// </summary>
        private readonly IDictionary<string, PaperSource> _paperSorces = new Dictionary<string, PaperSource>();
        private readonly Button _advancedButton = new Button();
        private readonly Button _propertiesButton = new Button();
        /// <summary>
        /// Control handle that WM_INITDIALOG passes in wparam as the default focus target;
        /// WM_CUSTOM_FOCUS restores focus to it.
        /// </summary>
        private IntPtr _defaultControlHwnd;
        private EventHandler _propertiesClickHandler;
        /// <summary>
        /// Both click handlers are kept so that a later WM_INITDIALOG can remove the previous
        /// lambda before adding a new one, and a button never runs two handlers.
        /// </summary>
        private EventHandler _advancedClickHandler;

        public Action<PrinterSettings> AdvancedButtonAction { get; set; }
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
                return _printerSettings ?? (_printerSettings = new PrinterSettings());
            }
            set
            {
                // Compares references through the getter; assigning null therefore still clears
                // the field, and the getter later creates fresh settings.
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
                // The settings follow the document; clearing the document gives fresh default
                // settings.
                _printerSettings = _document == null ? new PrinterSettings() : _document.PrinterSettings;
            }
        }

        private PageSettings PageSettings
        {
            get
            {
                // Page settings come from the document when there is one, so its page setup is
                // what the dialog shows and what OK updates.
                return Document != null ? Document.DefaultPageSettings : PrinterSettings.DefaultPageSettings;
            }
        }

        private IntPtr PrintCustomizationMethod(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam)
        {
            switch (msg)
            {
                case NativeMethods.WM_COMMAND:
                    // The high word of wParam is the notification code; a selection change of any
                    // combobox leads here, but the name is always read from the printer combobox.
                    uint command = WinPrintDialog.HiWord((uint)(int)wparam);
                    switch (command)
                    {
                        case NativeMethods.CBN_SELCHANGE:
                            var printerName = GetPrinterName(hdlg);

                            if (_printerSettingsTemp.PrinterName != printerName)
                            {
                                _printerSettingsTemp.PrinterName = printerName;

                                // A fresh PrinterSettings for the chosen printer supplies its
                                // colour support, which the working copy would otherwise keep from
                                // the previous printer.
                                var current = new PrinterSettings { PrinterName = printerName };
                                _printerSettingsTemp.DefaultPageSettings.Color = current.DefaultPageSettings.Color;

                                if (_paperSorces.ContainsKey(printerName))
                                {
                                    _printerSettingsTemp.DefaultPageSettings.PaperSource = _paperSorces[printerName];
                                }
                            }

                            break;
                    }
                    break;
                case NativeMethods.WM_INITDIALOG:
                    // The native Properties button is hidden and a managed button with the same
                    // bounds and text is put into the dialog, so clicks run
                    // OnPropertiesButtonClick on the working copy.
                    var controlWnd = WinPrintDialog.GetDlgItem(hdlg, NativeMethods.IDC_PROPERTIES);
                    var propRectParent = GetWindowRect(hdlg, controlWnd);
                    var propText = GetWindowText(controlWnd);
                    WinPrintDialog.ShowWindow(controlWnd, WinPrintDialog.ShowWindowCommands.Hide);
                    WinPrintDialog.SetParent(_propertiesButton.Handle, hdlg);

                    _propertiesButton.Size = propRectParent.Size;
                    _propertiesButton.Location = propRectParent.Location;
                    _propertiesButton.Visible = true;
                    _propertiesButton.Text = propText;
                    _propertiesButton.Font = SystemFonts.DialogFont;
                    _propertiesButton.Click -= _propertiesClickHandler;
                    _propertiesClickHandler = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
                    _propertiesButton.Click += _propertiesClickHandler;

                    var printRect = GetWindowRect(hdlg, WinPrintDialog.GetDlgItem(hdlg, NativeMethods.IDOK));
                    var cancelRect = GetWindowRect(hdlg, WinPrintDialog.GetDlgItem(hdlg, NativeMethods.IDCANCEL));

                    // The gap between Print and Cancel is reused to the left of Print: with Print
                    // at x 300 to 375 and Cancel at 381, the gap is 6, the Advanced button is 90
                    // wide and its left edge is 300 - 6 - 90 = 204.
                    var xOffset = cancelRect.Left - printRect.Right;

                    WinPrintDialog.SetParent(_advancedButton.Handle, hdlg);

                    _advancedButton.Size = new Size((int)(printRect.Width * 1.2), printRect.Height);
                    _advancedButton.Location = new System.Drawing.Point(printRect.Left - xOffset - _advancedButton.Width, printRect.Top);
                    // Without an action the button is hidden, so its click handler cannot run.
                    _advancedButton.Visible = AdvancedButtonAction != null;
                    _advancedButton.Text = QuaveRen.Viewer.Wpf.WpfResources.CustomPrintDialog_AdvancedButtonText;
                    _advancedButton.Font = SystemFonts.DialogFont;
                    _advancedButton.Click -= _advancedClickHandler;
                    _advancedClickHandler = (sender, args) => AdvancedButtonAction(_printerSettingsTemp);
                    _advancedButton.Click += _advancedClickHandler;

                    break;
            }

            // A second switch, so WM_INITDIALOG is handled here too after the buttons are placed.
            switch (msg)
            {
                case NativeMethods.WM_INITDIALOG:
                    MoveToScreenCenter(hdlg);
                    _defaultControlHwnd = wparam;
                    WinPrintDialog.SetFocus(new System.Runtime.InteropServices.HandleRef(null, wparam));
                    break;
                case WM_SETFOCUS:
                    // Posting defers the refocus until the dialog has finished processing
                    // WM_SETFOCUS.
                    WinPrintDialog.PostMessage(new System.Runtime.InteropServices.HandleRef(null, hdlg), WM_CUSTOM_FOCUS, 0, 0);
                    break;
                case WM_CUSTOM_FOCUS:
                    WinPrintDialog.SetFocus(new System.Runtime.InteropServices.HandleRef(this, _defaultControlHwnd));
                    break;
            }
            // Zero is returned for every message, which lets the default dialog procedure process
            // it as well.
            return IntPtr.Zero;
        }

        private static void MoveToScreenCenter(IntPtr hWnd)
        {
            WinPrintDialog.RECT windowRect = new WinPrintDialog.RECT();
            WinPrintDialog.GetWindowRect(hWnd, ref windowRect);
            Rectangle screen = Screen.GetWorkingArea(Control.MousePosition);

            // Centres horizontally and puts the window one third down the working area: a 1920 by
            // 1040 area at 0,0 and a 600 by 400 window give x = 660 and y = 213.
            int x = screen.X + (screen.Width - windowRect.right + windowRect.left) / 2;
            int y = screen.Y + (screen.Height - windowRect.bottom + windowRect.top) / 3;

            WinPrintDialog.SetWindowPos(new HandleRef(null, hWnd), WinPrintDialog.NullHandleRef,
                                 x, y, 0, 0, NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOACTIVATE);
        }

        private void OnPropertiesButtonClick(IntPtr hdlg, IntPtr ptrPdlg)
        {
            // Copies and collate are taken from the dialog first so that the Properties dialog
            // starts from them; afterwards UpdateUi writes its changes back to the dialog
            // controls.
            UpdateSettings(hdlg);
            WinPrintDialog.OpenPrinterPropertiesDialog(hdlg, _printerSettingsTemp, ptrPdlg);
            UpdateUi(hdlg);
        }

        private void UpdateSettings(IntPtr hdlg)
        {
            // Reads the copies edit box and the collate check box of the native dialog.
            int copies = WinPrintDialog.GetDlgItemInt(hdlg, NativeMethods.edt3, false, false);
            _printerSettingsTemp.Copies = (short)copies;

            bool collate = WinPrintDialog.IsDlgButtonChecked(hdlg, NativeMethods.chx3) != 0;
            _printerSettingsTemp.Collate = collate;
        }

        private void UpdateUi(IntPtr hdlg)
        {
            string printerName = GetPrinterName(hdlg);
            // Stores the paper source chosen in the Properties dialog, so switching printers and
            // back, or pressing OK, keeps it.
            _paperSorces[printerName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;

            WinPrintDialog.SetDlgItemInt(hdlg, NativeMethods.edt3, (uint)_printerSettingsTemp.Copies, false);
            WinPrintDialog.CheckDlgButton(hdlg, NativeMethods.chx3, (uint)(_printerSettingsTemp.Collate ? 1 : 0));
        }

        /// <summary>
        /// Converts a child window's screen rectangle into the parent's client coordinates, the
        /// space the managed buttons are placed in.
        /// </summary>
        private static System.Drawing.Rectangle GetWindowRect(IntPtr hParentWnd, IntPtr hWnd)
        {
            var winRect = new WinPrintDialog.RECT();
            WinPrintDialog.GetWindowRect(hWnd, ref winRect);
            var point1 = new WinPrintDialog.POINT { x = winRect.left, y = winRect.top };
            WinPrintDialog.ScreenToClient(hParentWnd, ref point1);
            var point2 = new WinPrintDialog.POINT { x = winRect.right, y = winRect.bottom };
            WinPrintDialog.ScreenToClient(hParentWnd, ref point2);
            return new System.Drawing.Rectangle(point1.x, point1.y, point2.x - point1.x, point2.y - point1.y);
        }

        private static string GetWindowText(IntPtr hWnd)
        {
            int length = WinPrintDialog.GetWindowTextLength(hWnd);
            // One extra character for the terminating null.
            var buf = new StringBuilder(length + 1);
            WinPrintDialog.GetWindowText(hWnd, buf, buf.Capacity);
            return buf.ToString();
        }

        private static string GetPrinterName(IntPtr hdlg)
        {
            // The printer name is the text of the printer combobox.
            IntPtr cmbPrinters = WinPrintDialog.GetDlgItem(hdlg, NativeMethods.cmb4);
            var printerName = GetWindowText(cmbPrinters);
            return printerName;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            WinPrintDialog.IPrintDlgSettings pdlg = WinPrintDialog.CreatePrintDlgSettings();

            pdlg.Owner = hwndOwner;

            pdlg.DevMode = PageSettings == null ? PrinterSettings.GetHdevmode() : PrinterSettings.GetHdevmode(PageSettings);
            pdlg.DevNames = PrinterSettings.GetHdevnames();

            pdlg.MinPage = (short)PrinterSettings.MinimumPage;
            pdlg.MaxPage = (short)PrinterSettings.MaximumPage;

            // Clamps a page into MinPage..MaxPage: with 1..10, page 15 becomes 10 and page 0
            // becomes 1.
            Func<short, short> validatePage = page => Math.Min(pdlg.MaxPage, Math.Max(page, pdlg.MinPage));

            if (PrinterSettings.PrintRange == PrintRange.AllPages)
            {
                pdlg.FromPage = pdlg.MinPage;
                pdlg.ToPage = pdlg.MaxPage;
            }
            else if (PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                // A page of zero means no page was given, so the full range is used instead of a
                // clamped value.
                pdlg.FromPage = ((short)PrinterSettings.FromPage == 0) ? pdlg.MinPage : validatePage((short)PrinterSettings.FromPage);
                pdlg.ToPage = ((short)PrinterSettings.ToPage == 0) ? pdlg.MaxPage : validatePage((short)PrinterSettings.ToPage);
            }

            pdlg.Copies = PrinterSettings.Copies;

            if (PrinterSettings.Collate)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_COLLATE;
            }

            if (PrinterSettings.PrintRange == PrintRange.AllPages)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_ALLPAGES;
            }
            else if (PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_PAGENUMS;
            }

            if (!AllowSelection)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_NOSELECTION;
            }

            if (!AllowSomePages)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_NOPAGENUMS;
            }

            if (!AllowPrintToFile)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_DISABLEPRINTTOFILE;
            }

            if (!ShowNetwork)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_DISABLENETWORKBUTTON;
            }

            if (PrintToFile)
            {
                pdlg.Flags |= WinPrintDialog.Flags.PD_PRINTTOFILE;
            }

            // Without this flag the dialog would not call PrintHook, and none of the button or
            // focus handling would run.
            pdlg.Flags |= WinPrintDialog.Flags.PD_ENABLEPRINTHOOK;

            pdlg.PrintHook = PrintCustomizationMethod;

            _printerSettingsTemp = (PrinterSettings)PrinterSettings.Clone();
            // The clone's page settings are pointed back at the clone, and the dialog's initial
            // device mode is loaded into it.
            _printerSettingsTemp.DefaultPageSettings.PrinterSettings = _printerSettingsTemp;
            _printerSettingsTemp.SetHdevmode(pdlg.DevMode);

            var printerSettings = new PrinterSettings();
            _paperSorces.Clear();

            // One PrinterSettings is reused for every installed printer; printers that report
            // invalid settings are skipped.
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                printerSettings.PrinterName = printerName;
                if (printerSettings.IsValid)
                {
                    _paperSorces.Add(printerName, printerSettings.DefaultPageSettings.PaperSource);
                }
            }

            // The current printer's entry is overwritten with the source from the dialog's
            // starting device mode, so it wins over the printer's default.
            _paperSorces[_printerSettingsTemp.PrinterName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;

            bool result;
            try
            {
                result = WinPrintDialog.PrintDlg(pdlg);
                // The settings are read back only when the dialog was confirmed.
                if (result)
                {
                    UpdatePrinterSettings(pdlg);
                }
            }
            catch (Exception e)
            {
                // adding the given exception as "inner" preserves the original exception's message and stacktrace.
                throw new ApplicationException("The current printer caused a Windows error:\n ", e);
            }
            return result;
        }

        private void UpdatePrinterSettings(WinPrintDialog.IPrintDlgSettings pdlg)
        {
            IntPtr modeHandle = pdlg.DevMode;
            IntPtr namesHandle = pdlg.DevNames;

            // PrinterSettings is updated from the dialog's device data even when no page settings
            // exist.
            PrinterSettings.SetHdevmode(modeHandle);
            PrinterSettings.SetHdevnames(namesHandle);

            if (PageSettings != null)
            {
                PageSettings.SetHdevmode(modeHandle);
                // Paper size and source come from the working copy because the Properties dialog
                // edits that copy.
                PageSettings.PaperSize = _printerSettingsTemp.DefaultPageSettings.PaperSize;

                if (_paperSorces.ContainsKey(PrinterSettings.PrinterName))
                {
                    PageSettings.PaperSource = _paperSorces[PrinterSettings.PrinterName];
                }
            }

            PrinterSettings.PrintRange = (PrintRange)(pdlg.Flags & PrintRangeMask);

            // The print to file choice is kept both on this dialog and on the settings.
            PrintToFile = (pdlg.Flags & WinPrintDialog.Flags.PD_PRINTTOFILE) != 0;
            PrinterSettings.PrintToFile = PrintToFile;

            // Page numbers are copied back only when page ranges were allowed.
            if (AllowSomePages)
            {
                PrinterSettings.FromPage = pdlg.FromPage;
                PrinterSettings.ToPage = pdlg.ToPage;
            }

            // When the dialog does not report that the device mode holds copies and collate, they
            // are taken from the dialog structure instead.
            if ((pdlg.Flags & WinPrintDialog.Flags.PD_USEDEVMODECOPIESANDCOLLATE) == 0)
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    PrinterSettings.Copies = pdlg.Copies;
#pragma warning restore CS0618 // Type or member is obsolete
                    PrinterSettings.Collate = (pdlg.Flags & WinPrintDialog.Flags.PD_COLLATE) == WinPrintDialog.Flags.PD_COLLATE;
                }
                else
                {
                    // Otherwise the larger of the dialog's count and the device mode's count is
                    // used: 1 from the dialog and 3 from the device mode give 3.
                    var settings = new PrinterSettings();
                    settings.SetHdevmode(modeHandle);
                    settings.SetHdevnames(namesHandle);
                    PrinterSettings.Copies = Math.Max(pdlg.Copies, settings.Copies);
                }
            }
        }

        /// <summary>
        /// Restores defaults: ShowNetwork is on and the other options are off. Clearing
        /// _printerSettings makes the getter create fresh settings, and each RunDialog rebuilds the
        /// working copy and paper sources.
        /// </summary>
        public override void Reset()
        {
            AdvancedButtonAction = null;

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
