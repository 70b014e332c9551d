/*
 * Searches a document from a start result with a maximum count, and passes the results with the
 * document to a callback.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    public interface ISearchService
    {
        void Find(DocumentModel document, FindOptions findOptions, SearchResult startFrom, int maxCount, Action<DocumentModel, IEnumerable<SearchResult>> handler);
    }
}
