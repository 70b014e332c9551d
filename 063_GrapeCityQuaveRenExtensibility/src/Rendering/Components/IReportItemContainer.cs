namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a ReportItem container for layouting.
	/// </summary>
	public interface IReportItemContainer
	{
		/// <summary>
		/// Returns child ReportItems.
		/// </summary>
		System.Collections.Generic.IEnumerable<IReportItem> ReportItems { get; }
	}
}
