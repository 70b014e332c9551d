/*
 * Collects layout areas whose rendering is put off, grouped by page number, and returns a per-page
 * key for each so the entry can be found later. Pages are held in a concurrent dictionary, but
 * each page's inner dictionary is an ordinary one.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal sealed class DeferredContentStore : IDeferredContents
    {
        private readonly ConcurrentDictionary<int, Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>> content;

        public IDictionary<int, Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>> Content
        {
            get
            {
                return (IDictionary<int, Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>>)this.content;
            }
        }

        public DeferredContentStore()
        {
            content = new ConcurrentDictionary<int, Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>>();
        }

        /// <summary>
        /// Keys are numbered from the page's current count, so the first area on a page gets
        /// "ardc_0" and the next "ardc_1". A page seen for the first time gets a fresh inner
        /// dictionary.
        /// </summary>
        public string Add(ILayoutArea layoutArea, RenderInfo renderInfo, int pageNumber)
        {
            Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>> tupleList;
            if (!content.TryGetValue(pageNumber, out tupleList))
            {
                tupleList = new Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>();
                content[pageNumber] = tupleList;
            }
            string key = string.Format("ardc_{0}", (object)tupleList.Count);
            tupleList[key] = new System.Tuple<ILayoutArea, RenderInfo>(layoutArea, renderInfo);
            return key;
        }

        /// <summary>
        /// Returns zero for a page with no entries, without adding that page to the store.
        /// </summary>
        public int Count(int pageNumber)
        {
            Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>> tupleList;
            if (!content.TryGetValue(pageNumber, out tupleList))
                tupleList = new Dictionary<string, System.Tuple<ILayoutArea, RenderInfo>>();
            return tupleList.Count;
        }
    }
}
