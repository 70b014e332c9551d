/*
 * A document that selects items in a rectangle on one page, exposes the current selection and
 * clears it.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public interface ISelectableDocument
    {
        void SelectItems(int pageIndex, Rect frame);

        void ClearSelection();

        DocumentSelection CurrentSelection { get; }
    }

}
