/*
 * Internal filter contract: applies a filter to a field, or a value filter over an array of layout
 * nodes passed with a separate count.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal interface IPivotTableFilter
    {
        void Apply(PivotField pivotField, PivotFilter pivotFilter);

        bool ApplyValueFiler(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count);
    }
}
