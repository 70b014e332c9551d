/*
 * Describes a formula record: referenced ids, reference nodes, sheet names, kind and flags. Its
 * members rename sheets, copy between sheets, and remap ranges or indices in place.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface ITableSpec
    {
        IEnumerable<int> ReferencedIds { get; }
        IEnumerable<CellReference> RefNodes { get; }
        List<SheetRemapper> ExtraRefs { get; }
        List<string> SheetNames { get; }
        bool HasPendingRefs { get; }
        bool IsPlainFormula { get; }
        bool IsLocalOnly { get; }
        bool IsArrayFormula { get; }
        bool IsDynamicArray { get; }
        bool HasMarkedNodes { get; }
        bool HasOpenNodes { get; }
        FormulaContext3 Kind { get; }
        bool HasSubtotal { get; }
        bool HasAggregate { get; }
        string FormulaTextValue { get; }
        bool ReferencesSheet(string sheetName);
        void ReplaceSheetName(string oldName, string newName);
        ITableSpec CopyFor(IWorksheet3 source, IWorksheet3 target);
        bool HasNamedRef(string name);
        /// <summary>
        /// RemapRanges takes ranges keyed by string, an anchor row and column, and row and column
        /// offsets; RemapIndices takes an int-to-int map.
        /// </summary>
        void RemapRanges(Dictionary<string, List<CellRange4>> ranges, int row, int column, int rowOffset, int columnOffset);
        void RemapIndices(Dictionary<int, int> indexes);
    }
}
