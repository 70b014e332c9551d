/*
 * Holds the validation rules of one Worksheet4, each rule covering a set of CellRange4 areas.
 * Rules are added or set by type, error style, operator and two formulas, found by exact or
 * containing ranges, and removed by range. Row, column and cell insertions and deletions, merged
 * ranges and copies into a target collection also go through the collection. As an IAutoFilterHost
 * it supplies a used range as well.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface DataValidationCollection : IAutoFilterHost
    {
        Worksheet4 Sheet { get; }
        bool IsDirty { get; set; }
        int Order { get; set; }
        int Version { get; set; }
        IList<DataValidation3> Rules { get; }

        /// <summary>
        /// AddRule and SetRule take identical argument lists, with formula1 and formula2 as untyped
        /// objects.
        /// </summary>
        void AddRule(ValidationType type, ErrorStyle errorStyle, ValidationOperator2 op, object formula1, object formula2, IEnumerable<CellRange4> ranges);
        void SetRule(ValidationType type, ErrorStyle errorStyle, ValidationOperator2 op, object formula1, object formula2, IEnumerable<CellRange4> ranges);
        void RemoveRanges(IEnumerable<CellRange4> ranges);
        DataValidation3 FindExactRule(IEnumerable<CellRange4> ranges);
        DataValidation3 FindRuleContaining(IEnumerable<CellRange4> ranges);
        void InsertRows(int index, int count);
        void DeleteRows(int index, int count);
        void InsertColumns(int index, int count);
        void DeleteColumns(int index, int count);
        void RefreshDependents(NameRegistry names, CellRange4 source, int row, int column, DataValidationCollection target);
        void RefreshCopiedRange(NameRegistry names, CellRange4 source, CellRange4 destination, DataValidationCollection target);
        void RefreshCopiedRange(NameRegistry names, CellRange4 source, int row, int column, DataValidationCollection target);
        bool InsertCells(int row, int column, int rowCount, int columnCount, bool flag);
        bool DeleteCells(int row, int column, int rowCount, int columnCount, bool flag);
        void ResetMergedRanges(IEnumerable<CellRange4> ranges);
        bool Overlaps(IEnumerable<CellRange4> ranges);
        bool IsSingleRule(IEnumerable<CellRange4> ranges);

        /// <summary>
        /// Returns a ValidationCollection for the given sheet, a different type from this
        /// interface.
        /// </summary>
        ValidationCollection CloneForSheet(Worksheet4 sheet);
    }
}
