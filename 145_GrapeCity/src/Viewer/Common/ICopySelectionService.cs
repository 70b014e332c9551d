/*
 * Copies a document selection, or a given string, to the clipboard.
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
