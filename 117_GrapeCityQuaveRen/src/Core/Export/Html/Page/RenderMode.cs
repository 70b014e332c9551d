/*
 * Enumerates two render modes, Galley and Paginated; Galley is the zero default.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	public enum RenderMode
	{
		Galley,
		Paginated
	}
}
