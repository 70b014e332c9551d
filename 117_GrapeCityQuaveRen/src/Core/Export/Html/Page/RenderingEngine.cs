namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	/// <summary>
	/// Enumerates two rendering engines, Html and Mixed; Html is the zero default.
	/// </summary>
	public enum RenderingEngine
	{
		Html,
		Mixed
	}
}
