namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Represents a legend range.
	/// </summary>
	public class LegendRangeOption
	{
		/// <summary>
		/// Gets or sets the title of the legend range.
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// Gets or sets the final value in the range.
		/// </summary>
		public double To { get; set; }
	}
}
