using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The calculation engine of one sheet (IWorksheet3.Calculator, made by
    /// FormulaEngine.GetSheetEngine). The formulas themselves live once in the workbook's formula
    /// table (FormulaEngine.DependencyGraph); cells keep their ids. This class knows which cells hold
    /// which formula (CellIndex, FormulaEntries), which formulas of other sheets read this sheet
    /// (Dependents), the sheet's own defined names and watches, and the ranges changed since the
    /// last pass (changedRanges, dirtyRanges), which FormulaEngine.CalculateDirty takes up.
    /// </summary>
    internal class WorksheetCalc : ICalcEngine, ISheetLookup
    {
        private IWorksheet3 sheet;
        private readonly DefinedNameCollection names;
        private readonly List<FormulaWatch> watches = new List<FormulaWatch>();
        private RunList<int> cellIndex;
        private Dictionary<int, FormulaEntry> entries;
        private IDictionary<IWorksheet3, IList<FormulaEntry>> dependents;
        private readonly Dictionary<string, string> printSettings = new Dictionary<string, string>();
        private int interactiveDepth;
        private bool dirty;

        /// <summary>Cells changed since the last pass; their dependents get recalculated.</summary>
        public IntervalList changedRanges;

        /// <summary>Cells whose subtotal and aggregate dependents get recalculated.</summary>
        public IntervalList dirtyRanges;

        public WorksheetCalc(IWorksheet3 sheet)
        {
            this.sheet = sheet;
            this.names = new DefinedNameCollection(this);
        }

        public FormulaEngine CalcEngine
        {
            get { return (FormulaEngine)sheet.Workbook.CalcEngine; }
        }

        public IWorksheet3 Sheet
        {
            get { return sheet; }
            set { sheet = value; Invalidate(); }
        }

        /// <summary>The sheet-scoped defined names.</summary>
        public INameCollection Workbook
        {
            get { return names; }
        }

        public List<FormulaWatch> Watches
        {
            get { return watches; }
        }

        /// <summary>Formula id → the cells of this sheet that hold it.</summary>
        public Dictionary<int, FormulaEntry> FormulaEntries
        {
            get
            {
                if (entries == null)
                {
                    EnsureCellIndex();
                    entries = new Dictionary<int, FormulaEntry>();
                    foreach (var pair in cellIndex.GroupByValue())
                    {
                        if (pair.Key <= 0 || pair.Key >= CalcEngine.DependencyGraph.Count)
                            continue;
                        entries.Add(pair.Key, new FormulaEntry(pair.Key, CalcEngine.DependencyGraph.GetBody(pair.Key)) { Cells = pair.Value });
                    }
                }
                return entries;
            }
        }

        /// <summary>
        /// For each sheet, its formulas that read cells of this sheet.
        /// </summary>
        public IDictionary<IWorksheet3, IList<FormulaEntry>> Dependents
        {
            get
            {
                if (dependents == null)
                {
                    var result = new Dictionary<IWorksheet3, IList<FormulaEntry>>();
                    foreach (IWorksheet3 calcSheet in sheet.Workbook.Sheets)
                    {
                        foreach (FormulaEntry entry in ((WorksheetCalc)calcSheet.Calculator).FormulaEntries.Values)
                        {
                            if (entry.Body == null || entry.GetScope(calcSheet, sheet) == null)
                                continue;
                            if (!result.TryGetValue(calcSheet, out var list))
                                result.Add(calcSheet, list = new List<FormulaEntry>());
                            list.Add(entry);
                        }
                    }
                    dependents = result;
                }
                return dependents;
            }
        }

        public void ClearDependents()
        {
            dependents = null;
        }

        /// <summary>Drops the worked-out ranges of this sheet's formulas, so they are found again.</summary>
        public void ClearResultCache()
        {
            if (entries == null)
                return;
            foreach (var entry in entries.Values)
                entry.Reset();
        }

        /// <summary>Formulas moved or changed here: every sheet finds its dependents again.</summary>
        private void ClearAllDependents()
        {
            foreach (IWorksheet3 other in sheet.Workbook.Sheets)
                ((WorksheetCalc)other.Calculator).ClearDependents();
        }

        public bool IsNotDirty()
        {
            return !dirty && changedRanges == null && dirtyRanges == null;
        }

        public ViewState2 FindSheet(string name)
        {
            if (names.TryGetName(name, out ViewState2 item))
                return item;
            return CalcEngine.FindSheet(name);
        }

        /// <summary>Formulas of this sheet that use one of the names are calculated again.</summary>
        public void MarkDirtyByNames(HashSet<string> nameSet)
        {
            foreach (var entry in FormulaEntries.Values)
            {
                if (entry.Body != null && entry.Body.ReferencesAnyName(nameSet))
                {
                    sheet.MarkSpillDirty(entry.Cells);
                    NotifyRangesChanged(entry.Cells, false);
                }
            }
        }

        /// <summary>A LAMBDA name changed: the formulas that call it are calculated again.</summary>
        public void RefreshNames(HashSet<string> nameSet)
        {
            MarkDirtyByNames(nameSet);
            foreach (var watch in watches)
            {
                if (watch.Body != null && watch.Body.ReferencesAnyName(nameSet))
                    watch.NotifyChanged();
            }
        }

        /// <summary>
        /// A sheet-scoped name renamed: the formulas of this sheet that use it get a renamed copy
        /// (the stored formula may be shared with other sheets), and their cells take its id.
        /// </summary>
        public void ReplaceFormulaText(string oldName, string newName, bool temp)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { oldName };
            foreach (var entry in FormulaEntries.Values.ToList())
            {
                if (entry.Body == null || !entry.Body.ReferencesAnyName(set))
                    continue;
                var copy = new FormulaBody(CalcEngine, entry.Body.FormulaTextValue, entry.Body.Kind, true);
                copy.RenameSheet(oldName, newName);
                int id = CalcEngine.DependencyGraph.GetId(copy.FormulaTextValue, copy.Kind);
                sheet.SetFormulaId(entry.Cells, id);
            }
            Invalidate();
        }

        #region ICalcEngine

        public bool HasDynamicReferences
        {
            get { return FormulaEntries.Values.Any(e => e.Body != null && e.Body.IsDynamicArray); }
        }

        public bool IsDirty
        {
            get { return !IsNotDirty(); }
        }

        bool ICalcEngine.di
        {
            get { return interactiveDepth > 0; }
        }

        /// <summary>After CommitAll marked every cell dirty: the sheet's formulas are calculated.</summary>
        void ICalcEngine.jm()
        {
            RecalcCells(FormulaEntries.Values.SelectMany(e => e.Cells.EnumerateRegions()).ToList(), false);
            ResetDirtyState();
        }

        public bool ContainsHyperlinks
        {
            get
            {
                return FormulaEntries.Values.Any(e => e.Body != null && e.Body.Parsed != null
                    && e.Body.Parsed.Root is FunctionToken f && f.FunctionName == "HYPERLINK");
            }
        }

        public string PrintArea { get { return GetPrint("PrintArea"); } set { SetPrint("PrintArea", value, false); } }
        public string PrintTitleColumns { get { return GetPrint("PrintTitleColumns"); } set { SetPrint("PrintTitleColumns", value, false); } }
        public string PrintTitleRows { get { return GetPrint("PrintTitleRows"); } set { SetPrint("PrintTitleRows", value, false); } }
        public string PrintTailColumns { get { return GetPrint("PrintTailColumns"); } set { SetPrint("PrintTailColumns", value, false); } }
        public string PrintTailRows { get { return GetPrint("PrintTailRows"); } set { SetPrint("PrintTailRows", value, false); } }

        public void SetPrintTitleRows(string value, bool validate)
        {
            SetPrint("PrintTitleRows", value, validate);
        }

        public void SetPrintTitleColumns(string value, bool validate)
        {
            SetPrint("PrintTitleColumns", value, validate);
        }

        private string GetPrint(string key)
        {
            return printSettings.TryGetValue(key, out var value) ? value : null;
        }

        private void SetPrint(string key, string value, bool validate)
        {
            if (string.IsNullOrEmpty(value))
            {
                printSettings.Remove(key);
                return;
            }
            if (validate)
                CompileFormula(value, 0, 0, false, false, FormulaContext3.General, true);
            printSettings[key] = value;
        }

        public string ReadPrintSetting(DefinedNameKind2 kind, string value, bool isR1C1, bool localized)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var body = (FormulaBody)CompileFormula(value, 0, 0, isR1C1, localized, FormulaContext3.General, true);
            return body.FormatCell(sheet, 0, 0, false, FormulaFormat.File);
        }

        /// <summary>Shared-formula index (a cell's si) → formula id, as the sheet's shared formulas were read.</summary>
        private readonly Dictionary<int, int> sharedFormulaIds = new Dictionary<int, int>();

        public void SetSharedFormulaId(int index, int id)
        {
            sharedFormulaIds[index] = id;
        }

        /// <summary>
        /// The formula id a shared-formula index was read as. Not read yet: with flag, the index
        /// plus 9437183, which Worksheet5.UpdateFormulaIds translates once the sheet is read;
        /// without, -1.
        /// </summary>
        public int GetRowIndex(int row, bool flag)
        {
            int id;
            if (sharedFormulaIds.TryGetValue(row, out id))
                return id;
            return flag ? row + 9437183 : -1;
        }

        public CalcValue GetCellCalcValue(int id, int row, int column, CellRange4 range, out bool isArray, bool flag = false, object state = null)
        {
            return CalcEngine.DependencyGraph.GetBody(id).Context.CalculateArrayAt(sheet, row, column, range, out isArray, flag, state as CalculationTarget);
        }

        public CellMatrix GetCellMatrix(int id, int row, int column, out bool isArray, bool flag = false, object state = null)
        {
            var result = CalcEngine.DependencyGraph.GetBody(id).Context.CalculateAt(sheet, row, column, CellRange4.Empty, out isArray, flag, state as CalculationTarget);
            return result.GetRange(0, AllocationKind.None);
        }

        /// <summary>
        /// INDIRECT's text: a defined name, else an address (R1C1 when flag is set), compiled as
        /// GetUnionRanges compiles one; text that is neither throws (the caller gives #REF!).
        /// </summary>
        public IEnumerable<CellReference> GetFormulaRanges(string name, EvalContext context, bool flag)
        {
            ViewState2 item = FindSheet(name);
            if (item != null)
                return new[] { CalcEngine.GetNameReference(item) };
            var body = (FormulaBody)CompileFormula(name, 0, 0, flag);
            return body.Context.Graph.Values.Where(v => v.RefKind == ReferenceKind2.Reference).SelectMany(v => v.Ranges).ToList();
        }

        /// <summary>Cell → formula id of every formula cell of the sheet.</summary>
        public RunList<int> CellIndex
        {
            get { return cellIndex; }
        }

        public void InvalidateIndexRect(CellRange4 range)
        {
            Invalidate();
        }

        public void InvalidateIndexSet(IntervalList cells)
        {
            Invalidate();
        }

        public void UpdateIndex(CellRange4 range, int id)
        {
            EnsureCellIndex();
            cellIndex.SetRegion(range, id);
            entries = null;
            ClearAllDependents();
        }

        public void EnsureCellIndex()
        {
            if (cellIndex != null)
                return;
            // The sheet's map of formula ids by cell (IWorksheet3.GetDirtyCells is Worksheet5's
            // GetFormulaIdMap); id 0 is no formula.
            cellIndex = sheet.GetDirtyCells();
        }

        public void ExecuteWatches()
        {
            foreach (var watch in watches.ToList())
                watch.NotifyChanged();
        }

        public RunList<int> ParseFormula(string formula, IntPair cell, IntervalList cells, bool isR1C1, bool localized, bool isArray, bool validate, bool? strict, out string error, out string text)
        {
            error = null;
            text = null;
            var result = new RunList<int>(-1, true);
            try
            {
                // The sheet parses its cell and default formulas here (SetArrayFormula): a dynamic array when
                // strict is set, else a plain formula; array formulas (CSE, with their recorded range) come
                // through ParseArrayFormula.
                var context = strict == true ? FormulaContext3.DynamicArray : FormulaContext3.General;
                int id = ParseFormulaIntoIndex(formula, cell, isR1C1, localized, isArray, validate, context);
                text = CalcEngine.DependencyGraph.GetBody(id).FormatCell(sheet, cell.First, cell.Second, false, FormulaFormat.General);
                result.SetFromRanges(cells, id);
            }
            catch (InvalidFormulaException e)
            {
                if (validate)
                    throw;
                error = e.Message;
            }
            return result;
        }

        public int ParseFormulaIntoIndex(string formula, IntPair cell, bool isR1C1, bool localized, bool isArray, bool validate, FormulaContext3 context = FormulaContext3.General)
        {
            int id = CalcEngine.CalculateFormula(formula, cell, false, isR1C1, validate, false, context);
            IndexCell(cell.First, cell.Second, id);
            return id;
        }

        /// <summary>The cell takes the formula id: the index follows, entries and dependents are found again.</summary>
        private void IndexCell(int row, int column, int id)
        {
            if (cellIndex != null)
                cellIndex.SetCell(row, column, id);
            entries = null;
            ClearAllDependents();
        }

        public int ParseArrayFormula(string formula, CellRange4 range, bool isR1C1, bool localized, bool isArray, bool validate, out string error)
        {
            error = null;
            try
            {
                return ParseFormulaIntoIndex(formula, new IntPair { First = range.Row, Second = range.Column }, isR1C1, localized, isArray, validate, FormulaContext3.ArrayFormula);
            }
            catch (InvalidFormulaException e)
            {
                if (validate)
                    throw;
                error = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// A shared formula's anchor cell (Worksheet5.SetNumberCellRange; id is the group's shared
        /// index, the file's si): the text is parsed at the cell and its id kept under the index,
        /// where the group's other cells find it (GetRowIndex).
        /// </summary>
        public int GetCachedIndex(string formula, int id, IntPair cell, bool isR1C1)
        {
            int parsed = ParseFormulaIntoIndex(formula, cell, isR1C1, false, false, false);
            if (id >= 0)
                SetSharedFormulaId(id, parsed);
            return parsed;
        }

        public bool InsertRows(int row, int count)
        {
            return ShiftCells(r => r.InsertShift(row, 0, count, int.MaxValue, false));
        }

        public bool DeleteRows(int row, int count)
        {
            return ShiftCells(r => r.DeleteShift(row, 0, count, int.MaxValue, false));
        }

        public bool InsertColumns(int column, int count)
        {
            return ShiftCells(r => r.InsertShift(0, column, int.MaxValue, count, true));
        }

        public bool DeleteColumns(int column, int count)
        {
            return ShiftCells(r => r.DeleteShift(0, column, int.MaxValue, count, true));
        }

        public bool InsertCells(int row, int column, int rowCount, int columnCount, bool shiftDown)
        {
            return ShiftCells(r => r.InsertShift(row, column, rowCount, columnCount, !shiftDown));
        }

        public bool DeleteCells(int row, int column, int rowCount, int columnCount, bool shiftUp)
        {
            return ShiftCells(r => r.DeleteShift(row, column, rowCount, columnCount, !shiftUp));
        }

        /// <summary>Moves the cell index with the cells; the formulas' own references are shifted by the sheet.</summary>
        private bool ShiftCells(Func<RunList<int>, bool> shift)
        {
            EnsureCellIndex();
            bool changed = shift(cellIndex);
            entries = null;
            ClearAllDependents();
            return changed;
        }

        public void NotifyRectChanged(CellRange4 range)
        {
            var cells = new IntervalList();
            cells.AddRegion(range);
            NotifyRangesChanged(cells);
        }

        public void NotifyRangesChanged(IntervalList cells, bool recalc = true)
        {
            if (cells == null || cells.IsEmpty)
                return;
            if (changedRanges == null)
                changedRanges = cells.Clone();
            else
                changedRanges.UnionWith(cells);
            CalcEngine.HasPendingChanges = true;
            if (recalc)
                CalcEngine.CalculateDirty(false);
        }

        /// <summary>Cells of this sheet were marked dirty: the sheet has work for the next pass.</summary>
        public void NotifyDirty(IntervalList cells)
        {
            if (cells != null && !cells.IsEmpty)
                dirty = true;
        }

        public void ResetDirtyState()
        {
            dirty = false;
        }

        /// <summary>Every formula of the sheet is calculated again.</summary>
        public void Recalculate(bool force)
        {
            foreach (var entry in FormulaEntries.Values.ToList())
                sheet.MarkSpillDirty(entry.Cells);
            RecalcCells(FormulaEntries.Values.SelectMany(e => e.Cells.EnumerateRegions()).ToList(), force);
            ResetDirtyState();
        }

        public void BeginInteractive()
        {
            interactiveDepth++;
        }

        public void EndInteractive()
        {
            if (interactiveDepth > 0)
                interactiveDepth--;
        }

        /// <summary>One pass of iterative calculation: the cells in iterative state are calculated again.</summary>
        public void RefreshInteractiveCells()
        {
            foreach (var entry in FormulaEntries.Values.ToList())
            {
                foreach (TextSpan columns in entry.Cells)
                {
                    for (int column = columns.Start; column < columns.End; column++)
                    {
                        foreach (IndexSpan rows in columns.Formats)
                        {
                            for (int row = rows.Start; row < rows.End; row++)
                            {
                                SheetRange cell = sheet.GetCellReference(row, column);
                                if (sheet.GetFormulaAt(cell.Column, cell.FormulaIndex).State == CalcState.Interative)
                                    CalcEngine.CalculateCell(cell);
                            }
                        }
                    }
                }
            }
        }

        public void RecalcCells(IEnumerable<CellRange4> ranges, bool force)
        {
            var area = new IntervalList();
            foreach (CellRange4 range in ranges)
                area.AddRegion(range);
            foreach (var entry in FormulaEntries.Values.ToList())
            {
                var formulas = entry.Cells.Clone();
                formulas.IntersectWith(area);
                if (formulas.IsEmpty)
                    continue;
                if (force)
                    sheet.MarkSpillDirty(formulas);
                foreach (TextSpan columns in formulas)
                {
                    for (int column = columns.Start; column < columns.End; column++)
                    {
                        foreach (IndexSpan rows in columns.Formats)
                        {
                            for (int row = rows.Start; row < rows.End; row++)
                            {
                                SheetRange cell = sheet.GetCellReference(row, column);
                                if (sheet.GetFormulaAt(cell.Column, cell.FormulaIndex).State == CalcState.Dirty)
                                    CalcEngine.CalculateCell(cell);
                            }
                        }
                    }
                }
            }
        }

        public object GetCellValue(int id)
        {
            return CalcEngine.GetCachedValue(id);
        }

        public string GetFormattedTextAt(SheetRange cell, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false)
        {
            int id = sheet.GetFormulaAt(cell.Column, cell.FormulaIndex).Index;
            return GetFormattedText(id, cell.Row, cell.Column, isR1C1, format, localized, raw);
        }

        public string GetFormattedText(int id, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false, bool full = false)
        {
            if (id <= 0 || id >= CalcEngine.DependencyGraph.Count)
                return null;
            var body = CalcEngine.DependencyGraph.GetBody(id);
            return body.FormatCell(sheet, row, column, false, format, !raw, isR1C1 == true);
        }

        public void ClearRowIndexCache()
        {
            ClearResultCache();
        }

        public string GetSingleCellFormula(int id, int row, int column, bool localized = true)
        {
            return GetFormattedText(id, row, column, false, FormulaFormat.General, localized);
        }

        public bool TryGetFormulaAt(int id, int row, int column, out string formula, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
        {
            formula = null;
            firstRow = firstColumn = lastRow = lastColumn = -1;
            if (!FormulaEntries.TryGetValue(id, out var entry))
                return false;
            foreach (CellRange4 region in entry.Cells.EnumerateRegions())
            {
                if (region.ContainsCell(row, column))
                {
                    formula = GetFormattedText(id, region.Row, region.Column);
                    firstRow = region.Row;
                    firstColumn = region.Column;
                    lastRow = region.Row + region.RowCount - 1;
                    lastColumn = region.Column + region.ColumnCount - 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The sheet's formulas with the areas that hold them, each named by its text at the area's
        /// first cell (as the JSON cells write it); Lookup tags each area with its entry's position
        /// + 1 (0 = none).
        /// </summary>
        public EntryList BuildDependencyGraph(bool force)
        {
            if (force)
                Invalidate();
            var list = new EntryList();
            foreach (var entry in FormulaEntries.Values)
            {
                foreach (CellRange4 region in entry.Cells.EnumerateRegions())
                {
                    string text = GetFormattedCellTextById(entry.Id, region.Row, region.Column, false, FormulaFormat.Json, false, false);
                    list.Entries.Add(new EntryList.Entry { Name = text, Index = entry.Id, Value = region, Length = region.RowCount * region.ColumnCount });
                    list.Lookup.SetRegion(region, list.Entries.Count);
                }
            }
            return list;
        }

        public bool MoveRangesTo(CellRange4 source, int row, int column, ICalcEngine target)
        {
            bool copied = CopyRangesTo(source, row, column, target);
            EnsureCellIndex();
            bool cleared = cellIndex.ClearRegion(source);
            entries = null;
            return copied || cleared;
        }

        public bool CopyRangesTo(CellRange4 source, int row, int column, ICalcEngine target)
        {
            return CopyRanges(source, new CellRange4(row, column, source.RowCount, source.ColumnCount), target);
        }

        public bool CopyRanges(CellRange4 source, CellRange4 destination, ICalcEngine target)
        {
            var other = (WorksheetCalc)target;
            EnsureCellIndex();
            other.EnsureCellIndex();
            bool changed = cellIndex.CopyRegionInto(source, destination, other.cellIndex);
            other.entries = null;
            ClearAllDependents();
            return changed;
        }

        public void RenameTableColumnInRanges(CellRange4 range, string oldName, string newName)
        {
            foreach (var entry in FormulaEntries.Values)
            {
                if (entry.Body != null && entry.Cells.Intersects(range))
                    entry.Body.RenameNameTarget(null, oldName, newName);
            }
        }

        public object RenameTableColumn(object table, string oldName, string newName)
        {
            if (table is string tableName)
            {
                foreach (var entry in FormulaEntries.Values)
                    entry.Body?.RenameNameTarget(tableName, oldName, newName);
            }
            return table;
        }

        public ICalcEngine CloneFor(IWorksheet3 target)
        {
            var copy = new WorksheetCalc(target);
            foreach (var pair in printSettings)
                copy.printSettings.Add(pair.Key, pair.Value);
            foreach (ViewState2 item in names)
                copy.names.Add(item.Caption, item.Text);
            return copy;
        }

        public string GetRangeText(string name)
        {
            ViewState2 item = FindSheet(name);
            return item == null ? null : item.Text;
        }

        public IEnumerable<CellReference> EvaluateRanges(string formula)
        {
            return GetUnionRanges(formula);
        }

        public List<string> GetUsedFieldNames(CellRange4 range)
        {
            var result = new List<string>();
            foreach (var entry in FormulaEntries.Values)
            {
                if (entry.Body == null || !entry.Cells.Intersects(range))
                    continue;
                foreach (var name in entry.Body.CollectNames())
                {
                    if (!result.Contains(name))
                        result.Add(name);
                }
            }
            return result;
        }

        #endregion

        #region IFormulaValues

        public CalcReferenceBase EvaluateCell(object value, int row, int column, bool flag = false)
        {
            var body = value as FormulaBody;
            if (body == null)
                return null;
            return body.Context.CalculateAt(sheet, row, column, CellRange4.Empty, out _, flag, null);
        }

        public CalcReferenceBase EvaluateFormula(string formula, int row, int column, FormulaContext3 context = FormulaContext3.General)
        {
            return EvaluateCell(CompileFormula(formula, row, column, false, false, context), row, column);
        }

        /// <summary>
        /// Names the resolver knows (IsCustomName) are given the resolver's values; the formula is
        /// then evaluated with them as LET-style parameters.
        /// </summary>
        public CalcReferenceBase EvaluateFormulaWithResolver(string formula, int row, int column, IFormulaResolver resolver, bool flag = false)
        {
            var body = (FormulaBody)CompileFormula(formula, row, column);
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var name in body.SheetNames)
            {
                if (resolver.IsCustomName(name))
                    values[name] = resolver.Evaluate(name);
            }
            if (values.Count == 0)
                return EvaluateCell(body, row, column, flag);
            foreach (var pair in values)
                names.Add(pair.Key, ToFormulaText(pair.Value));
            try
            {
                names.InvalidateSet(new HashSet<string>(values.Keys, StringComparer.OrdinalIgnoreCase));
                return EvaluateCell(body, row, column, flag);
            }
            finally
            {
                foreach (var name in values.Keys)
                    names.RemoveByName(name);
            }
        }

        public List<CellReference> GetUnionRanges(string formula)
        {
            var body = (FormulaBody)CompileFormula(formula, 0, 0);
            var ranges = body.Context.Graph.Values.Where(v => v.RefKind == ReferenceKind2.Reference).SelectMany(v => v.Ranges).ToList();
            return ranges.Count > 0 ? ranges : null;
        }

        public object CompileFormula(string formula, int row, int column, bool? isR1C1 = null, bool localized = false, FormulaContext3 context = FormulaContext3.General, bool validate = true)
        {
            if (formula != null && formula.StartsWith("="))
                formula = formula.Substring(1);
            int id = CalcEngine.CalculateFormula(formula, new IntPair { First = row, Second = column }, false, isR1C1 == true, validate, false, context);
            return CalcEngine.DependencyGraph.GetBody(id);
        }

        public string GetFormattedCellText(object value, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true)
        {
            return GetFormattedObjectText(value, row, column, isR1C1, format, localized);
        }

        public string GetFormattedObjectText(object value, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false, bool full = false)
        {
            var body = value as FormulaBody;
            if (body == null)
                return value?.ToString();
            return body.FormatCell(sheet, row, column, false, format, !raw, isR1C1 == true);
        }

        public string GetFormattedCellTextById(int id, int row, int column, bool? isR1C1 = null, FormulaFormat format = FormulaFormat.General, bool localized = true, bool raw = false)
        {
            return GetFormattedText(id, row, column, isR1C1, format, localized, raw);
        }

        public ITableBinding CreateWatch(string formula, int row, int column, bool isR1C1, bool localized = false)
        {
            var body = (FormulaBody)CompileFormula(formula, row, column, isR1C1, localized);
            var watch = new FormulaWatch(this, body, row, column);
            watches.Add(watch);
            return watch;
        }

        public void RemoveWatch(ITableBinding watch)
        {
            watches.Remove(watch as FormulaWatch);
        }

        /// <summary>The cells changed their formulas: index, entries and dependents are found again.</summary>
        public void Invalidate()
        {
            cellIndex = null;
            entries = null;
            dependents = null;
            if (sheet != null && sheet.Workbook != null)
                ClearAllDependents();
        }

        public bool IsSharedFormula(object formula)
        {
            var body = formula as FormulaBody;
            return body != null && FormulaEntries.Values.Any(e => e.Body == body && e.Cells.EnumerateRegions().Sum(r => (long)r.RowCount * r.ColumnCount) > 1);
        }

        public FormulaContext3 GetFormulaKind(object formula)
        {
            return formula is FormulaBody body ? body.Kind : FormulaContext3.General;
        }

        /// <summary>The field names a calculated field formula uses.</summary>
        public List<string> GetPivotFieldNames(string formula)
        {
            return ((FormulaBody)CompileFormula(formula, 0, 0)).SheetNames;
        }

        /// <summary>Field and item of each 'field'[item] reference of a calculated item formula.</summary>
        public List<KeyValuePair<string, string>> GetCalculatedItemFormulas(string formula)
        {
            var body = (FormulaBody)CompileFormula(formula, 0, 0);
            var result = new List<KeyValuePair<string, string>>();
            foreach (TableReferenceToken item in body.Parsed.GetNodes<TableReferenceToken>())
                result.Add(new KeyValuePair<string, string>(item.TableName, item.ColumnStart));
            return result;
        }

        /// <summary>Evaluates a compiled formula with the named values bound as sheet names.</summary>
        public object EvaluateWithParameters(object formula, Dictionary<string, object> parameters)
        {
            var body = (FormulaBody)formula;
            foreach (var pair in parameters)
                names.Add(pair.Key, ToFormulaText(pair.Value));
            try
            {
                names.InvalidateSet(new HashSet<string>(parameters.Keys, StringComparer.OrdinalIgnoreCase));
                return EvaluateCell(body, 0, 0).GetRawValue();
            }
            finally
            {
                foreach (var name in parameters.Keys)
                    names.RemoveByName(name);
            }
        }

        /// <summary>A calculated field may only use the pivot's fields.</summary>
        public void ValidateCalculatedFormula(string formula, List<string> fields)
        {
            foreach (var name in GetPivotFieldNames(formula))
            {
                if (!fields.Contains(name, StringComparer.OrdinalIgnoreCase))
                    throw new InvalidFormulaException(formula);
            }
        }

        /// <summary>A calculated item may only use items of the pivot's fields.</summary>
        public void ValidateCalculatedItem(string formula, string field, Dictionary<string, List<string>> items)
        {
            foreach (var pair in GetCalculatedItemFormulas(formula))
            {
                string owner = string.IsNullOrEmpty(pair.Key) ? field : pair.Key;
                if (!items.TryGetValue(owner, out var list) || !list.Contains(pair.Value, StringComparer.OrdinalIgnoreCase))
                    throw new InvalidFormulaException(formula);
            }
        }

        /// <summary>Writes the items of field as quoted text ('field'[item] → "item").</summary>
        public string ReplaceItemsWithText(string formula, string field)
        {
            var body = (FormulaBody)CompileFormula(formula, 0, 0);
            string text = body.FormatCell(sheet, 0, 0, false, FormulaFormat.General);
            foreach (var pair in GetCalculatedItemFormulas(formula))
            {
                if (string.Equals(pair.Key, field, StringComparison.OrdinalIgnoreCase))
                    text = text.Replace("'" + pair.Key + "'[" + pair.Value + "]", "\"" + pair.Value + "\"").Replace(pair.Key + "[" + pair.Value + "]", "\"" + pair.Value + "\"");
            }
            return text;
        }

        /// <summary>Writes the quoted items of field back as item references ("item" → field[item]).</summary>
        public string ReplaceItemsWithFields(string formula, string field)
        {
            var result = new System.Text.StringBuilder();
            int i = 0;
            while (i < formula.Length)
            {
                if (formula[i] == '"')
                {
                    int end = formula.IndexOf('"', i + 1);
                    if (end < 0)
                        end = formula.Length - 1;
                    result.Append("'").Append(field).Append("'[").Append(formula, i + 1, end - i - 1).Append("]");
                    i = end + 1;
                }
                else
                {
                    result.Append(formula[i]);
                    i++;
                }
            }
            return result.ToString();
        }

        public object ParseCalculatedItem(string formula)
        {
            return CompileFormula(formula, 0, 0);
        }

        #endregion

        private static string ToFormulaText(object value)
        {
            switch (value)
            {
                case null: return "0";
                case bool b: return b ? "TRUE" : "FALSE";
                case string s: return "\"" + s.Replace("\"", "\"\"") + "\"";
                case IFormattable f: return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default: return "\"" + value + "\"";
            }
        }
    }

    /// <summary>
    /// A formula watched outside the cells (chart series, sparkline and shape formulas): it is told
    /// when cells it reads change (Changed) and when the workbook's names change (Reset).
    /// </summary>
    internal class FormulaWatch : ITableBinding
    {
        private readonly WorksheetCalc owner;

        public FormulaWatch(WorksheetCalc owner, FormulaBody body, int row, int column)
        {
            this.owner = owner;
            Body = body;
            FirstIndex = row;
            LastIndex = column;
            DependentSheet = owner.Sheet;
        }

        public FormulaBody Body { get; }

        public ITableSpec Spec
        {
            get { return Body; }
        }

        public IWorksheet3 DependentSheet { get; set; }

        /// <summary>The row the formula is placed at (relative references start there).</summary>
        public int FirstIndex { get; set; }

        /// <summary>The column the formula is placed at.</summary>
        public int LastIndex { get; set; }

        /// <summary>Whether the formula has a cell position.</summary>
        public bool HasValue
        {
            get { return FirstIndex >= 0 && LastIndex >= 0; }
        }

        public event EventHandler Changed;
        public event EventHandler Resized;
        public event EventHandler Reset;

        /// <summary>The names or sheets it reads changed.</summary>
        public void Refresh()
        {
            Body.ResetCaches();
            Reset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Cells it reads changed.</summary>
        public void NotifyChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyResized()
        {
            Resized?.Invoke(this, EventArgs.Empty);
        }

        public ITableBinding CloneFor(IWorksheet3 source, IWorksheet3 target)
        {
            var body = Body.CloneForWorkbook(source, target);
            var calc = (WorksheetCalc)target.Calculator;
            var copy = new FormulaWatch(calc, body, FirstIndex, LastIndex);
            calc.Watches.Add(copy);
            return copy;
        }
    }
}
