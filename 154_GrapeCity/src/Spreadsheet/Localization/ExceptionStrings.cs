/*
 * Holds the keys for localized exception messages, grouped by feature. Each value is a dotted key
 * made of a feature prefix and a message name, not the message text itself.
 */
namespace GrapeCity.Spreadsheet.Localization
{
    internal static class ExceptionStrings
    {
        // Sorts
        public const string SORT_RANGE_IS_INVALID = "Sort.RangeIsInvalid";

        // Tables
        public const string Table_MultiCellArrayFormulaInTable = "Table.MultiCellArrayFormulaInTable";

        public const string Table_IsShifted = "Table.IsShifted";

        public const string Table_OverlapFilter = "Table.OverlapFilter";

        public const string Table_CrossOverSpan = "Table.CrossOverSpan";

        public const string Table_CannotShowTotalsRow = "Table.CannotShowTotalsRow";

        // Filter
        public const string Filter_MoveCellsInFilteredRange = "Filter.MoveCellsInFilteredRange";

        // Clipboard
        public const string Clipboard_PasteNotSameSize = "Clipboard.PasteNotSameSize";

        // Worksheet.
        public const string Worksheet_CellLocked = "Worksheet.CellLocked";

        public const string Worksheet_SetValueOverrideFormula = "Worksheet.SetValueOverrideFormula";

        // MergedCell
        public const string MergedCell_InTable = "MergedCell.InTable";

        public const string MergedCell_CannotDo = "MergedCell.CannotDo";

        // ArrayFormula
        public const string ArrayFormula_CannotChangePart = "AF.ChangePart";
        /// <summary>
        /// Array-formula keys use the short AF prefix rather than the member's name. The key text
        /// therefore cannot be derived from the constant name and must be matched exactly.
        /// </summary>
        public const string ArrayFormula_OverMergedCell = "AF.OverMergedCell";

        // DocumentProperties
        public const string DocumentProperty_InvalidName = "DocumentProperty.InvalidName";

        // Data Table Formula.
        public const string DataTableFormula_CannotChangePart = "DataTableF.ChangePart";
    }
}
