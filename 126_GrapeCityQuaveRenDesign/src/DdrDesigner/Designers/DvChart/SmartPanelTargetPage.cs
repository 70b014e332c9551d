/*
 * Names the four smart panel pages that a caller can target.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal enum SmartPanelTargetPage
	{
		HomePage,
		ActionPage,
		FiltersPage,
		EncodingActionPage
	}
}
