/*
 * Page access by index, with a page count that can be null.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public interface IPageDocument
    {
        int? PageCount { get; }

        DocumentModel.IPage GetPage(int pageIndex);
    }
}
