/*
 * Horizontal text alignment: left, center or right.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public enum TextAlign
	{
		Left,
		Center,
		Right
	}
}
