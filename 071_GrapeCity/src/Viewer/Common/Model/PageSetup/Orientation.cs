/*
 * Page orientation: Portrait is 0, Landscape 1.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum Orientation
	{
		Portrait = 0,
		Landscape = 1
	}
}
