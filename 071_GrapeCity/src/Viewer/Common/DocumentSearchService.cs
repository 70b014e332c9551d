/*
 * Searches the document when it implements ISearchableDocument and hands the results to the
 * handler synchronously, within the same call. Other documents, including null, or a null result
 * yield an empty array instead.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
    public sealed class DocumentSearchService:ISearchService
    {
        public void Find(DocumentModel document, FindOptions findOptions, SearchResult startFrom, int maxCount, 
            Action<DocumentModel, IEnumerable<SearchResult>> handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            var results = (document as ISearchableDocument)?.Find(findOptions, startFrom);
            
            handler(document, results ?? new SearchResult[0]);
        }
    }
}
