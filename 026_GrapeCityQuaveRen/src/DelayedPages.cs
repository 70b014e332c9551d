/*
 * Holds finished pages back so they reach the pages collection in the order they were queued, and
 * only once no fix-ups remain open on them. OutputPage queues a page by identifier and hands it on
 * at once if it is next due and free. AddFixUp and RemoveFixUp keep a count per page, and
 * releasing the last fix-up on the page that is next due outputs it plus the run of free pages
 * queued behind it. Flush hands on every remaining page regardless of fix-ups.
 */
namespace GrapeCity.QuaveRen
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Document.Section;

    internal class DelayedPages : IDisposable
    {
        public delegate void PageAddedHandler(Page page);
        public event PageAddedHandler PageAdded;

        /// <summary>
        /// Position in _pageList of the next page due, which equals the number of pages already
        /// handed on by AddPageToDocument.
        /// </summary>
        private int _outputIndex;
        private readonly PagesCollection _pages;
        private List<Guid> _pageList;
        /// <summary>
        /// Open fix-ups per page identifier; a page with none has no entry, which is exactly what
        /// ReadyToOutput tests.
        /// </summary>
        private Dictionary<Guid, int> _pageFixUpCounts;

        public DelayedPages(PagesCollection pages)
        {
            _pages = pages;
            _pageList = new List<Guid>();
            _pageFixUpCounts = new Dictionary<Guid, int>();
            _outputIndex = 0;
        }

        public void OutputPage(Page page)
        {
            _pageList.Add(page.Identifier);
            // Only the page at the output position is handed on here; a page queued behind a held
            // one waits for RemoveFixUp to reach it.
            if (_outputIndex == _pageList.IndexOf(page.Identifier))
            {
                if (ReadyToOutput(page))
                {
                    AddPageToDocument(page);
                }
            }
        }

        public void AddFixUp(Page page)
        {
            if (page == null)
            {
                return;
            }
            _pageFixUpCounts[page.Identifier] = _pageFixUpCounts.ContainsKey(page.Identifier)
                ? _pageFixUpCounts[page.Identifier] + 1
                : 1;
        }

        public void RemoveFixUp(Page page)
        {
            if (page == null)
            {
                return;
            }
            // The indexer throws KeyNotFoundException if the page has no open fix-up, so each call
            // must follow a matching AddFixUp.
            if (_pageFixUpCounts[page.Identifier] == 1)
            {
                _pageFixUpCounts.Remove(page.Identifier);
                // A page not yet queued is left to OutputPage, which finds it ready.
                if (!_pageList.Contains(page.Identifier))
                {
                    return;
                }
                // A page past the output position is not output here, ahead of the pages before
                // it; the loop below outputs it when the page before it is released.
                if (_pageList.IndexOf(page.Identifier) > _outputIndex)
                {
                    return;
                }
                var pageIndex = _pageList.IndexOf(page.Identifier);
                // After the check above this holds only when the page is the next one due; for
                // example, with A held and B queued free, releasing A outputs A then B and leaves
                // _outputIndex at 2.
                if (pageIndex >= _outputIndex)
                {
                    for (int i = pageIndex; i < _pageList.Count; i++)
                    {
                        var p = _pages.GetPageByIdentifierInternal(_pageList[i]);
                        if (!ReadyToOutput(p))
                        {
                            break;
                        }
                        AddPageToDocument(p);
                    }
                }
            }
            else
            {
                _pageFixUpCounts[page.Identifier] = _pageFixUpCounts[page.Identifier] - 1;
            }
        }

        public void Flush()
        {
            // Hands on queued pages from the output position whether or not fix-ups remain;
            // _outputIndex is not advanced here.
            for (int i = _outputIndex; i < _pageList.Count; i++)
            {
                var page = _pages.GetPageByIdentifierInternal(_pageList[i]);
                if (PageAdded != null)
                {
                    PageAdded(page);
                }
                _pages.Add(page);
            }
        }

        private void AddPageToDocument(Page page)
        {
            // Subscribers see the page before it is added to the collection.
            if (PageAdded != null)
            {
                PageAdded(page);
            }
            _pages.Add(page);
            _outputIndex++;
        }

        private bool ReadyToOutput(Page page)
        {
            return !_pageFixUpCounts.ContainsKey(page.Identifier);
        }

        internal int PageCount => _pageList.Count;

        public void Dispose()
        {
            if (_pageList != null)
            {
                _pageList.Clear();
                _pageList = null;
            }
            if (_pageFixUpCounts != null)
            {
                _pageFixUpCounts.Clear();
                var fixUpCounts = ((object)_pageFixUpCounts) as IDisposable;
                fixUpCounts?.Dispose();
                _pageFixUpCounts = null;
            }
        }
    }
}
