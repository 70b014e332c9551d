/*
 * Selects how a backdrop is filled: transparent, solid, gradient, pattern or picture.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public enum BackdropStyle
	{
		Transparent,
		Solid, 
		Gradient,
		Pattern,
		Picture
	}
}
