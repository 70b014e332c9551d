/*
 * Chooses US or metric paper size units; an unset value is US, which is zero.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PaperSizeUnit
	{
		US,
		Metric,
	}
}
