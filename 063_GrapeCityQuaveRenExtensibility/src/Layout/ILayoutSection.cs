namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents a section area of a layout page.
	/// </summary>
	public interface ILayoutSection : ILayoutArea
	{
		/// <summary>
		/// Gets the report of the section.
		/// </summary>
		IReport Report { get; }

		/// <summary>
		/// Gets the type of the section.
		/// </summary>
		LayoutPageSectionType SectionType { get; }
	}
}
