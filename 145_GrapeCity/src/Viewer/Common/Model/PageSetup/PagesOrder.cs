/*
 * Four page ordering directions, each with a reversed variant; Horizontal is zero and the default.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PagesOrder
	{
		Horizontal,
		HorizontalReversed,
		Vertical,
		VerticalReversed
	}
}
