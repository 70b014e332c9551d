/*
 * Copies a document selection, or a plain text string, to the clipboard.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    public interface ICopySelectionService
    {
        void CopySelection(DocumentSelection selection);
        void CopyToClipBoard(string text);
    }
}
