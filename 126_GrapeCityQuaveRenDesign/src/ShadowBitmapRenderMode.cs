/*
 * Chooses whether a shadow bitmap is drawn or erased.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum ShadowBitmapRenderMode
	{
		Shadow,
		Erase
	}
}
