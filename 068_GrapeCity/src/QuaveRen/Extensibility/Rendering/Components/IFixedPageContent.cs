using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents content of a fixed page that contains a collection of pages.
	/// </summary>
	public interface IFixedPageContent : IDocumentMapItem, ISectionRegion
	{
		/// <summary>
		/// Gets collection of pages for the given content.
		/// </summary>
		IEnumerable<IPage> Pages { get; }
	}
}
