/*
 * Shows the Windows print dialog through a hook procedure, replacing its Properties button and
 * adding an Advanced button. RunDialog copies PrinterSettings, flags and page ranges into a native
 * dialog structure. It also clones the settings into _printerSettingsTemp and records a paper
 * source for each valid installed printer before calling PrintDlg. While the dialog is open,
 * PrintCustomizationMethod and the button handlers edit only that clone and the paper-source map.
 * UpdatePrinterSettings copies the results back into PrinterSettings and PageSettings only when
 * PrintDlg returns true.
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
using GrapeCity.QuaveRen.Viewer.Common.Properties;

namespace GrapeCity.QuaveRen.Viewer.Common.Controls
{
    /// <summary>
    /// <para>Represents a print dialog box that extends its standard functionality.</para>
    /// </summary>
    [ToolboxItem(false)]
    internal class CustomPrintDialog : CommonDialog
    {
        /// <summary>
        /// Masks the returned dialog flags down to the bits that are cast straight to PrintRange in
        /// UpdatePrinterSettings.
        /// </summary>
        private const int PrintRangeMask = 0x400003;

        private readonly System.Windows.Forms.Button _advancedButton = new System.Windows.Forms.Button();
        private readonly System.Windows.Forms.Button _propertiesButton = new System.Windows.Forms.Button();
        /// <summary>
        /// Maps a printer name to the paper source last chosen or defaulted for it, so switching
        /// printers in the combo box and back keeps each printer's choice.
        /// </summary>
        private readonly IDictionary<string, PaperSource> _paperSorces = new Dictionary<string, PaperSource>();
        private PrintDocument _document;
        private PrinterSettings _printerSettings;
        /// <summary>
        /// Working copy edited while the dialog is open; the Properties and Advanced buttons act on
        /// it, and PrinterSettings is left untouched until the user confirms.
        /// </summary>
        private PrinterSettings _printerSettingsTemp;
        /// <summary>
        /// Control handle received with WM_INITDIALOG; focus is returned to it whenever the dialog
        /// regains focus.
        /// </summary>
        private IntPtr _defaultControlHwnd = IntPtr.Zero;
        /// <summary>
        /// Kept so a later WM_INITDIALOG can detach the previous handler, whose lambda captured an
        /// older dialog handle, before attaching a new one.
        /// </summary>
        private EventHandler _propertiesClick;
        private EventHandler _advancedClick;

        static CustomPrintDialog()
        {
            // A static constructor runs once per type, before the first instance is created.
            EmbeddedResourceManager.InjectTo(typeof(Resources));
        }

        /// <summary>
        /// Specifies the operation that will be performed in response
        /// to the click of the "Advanced" button.
        /// </summary>
        public Action<PrinterSettings> AdvancedButtonAction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box
        /// is configured to return selected page ranges.
        /// </summary>
        public bool AllowSomePages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box
        /// enables the Selection option.
        /// </summary>
        public bool AllowSelection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box
        /// can perform a shrink operation when printing a page.
        /// </summary>
        public bool ShrinkOutputToFitOnOnePage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box enables
        /// the Print to file option.
        /// </summary>
        public bool AllowPrintToFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has chosen
        /// the option to redirect output to a file.
        /// </summary>
        public bool PrintToFile { get; set; }

        /// <summary>
        /// When false, RunDialog adds NoNetworkButton; Reset sets this to true.
        /// </summary>
        public bool ShowNetwork { get; set; }

        /// <summary>
        /// Represents a selected printer setting.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            // Created lazily, so reading this property never returns null.
            get { return _printerSettings ?? (_printerSettings = new PrinterSettings()); }
            set
            {
                // Assigning a different instance clears the document so Document and
                // PrinterSettings cannot disagree; reassigning the same instance keeps the
                // document.
                if (!ReferenceEquals(value, PrinterSettings))
                {
                    _printerSettings = value;
                    _document = null;
                }
            }
        }

        /// <summary>
        /// Represents selected printer setting.
        /// </summary>
        public PrintDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                // Setting a document adopts its printer settings; setting null falls back to a
                // fresh default instance.
                _printerSettings = _document == null
                    ? new PrinterSettings()
                    : _document.PrinterSettings;
            }
        }

        private PageSettings PageSettings
        {
            // Prefers the document's page settings, so paper choices made in the dialog reach the
            // document being printed.
            get { return Document != null ? Document.DefaultPageSettings : PrinterSettings.DefaultPageSettings ; }
        }


        private IntPtr PrintCustomizationMethod(IntPtr hdlg, int msg, IntPtr wparam, IntPtr lparam)
        {
            // A high-word notification of 1 on WM_COMMAND is treated as a printer change; the name
            // is re-read from the combo box.
            if ((WM)msg == WM.COMMAND && WinPrintDialog.HiWord((uint)(int)wparam) == 1)
            {
                var printerName = GetPrinterName(hdlg);
                // Acts only on an actual name change: it takes the new printer's default color and
                // restores any paper source remembered for it.
                if (_printerSettingsTemp.PrinterName != printerName)
                {
                    _printerSettingsTemp.PrinterName = printerName;
                    var defaultPrinterSettings = new PrinterSettings()
                    {
                        PrinterName = printerName
                    };
                    _printerSettingsTemp.DefaultPageSettings.Color = defaultPrinterSettings.DefaultPageSettings.Color;
                    if (_paperSorces.ContainsKey(printerName))
                    {
                        _printerSettingsTemp.DefaultPageSettings.PaperSource = _paperSorces[printerName];
                    }
                }
            }
            if ((WM)msg == WM.INITDIALOG)
            {
                // Hides the native Properties button and puts the managed button in its place,
                // using the same rectangle and caption, so clicks reach OnPropertiesButtonClick.
                const int PrintProperties = 1025;
                var propertyButtonHwnd = WinPrintDialog.GetDlgItem(hdlg, PrintProperties);
                var propertyRectangle = GetWindowRect(hdlg, propertyButtonHwnd);
                var caption = GetWindowText(propertyButtonHwnd);
                WinPrintDialog.ShowWindow(propertyButtonHwnd, WinPrintDialog.ShowWindowCommands.Hide);
                WinPrintDialog.SetParent(_propertiesButton.Handle, hdlg);
                _propertiesButton.Size = propertyRectangle.Size;
                _propertiesButton.Location = propertyRectangle.Location;
                _propertiesButton.Visible = true;
                _propertiesButton.Text = caption;
                _propertiesButton.Font = SystemFonts.DialogFont;
                _propertiesButton.Click -= _propertiesClick;
                // lparam of WM_INITDIALOG points at the dialog's structure and is passed to the
                // printer properties call.
                _propertiesClick = (sender, args) => OnPropertiesButtonClick(hdlg, lparam);
                _propertiesButton.Click += _propertiesClick;

                const int Ok = 1;
                var okButtonHwnd = WinPrintDialog.GetDlgItem(hdlg, Ok);
                var okButtonRect = GetWindowRect(hdlg, okButtonHwnd);

                const int Cancel = 2;
                var cancelButtonHwnd = WinPrintDialog.GetDlgItem(hdlg, Cancel);
                var cancelButtonRect = GetWindowRect(hdlg, cancelButtonHwnd);

                // Gap between OK and Cancel; the Advanced button is placed the same gap to the
                // left of OK. For example, OK at left 300 with width 75 and Cancel at 385 give an
                // offset of 10, a width of 90 and a left edge of 300 - 10 - 90 = 200.
                var offset = cancelButtonRect.Left - okButtonRect.Right;
                WinPrintDialog.SetParent(_advancedButton.Handle, hdlg);
                _advancedButton.Size = new Size((int)(okButtonRect.Width * 1.2), okButtonRect.Height);
                _advancedButton.Location = new Point(okButtonRect.Left - offset - _advancedButton.Width, okButtonRect.Top);
                _advancedButton.Visible = AdvancedButtonAction != null;
                _advancedButton.Text = Resources.CustomPrintDialog_AdvancedButtonText;
                _advancedButton.Font = SystemFonts.DialogFont;
                _advancedButton.Click -= _advancedClick;
                // The action is read at click time, and the button is only visible when the action
                // is set.
                _advancedClick = (sender, args) => AdvancedButtonAction(_printerSettingsTemp);
                _advancedButton.Click += _advancedClick;
            }

            if ((WM)msg == WM.INITDIALOG)
            {
                MoveToScreenCenter(hdlg);
                // wparam here is the control that should receive default focus.
                _defaultControlHwnd = wparam;
                WinPrintDialog.SetFocus(new HandleRef(null, wparam));
            }
            else if ((WM)msg == WM.SETFOCUS)
            {
                // Posting a private message instead of setting focus directly defers the change
                // until the current focus change has been processed.
                WinPrintDialog.PostMessage(new HandleRef(null, hdlg), (int)(WM.USER + 0x51), 0, 0);
            }
            else if ((WM)msg == (WM.USER + 0x51))
            {
                WinPrintDialog.SetFocus(new HandleRef(this, _defaultControlHwnd));
            }

            // Returning zero lets the default dialog procedure handle every message as well.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Centers horizontally and places the window one third down the working area of the screen
        /// under the mouse. For example, a 1920x1040 area at the origin and a 600x400 dialog give x
        /// = (1920 - 600) / 2 = 660 and y = (1040 - 400) / 3 = 213.
        /// </summary>
        private static void MoveToScreenCenter(IntPtr hWnd)
        {
            WinPrintDialog.RECT rect = new WinPrintDialog.RECT();
            WinPrintDialog.GetWindowRect(hWnd, ref rect);
            var currentScreenBounds = Screen.GetWorkingArea(Control.MousePosition);
            var xOffset = currentScreenBounds.X + ((currentScreenBounds.Width - rect.right + rect.left) / 2);
            var yOffset = currentScreenBounds.Y + ((currentScreenBounds.Height - rect.bottom + rect.top) / 3);
            WinPrintDialog.SetWindowPos(new HandleRef(null, hWnd), WinPrintDialog.NullHandleRef,
                xOffset, yOffset, 0, 0,
                 WinPrintDialog.SetWindowPosFlags.NoSize | WinPrintDialog.SetWindowPosFlags.NoZOrder | WinPrintDialog.SetWindowPosFlags.NoActivate);
        }

        /// <summary>
        /// Pushes the copies and collate entries into the working copy first, so the properties
        /// dialog starts from what the user typed. It then writes the results back and records the
        /// paper source.
        /// </summary>
        private void OnPropertiesButtonClick(IntPtr hdlg, IntPtr ptrPdlg)
        {
            UpdateSettings(hdlg);
            WinPrintDialog.OpenPrinterPropertiesDialog(hdlg, _printerSettingsTemp, ptrPdlg);
            UpdateUi(hdlg);
        }

        private void UpdateSettings(IntPtr hdlg)
        {
            // Reads the copies field as an unsigned number; the result is narrowed to short.
            var num = WinPrintDialog.GetDlgItemInt(hdlg, 1154, false, false);
            _printerSettingsTemp.Copies = (short)num;

            var collate = WinPrintDialog.IsDlgButtonChecked(hdlg, 1041) != 0;
            _printerSettingsTemp.Collate = collate;
        }

        private void UpdateUi(IntPtr hdlg)
        {
            var printerName = GetPrinterName(hdlg);
            // Remembers the paper source chosen in the properties dialog for the currently
            // selected printer.
            _paperSorces[printerName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;
            WinPrintDialog.SetDlgItemInt(hdlg, 1154, (uint)_printerSettingsTemp.Copies, false);
            WinPrintDialog.CheckDlgButton(hdlg, 1041, (uint)((_printerSettingsTemp.Collate ? 1 : 0)));
        }

        /// <summary>
        /// Converts both screen corners of hWnd into client coordinates of hParentWnd, giving a
        /// rectangle usable as a child control's bounds.
        /// </summary>
        private static Rectangle GetWindowRect(IntPtr hParentWnd, IntPtr hWnd)
        {
            WinPrintDialog.RECT rect = new WinPrintDialog.RECT();
            WinPrintDialog.GetWindowRect(hWnd, ref rect);

            WinPrintDialog.POINT p = new WinPrintDialog.POINT();
            p.x = rect.left;
            p.y = rect.top;
            WinPrintDialog.ScreenToClient(hParentWnd, ref p);

            WinPrintDialog.POINT p2 = new WinPrintDialog.POINT();
            p2.x = rect.right;
            p2.y = rect.bottom;
            WinPrintDialog.ScreenToClient(hParentWnd, ref p2);

            return new Rectangle(p.x, p.y, p2.x - p.x, p2.y - p.y);
        }

        private static string GetWindowText(IntPtr hWnd)
        {
            // One extra character of capacity leaves room for the terminating null.
            var builder = new StringBuilder(WinPrintDialog.GetWindowTextLength(hWnd) + 1);
            WinPrintDialog.GetWindowText(hWnd, builder, builder.Capacity);
            return builder.ToString();
        }

        private static string GetPrinterName(IntPtr hdlg)
        {
            const int idcCombo4 = 0x473; // combo box containing printer name list 
            var cmbPrinters = WinPrintDialog.GetDlgItem(hdlg, idcCombo4); // printer combobox

            return GetWindowText(cmbPrinters);
        }   

        /// <summary>
        /// Provides a <see cref="T:System.Windows.Forms.CommonDialog"/> with a standard dialog box.
        /// </summary>
        /// <param name="hwndOwner">A value that represents the window handle of the owner window for the common dialog box.</param>
        /// <returns>
        /// true if the dialog box was successfully run; otherwise, false.
        /// </returns>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            WinPrintDialog.IPrintDlgSettings pdlg = WinPrintDialog.CreatePrintDlgSettings();
            pdlg.Owner = hwndOwner;

            // Without page settings only printer-level device mode data is passed; otherwise the
            // page settings are merged in.
            pdlg.DevMode = (PageSettings == null) ? PrinterSettings.GetHdevmode() : PrinterSettings.GetHdevmode(PageSettings);
            pdlg.DevNames = PrinterSettings.GetHdevnames();

            // Set the minimum and maximum page ranges   
            pdlg.MinPage = (short)PrinterSettings.MinimumPage;
            pdlg.MaxPage = (short)PrinterSettings.MaximumPage;

            // Clamps a page into [MinPage, MaxPage]; with a range of 1 to 10, page 15 becomes 10
            // and page -3 becomes 1.
            Func<short, short> truncatePage = page => Math.Min(pdlg.MaxPage, Math.Max(page, pdlg.MinPage));

            // Set the page ranges to print   
            if (PrinterSettings.PrintRange == PrintRange.AllPages)
            {
                pdlg.FromPage = pdlg.MinPage;
                pdlg.ToPage = pdlg.MaxPage;
            }
            else if (PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                // A stored page of 0 means unset and maps to the range bound instead of being
                // clamped.
                pdlg.FromPage = ((short)(PrinterSettings.FromPage)) == 0 ? pdlg.MinPage : truncatePage((short)PrinterSettings.FromPage);
                pdlg.ToPage = ((short)(PrinterSettings.ToPage)) == 0 ? pdlg.MaxPage : truncatePage((short)PrinterSettings.ToPage);
            }

            // Number of copies   
            pdlg.Copies = PrinterSettings.Copies;
            // Is collate support?   
            if (PrinterSettings.Collate)
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.Collate;

            if (PrinterSettings.PrintRange == PrintRange.AllPages)
            {
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.AllPages;
            } else if (PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.SomePages;
            }

            // Is there a "Selection" radio button?   
            if (!AllowSelection)
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.NoSelection;

            // Is there a "Pages" radio button to set a page print range?   
            if (!AllowSomePages)
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.NoPageNumbers;

            // Allow Print To File   
            if (!AllowPrintToFile)
            {
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.DisablePrintToFile;
            }

            if (!ShowNetwork)
            {
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.NoNetworkButton;
            }

            // Print To File is checked?   
            if (PrintToFile)
                pdlg.Flags |= WinPrintDialog.PrintDialogFlags.PrintToFile;

            // Without this flag PrintDlg would not call PrintHook, and none of the button or focus
            // handling would run.
            pdlg.Flags |= WinPrintDialog.PrintDialogFlags.EnablePrintHook;

            pdlg.PrintHook = PrintCustomizationMethod;

            // The clone's page settings are pointed back at the clone so that edits through them
            // stay off the caller's settings. The device mode comes from the handle just given to
            // the dialog.
            _printerSettingsTemp = (PrinterSettings)PrinterSettings.Clone();
            _printerSettingsTemp.DefaultPageSettings.PrinterSettings = _printerSettingsTemp;
            _printerSettingsTemp.SetHdevmode(pdlg.DevMode);

            var settings = new PrinterSettings();
            _paperSorces.Clear();
            // A single settings object is reused per name; printers whose settings are not valid
            // get no entry.
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                settings.PrinterName = printer;
                if (settings.IsValid)
                {
                    _paperSorces.Add(printer, settings.DefaultPageSettings.PaperSource);
                }
            }
            // Indexer assignment adds or overwrites, so the current printer always has an entry
            // matching the working copy.
            _paperSorces[_printerSettingsTemp.PrinterName] = _printerSettingsTemp.DefaultPageSettings.PaperSource;

            bool returnValue;
            try
            {
                returnValue = WinPrintDialog.PrintDlg(pdlg);
                if (returnValue)
                {
                    UpdatePrinterSettings(pdlg);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or from copying results back is rethrown wrapped,
                // with the original as the inner exception.
                throw new ApplicationException("The current printer caused a Windows error:\n ", ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Runs only after PrintDlg succeeds. Device mode and names come first, then page settings,
        /// range, file output, pages and copies.
        /// </summary>
        private void UpdatePrinterSettings(WinPrintDialog.IPrintDlgSettings pdlg)
        {
            var devMode = pdlg.DevMode;
            var devNames = pdlg.DevNames;

            PrinterSettings.SetHdevmode(devMode);
            PrinterSettings.SetHdevnames(devNames);
            if (PageSettings != null)
            {
                PageSettings.SetHdevmode(devMode);
                // Paper size comes from the working copy, which the Properties button may have
                // changed, and paper source from the per-printer map.
                PageSettings.PaperSize = _printerSettingsTemp.DefaultPageSettings.PaperSize;
                if (_paperSorces.ContainsKey(PrinterSettings.PrinterName))
                {
                    PageSettings.PaperSource = _paperSorces[PrinterSettings.PrinterName];
                }
            }

            PrinterSettings.PrintRange = (PrintRange)(pdlg.Flags & PrintRangeMask);
            PrintToFile = (pdlg.Flags & WinPrintDialog.PrintDialogFlags.PrintToFile) != 0;
            PrinterSettings.PrintToFile = PrintToFile;
            // Page bounds are copied back only when the Pages option was offered.
            if (AllowSomePages)
            {
                PrinterSettings.FromPage = pdlg.FromPage;
                PrinterSettings.ToPage = pdlg.ToPage;
            }

            // When the device mode does not carry copies and collate, they come from the dialog
            // structure. On major versions below 6, the larger of the structure's count and the
            // device mode's count is used.
            if ((pdlg.Flags & WinPrintDialog.PrintDialogFlags.UseDevModeCopiesAndCollate) == 0)
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    PrinterSettings.Copies = pdlg.Copies;
                    PrinterSettings.Collate = (pdlg.Flags & WinPrintDialog.PrintDialogFlags.Collate) == WinPrintDialog.PrintDialogFlags.Collate;
                }
                else
                {
                    var tempSettings = new PrinterSettings();
                    tempSettings.SetHdevmode(devMode);
                    tempSettings.SetHdevnames(devNames);

                    PrinterSettings.Copies = Math.Max(pdlg.Copies, tempSettings.Copies);
                }
            }
        }

        /// <summary>
        /// Resets all options to their default values.
        /// </summary>
        public override void Reset()
        {
            // Clearing both backing fields makes the next PrinterSettings read create fresh
            // default settings; ShowNetwork is the only option reset to true.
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
