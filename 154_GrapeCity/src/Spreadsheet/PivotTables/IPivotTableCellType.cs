/*
 * A cell type tied to one pivot table, carrying a settable hierarchy level.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotTableCellType : ICellType
    {
        IPivotTable PivotTable { get; }
        int HierarchyLevel { get; set; }
    }
}
