/*
 * Pivot field settings: orientation and position, drag permissions, layout, subtotals, calculation
 * relative to a base field and item, name, number format, formula and function, plus sorting,
 * calculated items, items, filters and ways to clear filters.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IPivotField
  {
    bool AllItemsVisible { get; }
    string AutoSortField { get; }
    /// <summary>
    /// AutoSortOrder is nullable, matching AutoSort, which takes a nullable order and a field that
    /// defaults to null.
    /// </summary>
    SortOrder? AutoSortOrder { get; }
    string BaseField { get; set; }
    string BaseItem { get; set; }
    PivotFieldCalculation Calculation { get; set; }
    int CurrentPage { get; set; }
    bool DragToColumn { get; set; }
    bool DragToData { get; set; }
    bool DragToHide { get; set; }
    bool DragToPage { get; set; }
    bool DragToRow { get; set; }
    bool EnableMultiplePageItems { get; set; }
    string Formula { get; set; }
    ConsolidationFunction Function { get; set; }
    bool LayoutBlankLine { get; set; }
    bool LayoutCompactRow { get; set; }
    LayoutFormType LayoutForm { get; set; }
    SubtotalLocationType LayoutSubtotalLocation { get; set; }
    string Name { get; set; }
    string NumberFormat { get; set; }
    PivotFieldOrientation Orientation { get; set; }
    int Position { get; set; }
    bool RepeatLabels { get; set; }
    bool ShowAllItems { get; set; }
    string SourceName { get; }
    SubtotalType Subtotals { get; set; }
    void AutoSort(SortOrder? order, string field = null);
    /// <summary>
    /// CalculatedItems is a method, unlike PivotItems and PivotFilters, which are properties.
    /// </summary>
    ICalculatedItems CalculatedItems();
    void ClearAllFilters();
    void ClearManualFilter();
    IPivotItems PivotItems { get; }
    IPivotFilters PivotFilters { get; }
    void ClearLabelFilter();
    void ClearValueFilter();
  }
}
