/*
 * Searches a document starting from a given result, with a maxCount limit, and passes the document
 * and its results to a callback.
 */
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
	public interface ISearchService
	{
		void Find(DocumentModel document, 
			      FindOptions findOptions, 
				  SearchResult startFrom,
				  int maxCount,
				  Action<DocumentModel, IEnumerable<SearchResult>> handler);
	}
}
