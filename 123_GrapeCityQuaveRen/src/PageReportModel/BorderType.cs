namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Side of a report item's border, as the renderers read its style, width and colour.
	/// </summary>
	public enum BorderType
	{
		Top,
		Left,
		Right,
		Bottom
	}
}
