namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a ReportItem collection.
	/// </summary>
	public interface IReportItemContainer 
	{
		/// <summary>
		/// ReportItems collection.
		/// </summary>
		IReadOnlyReportItemCollection ReportItems{get;}
	}
}
