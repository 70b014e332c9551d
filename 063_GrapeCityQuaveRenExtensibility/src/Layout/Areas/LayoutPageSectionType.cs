namespace GrapeCity.QuaveRen.Extensibility.Layout.Areas
{
	/// <summary>
	/// Specifies the type of a page section.
	/// </summary>
	public enum LayoutPageSectionType : byte
	{
		/// <summary>
		/// Page header.
		/// </summary>
		SectionHeader = 0,

		/// <summary>
		/// Page body.
		/// </summary>
		SectionBody = 1,

		/// <summary>
		/// Page footer.
		/// </summary>
		SectionFooter = 2
	}
}
