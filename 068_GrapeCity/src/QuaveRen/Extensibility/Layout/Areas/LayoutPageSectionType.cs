namespace GrapeCity.QuaveRen.Extensibility.Layout.Areas
{
	/// <summary>
	/// Specifies the page-level section of page layout.
	/// </summary>
	public enum LayoutPageSectionType : byte
	{
		/// <summary>
		/// Page header section.
		/// </summary>
		SectionHeader = 0,

		/// <summary>
		/// Page body section.
		/// </summary>
		SectionBody = 1,

		/// <summary>
		/// Page footer section.
		/// </summary>
		SectionFooter = 2
	}
}
