/*
 * Workbook-level calculation state. It has switches for auto, manual, batch and iterative
 * calculation, and lookups for sheet engines, dependents and names. It keeps string and object id
 * tables and runs updates when sheets or names are renamed, moved or removed.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // Formula engine interface
    internal interface ISheetViewState
    {
        void Initialize();
        void RenameDefinedName(ViewState2 name, string oldName, string newName);
        void ResolveDeferredRefs();
        bool HasExternalRefs(IWorksheet3 sheet, int index);
        bool HasVolatileCells { get; }
        /// <summary>
        /// Calculation Suspension
        /// </summary>
        bool IsCalcEnabled { get; set; }
        bool IsDirty { get; set; }
        bool IsVolatile { get; }
        bool IsSuspended { get; set; }
        double NowTimestamp { get; }
        bool IsImporting { get; }

        /// <summary>
        /// Other than FormulaAction::Set, set to false when it is recalculated.
        /// </summary>
        bool ManualCalcOverride { get; set; }
        /// <summary>
        /// DefaultManualCalc is a separate setting from ManualCalcOverride above.
        /// </summary>
        bool DefaultManualCalc { get; set; }

        /// <summary>
        /// IterationLimit is an int and IterationDelta is a double; both sit beside the
        /// IterativeCalculations switch further down.
        /// </summary>
        int IterationLimit { get; set; }
        double IterationDelta { get; set; }

        /// <summary>
        /// Workbook3 holds the IWorkbookModel, while Workbook below returns the defined-name
        /// collection.
        /// </summary>
        IWorkbookModel Workbook3 { get; set; }
        bool TrackDirtyCells { get; set; }

        INameCollection Workbook { get; }
        ViewState2 FindSheet(string name);
        /// <summary>
        /// GetDependencyChain adds includeSelf to GetDependents' parameters; both return cell sets
        /// grouped per sheet.
        /// </summary>
        IDictionary<IWorksheet3, IntervalList> GetDependents(IWorksheet3 sheet, IntervalList cells, bool recursive);
        IDictionary<IWorksheet3, IntervalList> GetDependencyChain(IWorksheet3 sheet, IntervalList cells, bool recursive, bool includeSelf);
        CellReference GetNameReference(ViewState2 name);
        ICalcEngine GetSheetEngine(IWorksheet3 sheet);
        /// <summary>
        /// GetStringId and GetStringById convert both ways between text and an int id.
        /// </summary>
        int GetStringId(string text);
        string GetStringById(int id);
        object GetCachedValue(int id);
        IAreaCollector CreateAreaCollector(ISourceProvider source);
        object EvaluateDefinedName(string name, int row = 0, int column = 0);
        CalcReferenceBase ParseReferenceFormula(string formula, string sheetName = null);
        void CalculateDirty(bool force = true);
        /// <summary>
        /// BeginManualCalc and EndManualCalc form a start and end pair; BeginBatch and EndBatch,
        /// together with IsInBatch, do the same for batches.
        /// </summary>
        void BeginManualCalc();
        void EndManualCalc();
        void UpdateSheetIndexes(int index, string name, System.Collections.Generic.IDictionary<string, int> indexes);
        void UpdateReferences(string sheetName, string oldName, string newName, System.Collections.Generic.IDictionary<string, int> indexes);
        void RenameReferences(string oldName, string newName);
        void ReplaceSheetName(string oldName, string newName);
        void ReplaceReference(string name, string oldText, string newText);
        void RemoveSheetReferences(string sheetName);
        void RemoveFormulaName(string name);
        /// <summary>Table tableName changed shape: the formulas naming it drop their cached references (TableBinder after a bind).</summary>
        void InvalidateTable(string tableName);
        bool IsRegistered(object item);
        int GetSubtotalFunctionNumber(int formulaId, string tableName, string columnName);
        IEnumerable<CellReference> GetReferences(object item);
        IEnumerable<NameDefinition> GetNameDefinitions(object item);
        System.Collections.Generic.Dictionary<StringPairKey, bool> GetUsedNames();
        ITableSpec GetCellRecord(int id);
        int GetNameId(string name, FormulaContext3 context);
        /// <summary>
        /// One overload reports an error message through an out string; the other takes only the
        /// cell.
        /// </summary>
        void CalculateCell(SheetRange cell, out string error);
        void CalculateCell(SheetRange cell);
        bool IsAutoCalc { get; set; }
        bool IsInBatch { get; }
        void BeginBatch();
        void EndBatch();
        bool HasDirtySheets();
        void RecalcAll(bool force);
        void CalcAll();
        void RefreshVolatileCells();
        void CopyDefinedName(string name, string newName, IWorksheet3 source, IWorksheet3 target);
        /// <summary>
        /// Unlike ICalcEngine.ParseFormula, returns string text, and validate and strict default to
        /// false.
        /// </summary>
        string ParseFormula(string formula, IntPair cell, bool isR1C1, bool localized, bool validate = false, bool strict = false);
        void ResetCache();
        void InvalidateCalc();
        /// <summary>
        /// Returns an array of lists, each slot holding one list of FormulaCell2.
        /// </summary>
        List<FormulaCell2>[] GetDependencyLevels();
        Dictionary<int, Dictionary<string, HashSet<string>>> GetReferencedNames();
        void ShiftReferences(int[] indexes);
        int GetObjectId(object item);
        string ReplaceFormulaText(string formula, IReadOnlyDictionary<string, string> replacements, bool isR1C1, bool localized);
        void RegisterListener(object listener);
        /// <summary>
        /// The result is IDisposable, so a using block calls Dispose when it is left, even by an
        /// exception.
        /// </summary>
        IDisposable CreateCalcScope(bool suspend, bool recalc);
        void ResetThreadState();
        void SetCalcOptions(bool enabled, bool recalc);
        bool IterativeCalculations { get; set; }
        void ia();
        void eb();
    }
}
