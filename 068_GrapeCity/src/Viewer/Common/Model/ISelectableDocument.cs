/*
 * Selects items in a rectangle on a page, optionally appending, with clearing and
 * current-selection access.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public interface ISelectableDocument
    {
        void SelectItems(int pageIndex, Rect frame, bool append);
        void ClearSelection();
        DocumentSelection CurrentSelection { get; }
    }
}
