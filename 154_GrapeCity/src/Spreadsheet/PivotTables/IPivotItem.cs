/*
 * One item of a pivot field: its visibility, detail state, caption, source name and label range,
 * plus a formula for calculated items. An item can be deleted or drilled to another item by name.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotItem
    {
        bool ShowDetail { get; set; }

        IPivotField Field { get; }

        bool Visible { get; set; }

        int Index { get; }

        string Caption { get; set; }

        string SourceName { get; }

        bool IsCalculated { get; }

        string Formula { get; set; }

        IRange LabelRange { get; }

        void Delete();

        void DrillTo(string pivotItemName);
    }
}
