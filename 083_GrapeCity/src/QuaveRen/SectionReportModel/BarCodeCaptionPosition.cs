namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies the possible placements of the bar code caption.
	/// </summary>
	public enum BarCodeCaptionPosition
	{
		/// <summary>
		/// No caption is displayed.
		/// </summary>
		None,
		/// <summary>
		/// Displays the caption above the bar code. 
		/// </summary>
		Above,
		/// <summary>
		/// Displays the caption below the bar code. 
		/// </summary>
		Below,
	}
}
