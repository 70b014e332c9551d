namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// What a report is rendered for: paginated viewing or PDF export (written from its callers in
	/// the page renderer).
	/// </summary>
	public enum ViewerType
	{
		Pagination,
		PdfExport
	}
}
