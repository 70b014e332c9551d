/*
 * Outcomes of a find: none, reached the end or beginning of pages, or not found.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	public enum FindStatus
	{
		None,
		EndOfPages,
		BeginningOfPages,
		NotFound
	}
}
