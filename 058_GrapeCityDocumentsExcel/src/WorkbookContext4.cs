/*
 * Acts as the calculation-facing model of a workbook: it forwards sheet, name and reference
 * lookups to the wrapped Workbook3, and creates the shared string table, object tables, rich-text
 * and phonetic stores and calc engine on first access. Sheets passed to RegisterSheet are queued
 * and committed together by RunPendingUpdates, which also runs before the auto-calc mode changes
 * and before string compaction. RemapSharedIndices marks every string index still referenced by
 * cells and cached formula values, compacts the string table, and then rewrites those indices and
 * the dependent stores. Row and column header sheets are reached through EnumerateWorksheets(true)
 * or through name suffixes in FindWorksheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class WorkbookContext4 : IWorkbookModel, CalcSettings
    {
        private readonly Workbook3 workbook;
        private SharedStringSink stringTable;
        private UserTable objectTable;
        private ISheetViewState calcEngine;
        private SheetCollection sheetCollection;
        private RichTextStore richTextStore;
        private PhoneticStore phoneticStore;
        private bool isCalculating;
        /// <summary>
        /// Guards ApplyPendingUpdates against re-entry while the queued sheets are being committed.
        /// </summary>
        private bool isRunningUpdates;
        /// <summary>
        /// Set by RegisterSheet and cleared only after every queued sheet commits without throwing.
        /// </summary>
        private bool hasPendingUpdates;
        private bool isAutoCalc;
        private Dictionary<int, int> indexRemap;
        private bool hasPendingOps;
        private ValueTable options;
        /// <summary>
        /// A bool field starts false, so the cache stores nothing until a caller sets IsEnabled.
        /// </summary>
        private ValueCache cache = new ValueCache();
        /// <summary>
        /// Sheets waiting for CommitPending; RegisterSheet fills it and ApplyPendingUpdates drains
        /// it.
        /// </summary>
        private readonly List<Worksheet5> pendingSheets = new List<Worksheet5>();
        /// <summary>
        /// The parameterless Lazy&lt;T&gt; builds a UserTable with its default constructor on the
        /// first read of LazyObjectTable; this is a separate table from the one ObjectTable
        /// returns.
        /// </summary>
        private Lazy<UserTable> lazyObjectTable = new Lazy<UserTable>();

        public WorkbookContext4(Workbook3 workbook)
        {
            this.workbook = workbook;
        }

        public bool IsAutoCalc
        {
            get => this.isAutoCalc;
            set
            {
                // Queued sheet commits are flushed under the old mode before switching, and only
                // when the value actually changes.
                if (this.isAutoCalc != value)
                {
                    this.RunPendingUpdates();
                    this.isAutoCalc = value;
                }
            }
        }

        public Dictionary<int, int> IndexRemap
        {
            get => this.indexRemap;
            set => this.indexRemap = value;
        }

        public bool HasPendingOps
        {
            get => this.hasPendingOps;
            set => this.hasPendingOps = value;
        }

        public ValueTable Options
        {
            get => this.options;
            set => this.options = value;
        }

        public ISheetViewState CalcEngine
        {
            get
            {
                // Created once from the host's view state and pointed back at this context, so
                // every later read shares the same engine.
                if (this.calcEngine == null)
                {
                    this.calcEngine = this.workbook.HostInfo.GetViewState();
                    this.calcEngine.Workbook3 = this;
                }
                return this.calcEngine;
            }
        }

        public ICache Cache => this.cache;

        public SharedStringSink StringTable
        {
            get
            {
                if (this.stringTable == null)
                    this.stringTable = new SharedStringSink();
                return this.stringTable;
            }
        }

        public UserTable ObjectTable
        {
            get
            {
                if (this.objectTable == null)
                    this.objectTable = new UserTable();
                return this.objectTable;
            }
        }

        public UserTable LazyObjectTable => this.lazyObjectTable.Value;

        public string BookName => this.workbook.Name;

        public string BookFullName => this.workbook.FullName;

        public bool IsCalcDirty
        {
            // Reading never creates the engine, so a book with no engine yet reports clean;
            // setting goes through CalcEngine and so creates it.
            get => this.calcEngine != null && this.calcEngine.TrackDirtyCells;
            set => this.CalcEngine.TrackDirtyCells = value;
        }

        public SheetList Sheets => this.workbook.Worksheets;

        public SheetList ChartSheets => this.workbook.AllSheets;

        public IWorksheet3 ActiveSheet => this.workbook.ActiveSheet;

        public InvariantFormats Culture => this.workbook.Culture;

        public bool IsReadOnlyBook => this.workbook.IsReadOnlyBook;

        public Workbook3 Book => this.workbook;

        /// <summary>
        /// Both stores are built on the shared string table and are pruned and remapped alongside
        /// it in RemapSharedIndices.
        /// </summary>
        public RichTextStore SharedFormulas
        {
            get
            {
                if (this.richTextStore == null)
                    this.richTextStore = new RichTextStore(this.StringTable);
                return this.richTextStore;
            }
        }

        public PhoneticStore ArrayFormulas
        {
            get
            {
                if (this.phoneticStore == null)
                    this.phoneticStore = new PhoneticStore(this.StringTable);
                return this.phoneticStore;
            }
        }

        public int DateSystem => this.workbook.DateSystem;

        public bool Uses1904Dates => this.workbook.Uses1904Dates;

        /// <summary>
        /// Explicit interface members such as this one forward to the public methods, which return
        /// the concrete Worksheet5 type.
        /// </summary>
        IEnumerable<IWorksheet3> IWorkbookModel.GetSheets(bool includeAll)
        {
            foreach (var sheet in this.EnumerateWorksheets(includeAll))
                yield return sheet;
        }

        /// <summary>
        /// Yields each worksheet and then, when includeAll is true, its row and column header
        /// sheets if present, followed by the sheets of ChartSheets in the same way. As an iterator
        /// it runs only when enumerated and reads both lists at that time.
        /// </summary>
        public IEnumerable<Worksheet5> EnumerateWorksheets(bool includeAll)
        {
            foreach (Worksheet5 sheet in this.Sheets)
            {
                yield return sheet;
                if (includeAll)
                {
                    if (sheet.RowHeaders != null)
                        yield return sheet.RowHeaders;
                    if (sheet.ColumnHeaders != null)
                        yield return sheet.ColumnHeaders;
                }
            }

            foreach (Worksheet5 sheet in this.ChartSheets)
            {
                yield return sheet;
                if (includeAll)
                {
                    if (sheet.RowHeaders != null)
                        yield return sheet.RowHeaders;
                    if (sheet.ColumnHeaders != null)
                        yield return sheet.ColumnHeaders;
                }
            }
        }

        IWorksheet3 IWorkbookModel.GetSheet(string name, bool resolveHeaders)
        {
            return this.FindWorksheet(name, resolveHeaders);
        }

        /// <summary>
        /// The exact name wins. Only when that fails and resolveHeaders is set is a two-letter
        /// suffix tried. ToLower makes the suffix test case-insensitive, so "SalesRH" and "Salesrh"
        /// both return the RowHeaders of sheet "Sales", and "Salesch" returns its ColumnHeaders.
        /// </summary>
        public Worksheet5 FindWorksheet(string name, bool resolveHeaders)
        {
            Worksheet5 worksheet = this.Sheets[name];
            if (worksheet != null || !resolveHeaders)
                return worksheet;

            // A name of two characters or fewer would leave nothing after the suffix is stripped.
            if (name.Length <= 2)
                return null;

            var suf = name.Substring(name.Length - 2, 2).ToLower();
            if (suf == "rh" || suf == "ch")
            {
                name = name.Substring(0, name.Length - 2);
                worksheet = this.Sheets[name];
                if (worksheet == null)
                    return null;
                return suf == "rh"
                    ? worksheet.RowHeaders
                    : worksheet.ColumnHeaders;
            }

            return null;
        }

        /// <summary>
        /// Returns the owning book's name in brackets, e.g. "[Book1]", or an empty string when the
        /// extern index resolves to no sheet.
        /// </summary>
        public string BuildBookRef(int externSheetIndex, string plainName)
        {
            var wb = this.workbook.GetSheetAt(externSheetIndex, plainName);
            if (wb == null) return string.Empty;
            return "[" + wb.Workbook.BookName + "]";
        }

        public CellReference ResolveReference(int externSheetIndex, string name, string plainName)
        {
            return this.workbook.ResolveReference(externSheetIndex, name, plainName);
        }

        public CellReference ResolveAreaRef(int externSheetIndex, string name, TableRegion2 resultType, string externSheetName, string sheetnameSimple, out int sheetIndex1, out int sheetIndex2)
        {
            return this.workbook.ResolveAreaRef(externSheetIndex, name, resultType, externSheetName, sheetnameSimple, out sheetIndex1, out sheetIndex2);
        }

        public string GetSheetNameAt(int externSheetIndex, string plainName)
        {
            return this.workbook.GetSheetNameAt(externSheetIndex, plainName);
        }

        public IWorksheet3 GetSheetAt(int externSheetIndex, string plainName)
        {
            return this.workbook.GetSheetAt(externSheetIndex, plainName);
        }

        public int GetSheetIndex(string externSheetName)
        {
            return this.workbook.GetSheetIndex(externSheetName);
        }

        public Worksheet5 CreateWorksheet(CellKind kind)
        {
            return new Worksheet5(this, kind);
        }

        /// <summary>
        /// Does nothing unless RegisterSheet has queued sheets since the last successful flush.
        /// </summary>
        public void RunPendingUpdates()
        {
            if (this.hasPendingUpdates)
                this.ApplyPendingUpdates();
        }

        public void RegisterSheet(Worksheet5 sheet)
        {
            this.pendingSheets.Add(sheet);
            this.hasPendingUpdates = true;
        }

        private void ApplyPendingUpdates()
        {
            // A call made while the commit loop is already running returns at once and leaves the
            // work to the outer loop.
            if (this.isRunningUpdates)
                return;

            this.isRunningUpdates = true;
            try
            {
                foreach (var v in this.pendingSheets)
                {
                    v.ChangeSet = null;
                    v.CommitPending();
                }

                // The queue and flag are reset only after every sheet commits; if one throws, both
                // stay set so the next RunPendingUpdates retries the whole list, while finally
                // still drops the re-entry guard.
                this.pendingSheets.Clear();
                this.hasPendingUpdates = false;
            }
            finally
            {
                this.isRunningUpdates = false;
            }
        }

        /// <summary>
        /// Runs in three passes: the engine call, then marking every sheet including header sheets
        /// dirty, then each sheet's calculator call. The dirty marking finishes on all sheets
        /// before any calculator call starts.
        /// </summary>
        public void CommitAll()
        {
            this.CalcEngine.eb();
            foreach (var v in this.EnumerateWorksheets(true))
                v.MarkAllDirty();

            foreach (var v in this.EnumerateWorksheets(true))
                v.Calculator.jm();
        }

        public bool HasSheet(string name)
        {
            return this.workbook.HasSheet(name);
        }

        public bool ContainsTable(string name)
        {
            return this.workbook.ContainsTable(name);
        }

        public CellReference ResolveRange(string name, TableRegion2 resultType, string externSheetName, string sheetnameSimple, out int sheetIndex1, out int sheetIndex2)
        {
            return this.workbook.ResolveTableReference(name, resultType, externSheetName, sheetnameSimple, out sheetIndex1, out sheetIndex2);
        }

        public CalcContextBase CreateEvaluator()
        {
            return new RangeCursor(this);
        }

        /// <summary>
        /// A reference that names both a start and an end sheet becomes a MultiAreaReference; a
        /// reference with one sheet name or none goes to ReferenceRange.Create.
        /// </summary>
        public CalcReferenceBase CreateFormula(CellReference val, bool isHyperlinkFormula = false)
        {
            if (!string.IsNullOrEmpty(val.SheetName) && !string.IsNullOrEmpty(val.EndSheetName))
            {
                return new MultiAreaReference(val);
            }
            return ReferenceRange.Create(val, isHyperlinkFormula);
        }

        /// <summary>
        /// A failed lookup at extern index 0 returns an error range carrying CalcError.Ref at once;
        /// at other indices even an error result is wrapped. The LazyReference receives the first
        /// sheet index and the sum of both out values, e.g. sheetIndex1 3 and sheetIndex2 2 pass 3
        /// and 5.
        /// </summary>
        public CalcReferenceBase ResolveFormulaResult(int xtIndex, string name, TableRegion2 resultType, string externSheetName, string sheetnameSimple)
        {
            int sheetIndex1, sheetIndex2;
            var val = this.ResolveRange(name, resultType, externSheetName, sheetnameSimple, out sheetIndex1, out sheetIndex2);
            if (xtIndex == 0 && val.IsError)
            {
                var error = new CalcRange(null, true);
                error.OnError(CalcError.Ref);
                return error;
            }
            val.SheetIndex = xtIndex;
            return new LazyReference(xtIndex, name, resultType, externSheetName, sheetnameSimple, val, sheetIndex1, sheetIndex1 + sheetIndex2);
        }

        /// <summary>
        /// Expects other to be a WorkbookContext4; any other implementation makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int CompareBookOrder(int index, IWorkbookModel other)
        {
            return this.Book.CompareBookOrder(index, ((WorkbookContext4)other).Book);
        }

        /// <summary>
        /// Compacts the shared string table in two passes over every sheet, header sheets included:
        /// the first marks used indices and the second rewrites them.
        /// </summary>
        public void RemapSharedIndices(bool force = false)
        {
            // Queued sheets are committed first so that their text ids are counted in the scan.
            this.RunPendingUpdates();
            // One flag per current string index; Compact receives every index that is still false
            // after the scan as unused.
            var usedTexts = new bool[this.StringTable.Count];

            foreach (var worksheet in this.EnumerateWorksheets(true))
            {
                for (var columnIndex = 0; columnIndex < worksheet.ColumnCount; columnIndex++)
                {
                    var column = worksheet.Columns[columnIndex];
                    if (column == null)
                        continue;

                    for (var i = 0; i < column.TextCount; i++)
                        usedTexts[column.TextIds[i]] = true;

                    if (column.FormulaCount > 0)
                    {
                        // IsDirty is reused as a marker that this column's cached formula values
                        // hold string indices; the second pass skips columns where it stays false.
                        column.IsDirty = false;
                        for (var i = 0; i < column.FormulaCount; i++)
                        {
                            var value = column.Formulas[i];
                            if (value.Kind == ValueKind2.Text)
                            {
                                // A text formula value keeps its string index in NumberValue, so
                                // it is cast back to int.
                                usedTexts[(int)value.NumberValue] = true;
                                column.IsDirty = true;
                            }
                            else if (value.Kind == ValueKind2.Array && value.Array != null)
                            {
                                var rowCount = value.Array.GetDimension(0);
                                var colCount = value.Array.GetDimension(1);
                                for (var r = 0; r < rowCount; r++)
                                    for (var c = 0; c < colCount; c++)
                                    {
                                        var item = value.Array[r, c];
                                        // Array items with a negative TextIndex are neither
                                        // counted nor remapped.
                                        if (item.Type == ValueKind2.Text && item.TextIndex >= 0)
                                        {
                                            usedTexts[item.TextIndex] = true;
                                            column.IsDirty = true;
                                        }
                                    }
                            }
                        }
                    }
                }
            }

            // Compact gets the usage flags and returns an old-to-new index map, or null when there
            // is nothing to rewrite; the two stores drop unused entries before that early return.
            var newIndices = this.stringTable.Compact(usedTexts, force);

            if (this.richTextStore != null)
                this.richTextStore.RemoveUnused(usedTexts);
            if (this.phoneticStore != null)
                this.phoneticStore.RemoveUnused(usedTexts);
            if (newIndices == null)
                return;

            foreach (var worksheet in this.EnumerateWorksheets(true))
            {
                for (var columnIndex = 0; columnIndex < worksheet.ColumnCount; columnIndex++)
                {
                    var column = worksheet.Columns[columnIndex];
                    if (column == null)
                        continue;

                    for (var i = 0; i < column.TextCount; i++)
                    {
                        var oldIndex = column.TextIds[i];
                        // newIndices is read by old index: if newIndices[5] is 3, a cell holding
                        // text id 5 now holds 3, and ids that map to themselves are left alone.
                        var newIndex = newIndices[oldIndex];
                        if (newIndex != oldIndex)
                            column.TextIds[i] = newIndex;
                    }

                    // Columns whose formula values held no text in the first pass need no rewrite.
                    if (column.FormulaCount == 0 || !column.IsDirty)
                        continue;

                    for (var i = 0; i < column.FormulaCount; i++)
                    {
                        var value = column.Formulas[i];
                        if (value.Kind == ValueKind2.Text)
                        {
                            var oldIndex = (int)value.NumberValue;
                            var newIndex = newIndices[oldIndex];
                            if (newIndex != oldIndex)
                                column.Formulas[i].NumberValue = newIndex;
                        }
                        else if (value.Kind == ValueKind2.Array && value.Array != null)
                        {
                            var rowCount = value.Array.GetDimension(0);
                            var colCount = value.Array.GetDimension(1);
                            for (var r = 0; r < rowCount; r++)
                                for (var c = 0; c < colCount; c++)
                                {
                                    var item = value.Array[r, c];
                                    if (item.Type != ValueKind2.Text)
                                        continue;

                                    var oldIndex = item.TextIndex;
                                    if (oldIndex < 0)
                                        continue;

                                    var newIndex = newIndices[oldIndex];
                                    if (newIndex != oldIndex)
                                    {
                                        // The item is replaced by a default CalcValue with only
                                        // TextIndex set, rather than by an edited copy of the old
                                        // item.
                                        var replacement = default(CalcValue);
                                        replacement.TextIndex = newIndex;
                                        value.Array[r, c] = replacement;
                                    }
                                }
                        }
                    }
                }
            }

            // Only moved indices enter the map: newIndices {0, 1, 1, 2} gives 2 to 1 and 3 to 2.
            // The rich-text and phonetic stores are remapped only when at least one index moved.
            var changes = new Dictionary<int, int>();
            for (var i = 0; i < newIndices.Length; i++)
            {
                if (newIndices[i] != i)
                    changes[i] = newIndices[i];
            }

            if (changes.Count > 0)
            {
                if (this.richTextStore != null)
                    this.richTextStore.RemapRuns(changes);
                if (this.phoneticStore != null)
                    this.phoneticStore.Remap(changes);
            }
        }

        /// <summary>
        /// Calculation lookups read ObjectTable, not LazyObjectTable, and the shared string table,
        /// creating either on first use.
        /// </summary>
        object CalcSettings.GetValueAt(int index) => this.ObjectTable.GetObject(index);

        string CalcSettings.GetTextAt(int index) => this.StringTable.GetString(index);

        /// <summary>
        /// Only ReferenceRange results are trimmed to their used range; results of any other type
        /// are left unchanged.
        /// </summary>
        public void ReleaseResult(CalcReferenceBase result)
        {
            var range = result as ReferenceRange;
            if (range != null)
                range.TrimToUsedRange();
        }

        IWorksheetCollection IWorkbookModel.Sheets
        {
            get
            {
                if (this.sheetCollection == null)
                    this.sheetCollection = new SheetCollection(this);
                return this.sheetCollection;
            }
        }

        public bool IsCalculating
        {
            get => this.isCalculating;
            set => this.isCalculating = value;
        }

        /// <summary>
        /// Comes from a static holder, so every workbook context shares the same handler.
        /// </summary>
        public IWebRequestHandler RequestHandler => RequestHandlerHolder.RequestHandler;

        /// <summary>
        /// A read-only view over Sheets alone, without chart or header sheets, created on first
        /// access through IWorkbookModel.Sheets; each member reads owner.Sheets at call time.
        /// </summary>
        private class SheetCollection : IWorksheetCollection, IEnumerable<IWorksheet3>
        {
            private readonly WorkbookContext4 owner;

            public SheetCollection(WorkbookContext4 owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Matches by reference identity, so a different object with the same name is not
            /// found.
            /// </summary>
            public bool Contains(IWorksheet3 sheet)
            {
                foreach (Worksheet5 item in this.owner.Sheets)
                {
                    if (ReferenceEquals(item, sheet))
                        return true;
                }
                return false;
            }

            public int Count => this.owner.Sheets.Count;

            public int IndexOf(IWorksheet3 sheet)
            {
                // The as-cast turns an argument that is not a Worksheet5 into null before the
                // lookup.
                return this.owner.Sheets.IndexOf(sheet as Worksheet5);
            }

            public IWorksheet3 this[int index] => this.owner.Sheets[index];

            public IWorksheet3 this[string worksheetName] => this.owner.Sheets[worksheetName];

            public IEnumerator<IWorksheet3> GetEnumerator()
            {
                foreach (Worksheet5 sheet in this.owner.Sheets)
                    yield return sheet;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                foreach (Worksheet5 sheet in this.owner.Sheets)
                    yield return sheet;
            }
        }
    }
}
