/*
 * Presents a workbook for 1-based indexing by delegating every member to an inner workbook. Scalar
 * settings and operations such as Save, Protect and Calculate pass straight through. Members that
 * return sheets, charts, ranges, names, styles, document properties or collections wrap the result
 * in a Base1 counterpart, and build a new wrapper on each read. Several accessors cast the inner
 * workbook or its active sheet to concrete types, so the wrapped object must be of those types.
 * The four sheet and cell events have empty accessors, so subscribing through this wrapper has no
 * effect.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.IO;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class WorkbookBase1 : IWorkbook
    {
        /// <summary>
        /// The inner workbook that every member reads from or writes to. It is set once in the
        /// constructor.
        /// </summary>
        private IWorkbook _workbook;

        public WorkbookBase1(IWorkbook workbook)
        {
            _workbook = workbook;
        }

        public WorkbookCompatibility Compatibility
        {
            get => _workbook.Compatibility;
            set => _workbook.Compatibility = value;
        }

        public Features Features => _workbook.Features;

        public IWorksheet ActiveSheet
        {
            get
            {
                // The cast requires the inner active sheet to be a concrete Worksheet; any other
                // IWorksheet throws InvalidCastException. A null sheet casts to null.
                var w = (Worksheet)_workbook.ActiveSheet;
                // With no active sheet the result stays null instead of becoming a wrapper around
                // nothing.
                if (w == null) return null;
                return new WorksheetBase1(w);
            }
        }

        public Spreadsheet.Charts.IChart ActiveChart
        {
            get
            {
                var c = _workbook.ActiveChart;
                if (c == null) return null;
                return new ChartBase1(c);
            }
        }

        /// <summary>
        /// A new wrapper is made on each read, so two reads are not reference-equal. The custom
        /// properties work the same way.
        /// </summary>
        public IDocumentProperties BuiltinDocumentProperties => new DocumentPropertiesBase1(_workbook.BuiltinDocumentProperties);

        public IDocumentProperties CustomDocumentProperties => new DocumentPropertiesBase1(_workbook.CustomDocumentProperties);

        public IColorPalette Colors
        {
            get => new ColorPaletteBase1(_workbook.Colors);
            set
            {
                if (value is ColorPaletteBase1 cpb1)
                    _workbook.Colors = cpb1;
                else
                    _workbook.Colors = value;
            }
        }

        public bool Date1904
        {
            get => _workbook.Date1904;
            set => _workbook.Date1904 = value;
        }

        public ITableStyle DefaultTableStyle
        {
            get => _workbook.DefaultTableStyle;
            set => _workbook.DefaultTableStyle = value;
        }

        public ITableStyle DefaultSlicerStyle
        {
            get => _workbook.DefaultSlicerStyle;
            set => _workbook.DefaultSlicerStyle = value;
        }

        public ITableStyle DefaultPivotTableStyle
        {
            get => _workbook.DefaultPivotTableStyle;
            set => _workbook.DefaultPivotTableStyle = value;
        }

        public string FullName => _workbook.FullName;

        public string Name
        {
            get => _workbook.Name;
            set => _workbook.Name = value;
        }

        /// <summary>
        /// Names are wrapped so their lookups follow the same 1-based scheme.
        /// </summary>
        public INames Names => new NamesBase1(_workbook.Names);

        public string Path => _workbook.Path;

        public bool SaveLinkValues
        {
            get => _workbook.SaveLinkValues;
            set => _workbook.SaveLinkValues = value;
        }

#pragma warning disable CA1033
        /// <summary>
        /// This member is reachable only through the IWorkbook interface. When the inner workbook
        /// reports no circular references it returns null; otherwise it wraps the range in
        /// RangeBase1.
        /// </summary>
        IRange IWorkbook.CircularReferences
        {
            get
            {
                var c = _workbook.CircularReferences;
                if (c != null)
                    return new RangeBase1(c);
                return null;
            }
        }
#pragma warning restore

        /// <summary>
        /// Each read wraps the current worksheet collection afresh, so it reflects sheets added
        /// since the last read.
        /// </summary>
        public IWorksheets Worksheets => new WorksheetCollectionBase1(_workbook.Worksheets);

        public IStyles Styles => new StylesBase1(_workbook.Styles);

        /// <summary>
        /// This cast needs the inner workbook to be the concrete Workbook type. The slicer caches
        /// below rely on the same cast.
        /// </summary>
        public ITableStyles TableStyles => new TableStylesBase1(((Workbook)_workbook).TableStyles);

        public Theme Theme
        {
            get => _workbook.Theme;
            set => _workbook.Theme = value;
        }

        public UpdateLinks UpdateLinks
        {
            get => _workbook.UpdateLinks;
            set => _workbook.UpdateLinks = value;
        }

        public string[] LinkSources => _workbook.LinkSources;

        public bool ProtectStructure => _workbook.ProtectStructure;

        public bool ProtectWindows => _workbook.ProtectWindows;

        /// <summary>
        /// The workbook set is wrapped as well, so workbooks reached through it keep the 1-based
        /// indexing.
        /// </summary>
        public IWorkbookSet WorkbookSet => new WorkbookSetBase1(_workbook.WorkbookSet);

        public ISlicerCaches SlicerCaches => new SlicerCachesBase1(((Workbook)_workbook).SlicerCaches);

        public bool ApplyTheme(Theme theme = null)
        {
            return _workbook.ApplyTheme(theme);
        }

        public bool ApplyTheme(string filename = null)
        {
            return _workbook.ApplyTheme(filename);
        }

        public bool ApplyTheme(Stream stream)
        {
            return _workbook.ApplyTheme(stream);
        }

        public void BreakLink(string name)
        {
            _workbook.BreakLink(name);
        }

        public void Calculate()
        {
            _workbook.Calculate();
        }

        public void Close(bool saveChanges = false, string filename = null)
        {
            _workbook.Close(saveChanges, filename);
        }

        public bool Protect(WorkbookLocks locks, string password = null)
        {
            return _workbook.Protect(locks, password);
        }

        public bool Save()
        {
            return _workbook.Save();
        }

        /// <summary>
        /// When no format is given the workbook is written as an OpenXML workbook. The password and
        /// export context pass through unchanged.
        /// </summary>
        public bool SaveAs(Stream stream, FileFormat fileFormat = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
        {
            return _workbook.SaveAs(stream, fileFormat, password, context);
        }

        public bool SaveAs(string filename, FileFormat fileFormat = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
        {
            return _workbook.SaveAs(filename, fileFormat, password, context);
        }

        public bool Unprotect(string password = null)
        {
            return _workbook.Unprotect(password);
        }

        /// <summary>
        /// The resolver is handed to the inner workbook exactly as given. The worksheet it returns
        /// is used there as is.
        /// </summary>
        public bool UpdateLink(string name, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
        {
            return _workbook.UpdateLink(name, missingWorksheetResolver);
        }

        public bool UpdateLink(string[] names = null, Func<IWorkbook, string, IWorksheet> missingWorksheetResolver = null)
        {
            return _workbook.UpdateLink(names, missingWorksheetResolver);
        }

        public void ConvertComments()
        {
            _workbook.ConvertComments();
        }

        public bool ShowHorizontalScroll
        {
            get => _workbook.ShowHorizontalScroll;
            set => _workbook.ShowHorizontalScroll = value;
        }

        public bool ShowSheetTabs
        {
            get => _workbook.ShowSheetTabs;
            set => _workbook.ShowSheetTabs = value;
        }

        public bool ShowVerticalScroll
        {
            get => _workbook.ShowVerticalScroll;
            set => _workbook.ShowVerticalScroll = value;
        }

        /// <summary>
        /// Wrapped in SheetsBase1, like Sheets.
        /// </summary>
        public ISheets SelectedSheets => new SheetsBase1(_workbook.SelectedSheets);

#pragma warning disable CA1033
        /// <summary>
        /// Sheets are wrapped in SheetsBase1 in the same way as SelectedSheets.
        /// </summary>
        ISheets IWorkbook.Sheets => new SheetsBase1(_workbook.Sheets);


        Spreadsheet.Charts.ICharts IWorkbook.Charts => new ChartsBase1(_workbook.Charts);

        /// <summary>
        /// The pivot caches are wrapped in the PivotCaches class from the Base1 namespace, which
        /// shifts indexes down by one.
        /// </summary>
        Spreadsheet.PivotTables.IPivotCaches IWorkbook.PivotCaches => new Base1.PivotCaches(_workbook.PivotCaches);

        /// <summary>
        /// Both accessors are empty, so a handler added here is never stored or forwarded to the
        /// inner workbook and is never raised. The three events below behave the same way.
        /// </summary>
        event EventHandler<CellClickEventArgs> IWorkbook.SheetCellClick
        {
            add
            {
            }
            remove
            {
            }
        }

        event EventHandler<SelectionChangeEventArgs> IWorkbook.SheetSelectionChange
        {
            add
            {
            }

            remove
            {
            }
        }

        event EventHandler<SheetActivateEventArgs> IWorkbook.SheetActivate
        {
            add
            {
            }

            remove
            {
            }
        }

        event EventHandler<BeforeDoubleClickEventArgs> IWorkbook.SheetBeforeDoubleClick
        {
            add
            {
            }

            remove
            {
            }
        }
#pragma warning restore
    }
}
