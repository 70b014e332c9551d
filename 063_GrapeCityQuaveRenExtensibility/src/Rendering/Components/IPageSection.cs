namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	/// <summary>
	/// Defines page header / page footer to be layout at the page / on specific pages within appropriete band.
	/// </summary>
	public interface IPageSection : IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether current page is printed on first page.
		/// </summary>
		bool PrintOnFirstPage { get; }

		/// <summary>
		/// Gets the name of the report item having a fixed height.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length Height { get; }

		/// <summary>
		/// Gets a value indicating whether current page is printed on last page.
		/// </summary>
		bool PrintOnLastPage { get; }

		/// <summary>
		/// Gets the style information for the report item.
		/// </summary>
		IStyle Style { get; }
	}
}
