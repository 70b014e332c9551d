/*
 * Returns one page of the document by its page index.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public interface IPageDocument
	{
		DocumentModel.IPage GetPage(int pageIndex);
	}
}
