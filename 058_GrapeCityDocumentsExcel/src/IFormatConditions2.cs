/*
 * Contract for a sheet's conditional formatting. It holds rules, picks rule indexes for row and
 * column spans, and resolves a cell's format from rules and a supplied value. It follows sheet
 * edits through the Notify members, including copies and moves into another IFormatConditions2.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface IFormatConditions2 : IAutoFilterHost
    {
        /// <summary>
        /// Rules and VisibleRules are two separate lists of the same rule type.
        /// </summary>
        System.Collections.Generic.IList<ConditionalFormatRule2> Rules { get; }
        System.Collections.Generic.IList<ConditionalFormatRule2> VisibleRules { get; }
        Worksheet4 Worksheet { get; set; }

        BorderCollections GetBorderRules(CellRange4 range, RunList<int> styles, System.Collections.Generic.IList<CellRange4> ranges);
        SegmentSet<int> GetRuleIndexes(System.Collections.Generic.IList<IndexSpan> rows, System.Collections.Generic.IList<IndexSpan> columns);
        /// <summary>
        /// Takes the cell value as a parameter, so the caller supplies it; GetCellFormat below
        /// needs only the position.
        /// </summary>
        ConditionalFormatRule GetCellFormatFromRules(System.Collections.Generic.IList<int> ruleIndexes, int row, int column, object value);
        ConditionalFormatRule GetCellFormat(int row, int column);

        void RemoveRulesIn(System.Collections.Generic.IEnumerable<CellRange4> ranges);
        void NotifyRowsInserted(int row, int count);
        void NotifyRowsDeleted(int row, int count);
        void NotifyColumnsInserted(int column, int count);
        void NotifyColumnsDeleted(int column, int count);
        void NotifyRangeInserted(int row, int column, int rowCount, int columnCount, bool shiftDown);
        void NotifyRangeDeleted(int row, int column, int rowCount, int columnCount, bool shiftUp);
        void MarkDirty(int row, int column, int rowCount, int columnCount);
        /// <summary>
        /// The copy and move notifications carry a NameRegistry and a target collection, which may
        /// belong to another sheet.
        /// </summary>
        void NotifyRangeCopied(NameRegistry names, CellRange4 source, int row, int column, IFormatConditions2 target);
        void NotifyRangeMoved(NameRegistry names, CellRange4 source, CellRange4 destination, IFormatConditions2 target);
        void NotifyRangeMovedTo(NameRegistry names, CellRange4 source, int row, int column, IFormatConditions2 target);
        void SplitRuleRanges(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        /// <summary>
        /// Returns the concrete SheetConditionalFormats type.
        /// </summary>
        SheetConditionalFormats CloneFor(Worksheet4 sheet);
    }
}
