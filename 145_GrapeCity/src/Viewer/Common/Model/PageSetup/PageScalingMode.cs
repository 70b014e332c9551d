/*
 * Page scaling options against the printable area; None is zero and therefore the default value.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PageScalingMode
	{
		None,
		FitToPrintableArea,
		ShrinkToPrintableArea,
		MultiplePages,
		Booklet
	}
}
