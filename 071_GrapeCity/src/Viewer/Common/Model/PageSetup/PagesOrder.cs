/*
 * Page ordering, horizontal or vertical, each with a reversed variant.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	public enum PagesOrder
	{
		Horizontal = 0,
		HorizontalReversed = 1,
		Vertical = 2,
		VerticalReversed = 3
	}
}
