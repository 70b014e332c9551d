using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a fixed page data region.
	/// </summary>
	public interface IFixedPage : IDataRegion
	{
		/// <summary>
		/// Gets the contents of the fixed page.
		/// </summary>
		IList<IFixedPageContent> Contents { get; }

		/// <summary>
		/// Gets the style of the page with the specified index.
		/// </summary>
		/// <param name="pageIndex">Page index.</param>
		/// <returns>Page style.</returns>
		IStyle GetStyle(int pageIndex);
	}
}
