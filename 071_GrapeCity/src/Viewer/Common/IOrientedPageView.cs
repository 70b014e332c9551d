/*
 * A page view's orientation, nullable so that a view can report none.
 */
using Page = GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.Viewer.Common
{
	public interface IOrientedPageView
	{
		Page.Orientation? Orientation { get; }

	}
}
