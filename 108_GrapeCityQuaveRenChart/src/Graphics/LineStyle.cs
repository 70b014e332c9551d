/*
 * Dash patterns for lines, with None at zero and Solid at one, followed by dash and dot patterns.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public enum LineStyle
	{
		None = 0,
		Solid = 1,
		Dash = 2,
		Dot = 3,
		DashDot = 4,
		DashDotDot = 5
	}
}
