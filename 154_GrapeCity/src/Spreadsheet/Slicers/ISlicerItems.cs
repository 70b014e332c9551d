/*
 * Slicer items by position or name. Select takes an index list or a start-end range, and
 * TerminateBatching's applyFilter defaults to true.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicerItems
    {
        int Count { get; }

        ISlicerItem this[int index] { get; }

        ISlicerItem this[string name] { get; }

        ISlicerItem Range(params string[] names);

        void Select(params int[] indexes);

        void Select(int start, int end, bool reverse = false);

        void InitializeBatching();

        void TerminateBatching(bool applyFilter = true);
    }
}
