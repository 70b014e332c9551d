/*
 * Chooses anti-aliasing: Auto, none, graphics only, text only, or both.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	public enum AntiAliasMode
	{
		Auto,
		None,
		Graphics,
		Text,
		Both
	}
}
