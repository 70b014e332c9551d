namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// The flat report explorer's tree: the generic explorer, which its container (FlatReportExplorer)
	/// gives the flat panel's colours and icon inversion.
	/// </summary>
	internal sealed class FlatExplorer : GenericExplorer
	{
	}
}
