/*
 * Page scaling modes with explicit values, from None at 0 to Booklet at 4.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PageScalingMode
	{
		None = 0,
		FitToPrintableArea = 1,
		ShrinkToPrintableArea = 2,
		MultiplePages = 3,
		Booklet = 4
	}
}
