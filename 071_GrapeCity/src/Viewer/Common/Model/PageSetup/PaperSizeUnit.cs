/*
 * Paper size units: US is 0, Metric 1.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PaperSizeUnit
	{
		US = 0,
		Metric = 1
	}
}
