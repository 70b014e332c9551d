namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies picture alignment, only applicable when <see cref="SectionReportModel.SizeModes.Clip"/> is selected for the <see cref="Picture.SizeMode"/> property.
	/// </summary>
	public enum PictureAlignment
	{
		/// <summary>
		/// Align to the top left of the report item.
		/// </summary>
		TopLeft,

		/// <summary>
		/// Align to the top right of the report item.
		/// </summary>
		TopRight,

		/// <summary>
		/// Align to the center of the report item.
		/// </summary>
		Center,

		/// <summary>
		/// Align to the bottom left of the report item.
		/// </summary>
		BottomLeft,

		/// <summary>
		/// Align to the bottom right of the report item.
		/// </summary>
		BottomRight,
	}
}
