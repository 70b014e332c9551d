using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
	using GrapeCity.QuaveRen.Document.Internal;

	/// <summary>
	/// Provides filter methods for filtering document through rules
	/// </summary>
	public static class FilteredDocumentFactory
	{
		///<overloads>
		/// Used for creation an IFilteredDocument document instance.
		///</overloads>

		/// <summary>
		/// Creates the filtered document where <see cref="IFilteredDocument.PageCount"/> was set to accord with pageRange
		/// </summary>
		/// <param name="document">Source document to filter</param>
		/// <param name="range">Page Range</param>
		public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range)
		{
			// Filters without a pages map.
			return FilterByPageRange(document, range, null);
		}
		
		/// <summary>
		/// Creates the filtered document from source document. Filtered document will contain only the ones from the source document that fit into page range
		/// </summary>
		/// <param name="document">Source document</param>
		/// <param name="range">Range of pages used in filtering</param>
		/// <param name="pagesMap">A dictionary with ranges of pages</param>
		public static IFilteredDocument FilterByPageRange(this IFilteredDocument document, string range, IDictionary<int, int> pagesMap)
		{
			// The range string is passed unchanged to the wrapper along with the optional map.
			return new RangeFilteredDocument(document, range, pagesMap);
		}

		///<overloads>
		/// Used for convert <see cref="GrapeCity.QuaveRen.Document.SectionDocument"/> document instance
		/// to document instance that implements <see cref="IFilteredDocument"/> interface.
		///</overloads>

		/// <summary>
		/// Creates wrapper around <see cref="GrapeCity.QuaveRen.Document.SectionDocument"/> document instance.
		/// </summary>
		public static IFilteredDocument ConvertToFilteredDocument(this GrapeCity.QuaveRen.Document.SectionDocument document)
		{
			// Wraps the section document so it can be passed to the filter methods above.
			return new SectionFilteredDocument(document);
		}

		/// <summary>
		/// Creates wrapper around <see cref="GrapeCity.QuaveRen.Core.Document.Page"/> document instance.
		/// </summary>
		public static IFilteredPage ConvertToFilteredPage(this GrapeCity.QuaveRen.Core.Document.Page page)
		{
			// Passes Guid.Empty, so every page wrapped through this method gets the same Guid
			// value.
			return new FilteredPage(page, System.Guid.Empty);
		}
	}
}
