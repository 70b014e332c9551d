/*
 * Read-only view of one slicer item's caption, name, value and source names; only Selected is
 * settable.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicerItem
    {
        string Caption { get; }

        bool Selected { get; set; }

        bool HasData { get; }

        string Name { get; }

        string Value { get; }

        string SourceNameStandard { get; }

        string SourceName { get; }
    }
}
