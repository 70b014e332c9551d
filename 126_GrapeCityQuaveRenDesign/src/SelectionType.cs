/*
 * Kind of designer element involved in a change, passed to OnLayoutChanging.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum SelectionType
	{
		Report,
		ReportSection,
		PageSection,
		GroupSection,
		Section,
		Control
	}
}
