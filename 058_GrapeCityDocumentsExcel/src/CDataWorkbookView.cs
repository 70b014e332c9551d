/*
 * Exposes workbook display settings as properties that read and write straight through to the
 * workbook's model, keeping no state besides the workbook reference. The settings cover scroll
 * bars, sheet tabs, the tab strip, two background colors and the number fit mode. Most of them
 * reach the model's CurrentSheetView, which is looked up again on every access, so they act on
 * whichever view is current when the call is made. Two setters check their range before writing. A
 * small static class forwards a license string to the workbook.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class WorkbookView : IWorkbookView
    {
        /// <summary>
        /// Set once by the constructor; every property goes through its WorkbookModel on each call,
        /// so no setting is cached here.
        /// </summary>
        readonly Workbook _workbook;
        public bool IsEnabled
        {
            get => _workbook.WorkbookModel.Shapes.AllowCopy;
            set => _workbook.WorkbookModel.Shapes.AllowCopy = value;
        }
        public bool DisplayHorizontalScrollBar
        {
            get => _workbook.WorkbookModel.CurrentSheetView.ShowHorizontalScroll;
            set => _workbook.WorkbookModel.CurrentSheetView.ShowHorizontalScroll = value;
        }
        public bool DisplayVerticalScrollBar
        {
            get => _workbook.WorkbookModel.CurrentSheetView.ShowVerticalScroll;
            set => _workbook.WorkbookModel.CurrentSheetView.ShowVerticalScroll = value;
        }
        /// <summary>
        /// Exposed as a fraction from 0 to 1 but stored as whole thousandths: setting 0.6 stores
        /// 600, and reading gives 600 * 0.001 = 0.6. Convert.ToInt32 rounds to the nearest whole
        /// number, so 0.1234 is stored as 123 and reads back as 0.123.
        /// </summary>
        public double TabRatio
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabRatio * 0.001;
            set
            {
                // Both ends are allowed; only values below 0 or above 1 throw, and nothing is
                // written in that case.
                if(value<0|| value >1)
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + "value shoule be a number between 0 (zero) and 1");
                _workbook.WorkbookModel.CurrentSheetView.TabRatio = Convert.ToInt32(value* 1000);
            }
        }
        public bool DisplayWorkbookTabs
        {
            get => _workbook.WorkbookModel.CurrentSheetView.ShowSheetTabs;
            set => _workbook.WorkbookModel.CurrentSheetView.ShowSheetTabs = value;
        }

        public System.Drawing.Color BackColor
        {
            // The stored ExcelColor is passed through the workbook's GetFontInfo and the result is
            // cast to Color. The setter goes the other way: it builds an RGB ExcelColor from the
            // color's Argb (via Color2), with every part flagged.
            get => (Color)_workbook.GetFontInfo(_workbook.WorkbookModel.Comments2.BackColor);
            set {
                ExcelColor v = new ExcelColor();
                v.Kind = ColorKind.RGB;
                v.Value = ((Color2)value).Argb;
                v.Flags = ColorParts.All;
                _workbook.WorkbookModel.Comments2.BackColor = v;
            }
        }

        /// <summary>
        /// Same conversion as BackColor, kept in the model's GrayAreaBackColor field.
        /// </summary>
        public System.Drawing.Color GrayAreaBackColor
        {
            get => (Color)_workbook.GetFontInfo(_workbook.WorkbookModel.Comments2.GrayAreaBackColor);
            set {
                ExcelColor v = new ExcelColor();
                v.Kind = ColorKind.RGB;
                v.Value = ((Color2)value).Argb;
                v.Flags = ColorParts.All;
                _workbook.WorkbookModel.Comments2.GrayAreaBackColor = v;
            }
        }
        public bool TabNavigationVisible
        {
            // This property and the four tab-strip properties that follow act on the TabStrip of
            // the current sheet view.
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.NavigationVisible;
            set => _workbook.WorkbookModel.CurrentSheetView.TabStrip.NavigationVisible = value;
        }
        public bool TabEditable
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.Editable;
            set => _workbook.WorkbookModel.CurrentSheetView.TabStrip.Editable = value;
        }
        public bool AllowSheetReorder
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.AllowSheetReorder;
            set => _workbook.WorkbookModel.CurrentSheetView.TabStrip.AllowSheetReorder = value;
        }
        public bool NewTabVisible
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.NewTabVisible;
            set => _workbook.WorkbookModel.CurrentSheetView.TabStrip.NewTabVisible = value;
        }
        public SpreadJSTabStripPosition TabStripPosition
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.Position;
            set => _workbook.WorkbookModel.CurrentSheetView.TabStrip.Position = value;
        }
        public int TabStripWidth
        {
            get => _workbook.WorkbookModel.CurrentSheetView.TabStrip.Width;
            set {
                // A width of 80 is accepted; anything smaller throws before the width is changed.
                if(value<80)
                    throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + "Value should be greater than 80");
                _workbook.WorkbookModel.CurrentSheetView.TabStrip.Width = value;
            }
        }
        public NumbersFitMode NumbersFitMode
        {
            get => _workbook.WorkbookModel.NumberFitMode;
            set => _workbook.WorkbookModel.NumberFitMode = value;
        }

        /// <summary>
        /// No null check is made here, so a null workbook only fails when a property is first used.
        /// </summary>
        public WorkbookView(Workbook workbook)
        {
            _workbook = workbook;
        }
    }

    /// <summary>
    /// Contains methods for managing Excel license.
    /// </summary>
    public static class LicenseManager
    {
        /// <summary>
        /// Passes the string unchanged to Workbook.SetLicenseKey, with no checks of its own.
        /// </summary>
        [Obsolete]
        public static void SetLicense(string license)
        {
            Workbook.SetLicenseKey(license);          
        }
    }
}
