/*
 * Public view of one pivot field. It groups the field's identity (name, source name, caption,
 * index), its orientation and layout options, its items and filters, and its sort order. It also
 * carries subtotal and calculation settings, and the formula used by calculated fields.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotField
    {
        string Name { get; }

        string SourceName { get; }

        string Caption { get; set; }

        /// <summary>
        /// Position can be set while Index is read-only, so a field is reordered through Position.
        /// </summary>
        int Position { get; set; }

        int Index { get; }

        bool LayoutBlankLine { get; set; }

        PivotFieldOrientation Orientation { get; set; }

        PivotFieldDataType DataType { get; }

        IPivotTable PivotTable { get; }

        IPivotItems PivotItems { get; }

        IPivotItems HiddenItems { get; }

        FieldSortType AutoSortOrder { get; set; }

        IPivotFilters PivotFilters { get; }

        /// <summary>
        /// BaseField and BaseItem are read-only here; they change through SetBaseField and
        /// SetBaseItem by name, or through the previous and next item methods.
        /// </summary>
        IPivotField BaseField { get; }

        IPivotItem BaseItem { get; }

        void SetBaseField(string fieldName);

        void SetBaseItem(string itemName);

        void UsePreviousItemAsBase();

        void UseNextItemAsBase();

        PivotFieldCalculation Calculation { get; set; }

        ConsolidationFunction Function { get; set; }

        string NumberFormat { get; set; }

        void AutoGroup();

        void ClearAllFilters();

        void ClearLabelFilters();

        void ClearManualFilter();

        void ClearValueFilters();

        bool ShowDetail { get; set; }

        IPivotItems VisibleItems { get; }

        IPivotField ChildField { get; }

        IPivotField ParentField { get; }

        int GroupLevel { get; }

        /// <summary>
        /// Subtotals uses the same [Flags] type as Function, so several subtotal functions can be
        /// combined in one value.
        /// </summary>
        ConsolidationFunction Subtotals { get; set; }

        string SubtotalName { get; set; }

        int TotalLevels { get; }

        ICalculatedItems CalculatedItems { get; }

        bool IsCalculated { get; }

        string Formula { get; set; }

        bool IncludeNewItemsInFilter { get; set; }

        string AutoSortField { get; set; }

        bool RepeatLabels { get; set; }

        bool ShowAllItems { get; set; }

        LayoutFormType LayoutForm { get; set; }

        bool LayoutCompactRow { get; set; }

        SubtotalLocationType LayoutSubtotalLocation { get; set; }

        void Delete();

        bool EnableMultiplePageItems { get; set; }
    }
}
