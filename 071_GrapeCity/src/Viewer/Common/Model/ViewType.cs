/*
 * View layout: a single page, multiple pages, or continuous.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public enum ViewType
	{
		SinglePage = 0,
        MultiPage = 1,
		Continuous = 2
	}
}
