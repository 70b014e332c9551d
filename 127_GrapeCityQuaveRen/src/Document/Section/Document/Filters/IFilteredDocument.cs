using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	/// <summary>
	/// Represents a filtered document.
	/// </summary>
	public interface IFilteredDocument
	{
		/// <summary>
		/// Gets the collection of pages in the document.
		/// </summary>
		/// <value>An enumerable collection of <see cref="IFilteredPage"/> objects.</value>
		IEnumerable<IFilteredPage> Pages { get; }

		/// <summary>
		/// Gets the number of pages in the document.
		/// </summary>
		/// <value>The number of pages.</value>
		int PagesCount { get; }
	}
}
