/*
 * Draws the designer grid either as dots or as lines.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum GridMode
	{
		Dots,
		Lines
	}
}
