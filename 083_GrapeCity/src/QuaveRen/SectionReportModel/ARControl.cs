
namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Defines the procedure(s) that will handle a control event.
	/// </summary>
	public delegate void ARControlEventHandler(object sender, ARControlEventArgs e);
}
