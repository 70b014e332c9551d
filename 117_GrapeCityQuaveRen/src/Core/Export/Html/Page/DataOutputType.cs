/*
 * Enumerates two data output kinds, None and Stream; None is the zero default.
 */
namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	public enum DataOutputType
	{
		None,
		Stream
	}
}
