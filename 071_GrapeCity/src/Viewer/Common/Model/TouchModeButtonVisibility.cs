/*
 * Touch mode button visibility; Hidden is 0, the default.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public enum TouchModeButtonVisibility
	{
		Hidden,
		Auto
	}
}
