/*
 * Slicer collection by position or name. Add's position and size default to -1, and its name and
 * caption to null.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicers
    {
        int Count { get; }

        ISlicer this[int index] { get; }

        ISlicer this[string name] { get; }

        ISlicer Add(IWorksheet worksheet, string name = null, string caption = null, int x = -1, int y = -1, int width = -1, int height = -1);
    }
}
