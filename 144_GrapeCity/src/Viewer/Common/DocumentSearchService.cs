/*
 * Runs a search synchronously and hands the results to the callback before returning; a document
 * that does not implement ISearchableDocument yields an empty result.
 */
using System;
using System.Collections.Generic;

using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
  public sealed class DocumentSearchService : ISearchService
  {
    public void Find(DocumentModel document, FindOptions findOptions, SearchResult startFrom, int maxCount, Action<DocumentModel, IEnumerable<SearchResult>> handler)
    {
      if (handler == null)
        throw new ArgumentNullException("handler");

      var sd = document as ISearchableDocument;
      var result  = sd == null ? new SearchResult[0] : sd.Find(findOptions, startFrom);
      handler(document, result);
    }
  }
}
