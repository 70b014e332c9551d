using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a PageSection.
	/// </summary>
	public interface IPageSection
	{
		/// <summary>
		/// Gets a value that specifies whether or not this PageSection object prints on the first page.
		/// </summary>
		bool PrintOnFirstPage { get; }

		/// <summary>
		/// Gets an expression that is the height of this PageSection object.
		/// </summary>
		Length Height { get; }

		/// <summary>
		/// Gets a value that specifies whether or not this PageSection object prints on the last page.
		/// </summary>
		bool PrintOnLastPage { get; }

		/// <summary>
		/// Gets an Independent Style object that represents the styles of the PageSection object.
		/// </summary>
		IStyle Style { get; }

		/// <summary>
		/// Gets the parent object for this PageSection object.
		/// </summary>
		IReport Parent { get; }
	}
}
