using System;
using GrapeCity.Viewer.Common.Model;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Service that searches documents.
	/// </summary>
	public interface ISearchService
	{
		/// <summary>
		/// Searches the document and passes found results to the handler.
		/// </summary>
		void Find(DocumentModel document, FindOptions findOptions, SearchResult startFrom, int maxCount, Action<DocumentModel, IEnumerable<SearchResult>> handler);
	}
}
