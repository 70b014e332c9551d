using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout.Areas
{
	/// <summary>
	/// Defines the section where the <see cref="IPageRegion"/> will be put in.
	/// </summary>
	public enum LayoutPageSectionType : byte
	{
		/// <summary>
		/// A section header.
		/// </summary>
		SectionHeader = 0,
		/// <summary>
		/// A section body.
		/// </summary>
		SectionBody = 1,
		/// <summary>
		/// A section footer.
		/// </summary>
		SectionFooter = 2
	}
}
