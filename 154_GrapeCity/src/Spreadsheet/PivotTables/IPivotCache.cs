/*
 * Cached pivot source data that builds pivot tables at a destination range and can be refreshed,
 * either on demand or when the file opens.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotCache
    {
        bool RefreshOnFileOpen { get; set; }

        IPivotTable CreatePivotTable(IRange tableDestination, string tableName = null);

        void Refresh();
    }
}
