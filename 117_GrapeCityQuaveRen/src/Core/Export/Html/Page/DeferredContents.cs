/*
 * Keeps, for each page number, the layout areas whose rendering is put off until later, each
 * stored with its render info. Each entry gets a generated key that Add returns so the caller can
 * refer back to it, and Count reports how many entries a page holds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal sealed class DeferredContents : IDeferredContents
    {
        private readonly ConcurrentDictionary<int, Dictionary<string, Tuple<ILayoutArea, RenderInfo>>> _pageList;
        public IDictionary<int, Dictionary<string, Tuple<ILayoutArea, RenderInfo>>> Content => _pageList;

        public DeferredContents()
        {
            _pageList = new ConcurrentDictionary<int, Dictionary<string, Tuple<ILayoutArea, RenderInfo>>>();
        }

        /// <summary>
        /// Creates the page's table on first use. The key comes from the number of entries already
        /// there, so the first area on a page gets "ardc_0" and the third gets "ardc_2".
        /// </summary>
        public string Add(ILayoutArea layoutArea, RenderInfo renderInfo, int pageNumber)
        {
            if (!_pageList.TryGetValue(pageNumber, out var page))
            {
                page = new Dictionary<string, Tuple<ILayoutArea, RenderInfo>>();
                _pageList[pageNumber] = page;
            }

            var count = page.Count;
            string result = $"ardc_{count}";
            page[result] = new Tuple<ILayoutArea, RenderInfo>(layoutArea, renderInfo);
            return result;
        }

        /// <summary>
        /// A page that was never added to reports 0, and nothing is stored for it.
        /// </summary>
        public int Count(int pageNumber)
        {
            if (!_pageList.TryGetValue(pageNumber, out var page))
            {
                page = new Dictionary<string, Tuple<ILayoutArea, RenderInfo>>();
            }
            return page.Count;
        }
    }
}
