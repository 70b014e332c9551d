/*
 * Layout change kinds reported to OnLayoutChanged and OnLayoutChanging, covering controls,
 * sections and the whole report.
 */
namespace GrapeCity.QuaveRen.Design
{
	public enum LayoutChangeType
	{
		ControlAdd,
		ControlDelete,
		ControlMove,
		ControlSize,
		ControlZOrder,
		SectionAdd,
		SectionSize,
		SectionDelete,
		SectionMove,
		ReportClear,
		ReportLoad,
		ReportSize
	}
}
