/*
 * Abstract base with only a protected constructor, so it is used by derivation.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class ElementBase
	{
		protected ElementBase()
		{
		}
	}
}
