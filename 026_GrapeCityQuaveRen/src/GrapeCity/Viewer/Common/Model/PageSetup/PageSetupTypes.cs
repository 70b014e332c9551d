/*
 * Page setup enums for printing: orientation, how pages are scaled onto paper, the order pages are
 * laid out in, and US versus metric paper units.
 */
namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	#region Orientation
	public enum Orientation
	{
		Portrait	= 0,
		Landscape	= 1,
	}
	#endregion
	#region PageScalingMode
	public enum PageScalingMode
	{
		None					= 0,
		FitToPrintableArea		= 1,
		ShrinkToPrintableArea	= 2,
		MultiplePages			= 3,
		Booklet					= 4,
	}
	#endregion
	#region PagesOrder
	public enum PagesOrder
	{
		Horizontal			= 0,
		HorizontalReversed	= 1,
		Vertical			= 2,
		VerticalReversed	= 3,
	}
	#endregion
	#region PaperSizeUnit
	public enum PaperSizeUnit
	{
		US		= 0,
		Metric	= 1,
	}
	#endregion
}
