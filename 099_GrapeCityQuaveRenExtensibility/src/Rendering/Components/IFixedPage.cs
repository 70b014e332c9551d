using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a fixed page report item.
	/// </summary>
	public interface IFixedPage : IReportItem
	{
		/// <summary>
		/// Gets the contents of the fixed page.
		/// </summary>
		ICollection<IFixedPageContent> Contents { get; }

		/// <summary>
		/// Gets the style of the page with the specified index.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>The style of the page.</returns>
		IStyle GetStyle(int pageIndex);
	}
}
