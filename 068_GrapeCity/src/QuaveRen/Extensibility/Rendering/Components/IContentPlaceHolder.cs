namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a ContentPlaceHolder element that cotains the report items (reportitems) in a report item object.
	/// </summary>
	public interface IContentPlaceHolder : IReportItemContainer, IReportItem
	{
		/// <summary>
		/// Gets a value indicating whether the section of report  is consuming the white space of the report.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
