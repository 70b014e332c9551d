/*
 * Internal source holding SlicerCache objects, with add, remove, a count and a position indexer.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    internal interface ISlicerCacheSource
    {
        void AddSlicerCache(SlicerCache slicerCache);

        void RemoveSlicerCache(SlicerCache slicerCache);

        int Count { get; }

        SlicerCache this[int index] { get; }
    }
}
