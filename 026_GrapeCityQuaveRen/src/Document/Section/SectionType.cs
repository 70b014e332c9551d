namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Kind of report section that produced a part of a page (section report model, layout and
	/// the page's section markers). None and Unknown mark layout pieces that no section owns.
	/// </summary>
	public enum SectionType
	{
		ReportHeader,
		ReportFooter,
		PageHeader,
		PageFooter,
		GroupHeader,
		GroupFooter,
		Detail,
		None,
		Unknown
	}
}
