/*
 * Zoom modes: free zoom, or fitting width, page, or grid; Free is zero and the default value.
 */
namespace GrapeCity.Viewer.Common.Model
{
	public enum ZoomMode
	{
		Free,
		FitWidth,
		FitPage,
		FitGrid
	}
}
