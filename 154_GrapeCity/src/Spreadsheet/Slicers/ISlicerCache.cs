/*
 * Public contract for the cache behind slicers: its items (all and visible), the slicers sharing
 * it, and its source, table, sort and cross-filter settings. It also offers calls that clear
 * filters or delete it.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicerCache
    {
        ISlicerItems SlicerItems { get; }

        ISlicers Slicers { get; }

        string SourceName { get; }

        string Name { get; set; }

        bool RequireManualUpdate { get; set; }

        bool List { get; }

        int Index { get; }

        bool FilterCleared { get; }

        SlicerCrossFilterType CrossFilterType { get; set; }

        ITable ListObject { get; }

        SlicerSort SortItems { get; set; }

        ISlicerItems VisibleSlicerItems { get; }

        void ClearAllFilters();

        void ClearDateFilter();

        void ClearManualFilter();

        void Delete();
    }
}
