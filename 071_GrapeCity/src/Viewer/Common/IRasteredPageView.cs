/*
 * Gives a rastered page view's resolution as a Point.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IRasteredPageView
	{
		Point Resolution { get; }
	}
}
