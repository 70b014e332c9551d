/*
 * Selects items in a frame on a page, either appending or replacing, and clears or reads the
 * selection.
 */
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.Viewer.Common.Model
{
	public interface ISelectableDocument
	{
        void SelectItems(int pageIndex, Rect frame, bool append);

		void ClearSelection();

		DocumentSelection CurrentSelection { get; }
	}
}
