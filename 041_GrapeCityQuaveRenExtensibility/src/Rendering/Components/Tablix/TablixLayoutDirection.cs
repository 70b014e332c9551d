/*
 * Layout direction read by ITablix.LayoutDirection: either LTR or RTL.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public enum TablixLayoutDirection
	{
		LTR,
		RTL
	}
}
