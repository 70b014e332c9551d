/*
 * Holds the shared twips-per-inch factor, 1440, as a float constant.
 */
namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public class Constants
	{
		public const float TWIPSPERINCH = (float)1440;
	}
}
