using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections.Generic;
using Page = GrapeCity.QuaveRen.Document.Section.Page;


namespace GrapeCity.QuaveRen
{
	///<summary>
	/// Provides the logic for delaying page appearance in output.
	///</summary>
	internal class DelayedPages : IDisposable
	{
		/// <summary>
		/// Raised just before a page is added to the collection, so handlers see pages in output
		/// order.
		/// </summary>
		public delegate void PageAddedHandler(Page page);
		public event PageAddedHandler PageAdded;

		private readonly IPagesCollection<Page> _pages;
		/// <summary>
		/// Index into _pageList of the next page to emit; every page before it has already been
		/// added to the collection.
		/// </summary>
		private int _outputIndex;
		private List<Guid> _pageList;
		/// <summary>
		/// Count of outstanding fixups per page; a page with no entry here is ready to output.
		/// </summary>
		private Dictionary<Guid, int> _pageFixUpCounts;

		public DelayedPages(IPagesCollection<Page> pages)
		{
			_pages = pages;
			_pageList = new List<Guid>();
			_pageFixUpCounts = new Dictionary<Guid, int>();
			_outputIndex = 0;
		}

		///<summary>
		/// Output page to the list.
		///</summary>
		///<param name="page"></param>
		public void OutputPage(Page page)
		{
			// Pages are queued in arrival order; only the page at _outputIndex may be emitted, so
			// a later ready page waits behind an earlier fixed one.
			_pageList.Add(page.Identifier);

			//if page is the first of list and it is not fixed, output it
			if (_outputIndex == _pageList.IndexOf(page.Identifier) && ReadyToOutput(page))
				AddPageToDocument(page);
		}

		/// <summary>
		/// Adds fixup to link the value to the page
		/// </summary>
		/// <param name="page">A page that needs fixup</param>
		public void AddFixUp(Page page)
		{
			if (page == null)
				return;

			// Repeated calls for the same page stack up, e.g. two calls need two RemoveFixUp calls
			// before the page can be output.
			_pageFixUpCounts[page.Identifier] = _pageFixUpCounts.ContainsKey(page.Identifier) ? _pageFixUpCounts[page.Identifier] + 1 : 1;
		}

		/// <summary>
		/// Removes fixup
		/// </summary>
		/// <param name="page">A page with fixup</param>
		public void RemoveFixUp(Page page)
		{
			if (page == null)
				return;

			//If last fixup removes
			if (_pageFixUpCounts[page.Identifier] == 1)
			{
				_pageFixUpCounts.Remove(page.Identifier);
				// A page not queued yet is left to OutputPage, which finds it ready.
				if (!_pageList.Contains(page.Identifier))
				{
					return;
				}

				// A page queued behind the next page to emit is not released ahead of earlier
				// pages; the loop below releases it with them.
				if (_pageList.IndexOf(page.Identifier) > _outputIndex)
					return;

				int pageIndex = _pageList.IndexOf(page.Identifier);
				if (pageIndex >= _outputIndex)
				{
					// Releasing the head page also releases every following page that has no
					// fixups, stopping at the first one that still has any.
					for (int i = pageIndex; i < _pageList.Count; i++)
					{
						Page pageToOutput = _pages.GetPageByIdentifier(_pageList[i]);

						if (!ReadyToOutput(pageToOutput))
							break;
						AddPageToDocument(pageToOutput);
					}
				}
			}
			else
				_pageFixUpCounts[page.Identifier]--;
		}

	    public void Flush()
	    {
	        // Emits every remaining page regardless of fixups; _outputIndex is not advanced.
	        for (var i = _outputIndex; i < _pageList.Count; i++)
	        {
	            var page = _pages.GetPageByIdentifier(_pageList[i]);
                PageAdded?.Invoke(page);
                _pages.Add(page);
	        }
	    }

		/// <summary>
		/// Adds a pages to document
		/// </summary>
		/// <param name="page">A page to append</param>
	    private void AddPageToDocument(Page page)
		{
		    PageAdded?.Invoke(page);
		    _pages.Add(page);
			_outputIndex++;
		}

		/// <summary>
		/// Checks if page is not fixed
		/// </summary>
		/// <param name="page">A page to check</param>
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
				(_pageFixUpCounts as IDisposable)?.Dispose();
				_pageFixUpCounts = null;
			}
		}
	}
}
