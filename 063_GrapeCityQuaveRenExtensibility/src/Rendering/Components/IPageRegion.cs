namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines family of report items must be rendered within single page, helps to split report pages appropriete way if any.
	/// </summary>
	public interface IPageRegion : IReportItem
	{
		/// <summary>
		/// Gets a value indicating that new page is started with this report item.
		/// </summary> 
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating that new page is finished with this report item.
		/// </summary>
		bool PageBreakAtEnd { get; }
	}

}
