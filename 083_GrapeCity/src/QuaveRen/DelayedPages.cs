/*
 * Releases pages to a PagesCollection in the order they were queued, holding back any page that
 * still has outstanding fix-ups. OutputPage queues a page identifier and adds the page at once
 * only if it is the next one due and has no fix-ups. AddFixUp and RemoveFixUp keep a count per
 * page. Removing the last fix-up of the page due next adds it, along with the ready pages queued
 * behind it. _outputIndex is the shared cursor into the queue, and Flush pushes out everything
 * from the cursor on without checking fix-ups.
 */
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen
{
	internal class DelayedPages: IDisposable
	{
		/// <summary>
		/// Position in _pageList of the next page due; every page before it has already been added
		/// to _pages.
		/// </summary>
		private int _outputIndex;
		private List<Guid> _pageList;
		/// <summary>
		/// Outstanding fix-ups per page; a page with no entry is ready, because the entry is
		/// removed when the count reaches one and is released, never kept at zero.
		/// </summary>
		private Dictionary<Guid, int> _pageFixUpCounts;
		private readonly PagesCollection _pages;

		public delegate void PageAddedHandler(Page page);
		public event PageAddedHandler PageAdded;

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
			if (_outputIndex == _pageList.IndexOf(page.Identifier) && ReadyToOutput(page))
				AddPageToDocument(page);
		}

		public void AddFixUp(Page page)
		{
			if (page == null)
				return;
			_pageFixUpCounts[page.Identifier] = _pageFixUpCounts.ContainsKey(page.Identifier) ? _pageFixUpCounts[page.Identifier] + 1 : 1;
		}

		public void RemoveFixUp(Page page)
		{
			if (page == null)
				return;
			// Requires an earlier AddFixUp for this page, since the dictionary indexer throws
			// KeyNotFoundException for a missing key.
			if (_pageFixUpCounts[page.Identifier] == 1)
			{
				_pageFixUpCounts.Remove(page.Identifier);
				// A page not yet queued is left to OutputPage, which finds it ready.
				if (!_pageList.Contains(page.Identifier))
					return;
				// A page queued behind the next page due is output only with the pages before it.
				if (_pageList.IndexOf(page.Identifier) > _outputIndex)
					return;
				var i = _pageList.IndexOf(page.Identifier);
				// Pages before the cursor were already output, so nothing more is needed.
				if (i < _outputIndex)
				{
					return;
				}

				// Example: queue A, B, C where A and C each hold one fix-up; removing A's fix-up
				// adds A and B, then stops at C, leaving _outputIndex at 2.
				for (int j = i; j < _pageList.Count; j++)
				{
					var pageToAdd = _pages.GetPageByIdentifierInternal(_pageList[j]);
					if (!ReadyToOutput(pageToAdd))
						return;
					AddPageToDocument(pageToAdd);
				}
			}
			else
				_pageFixUpCounts[page.Identifier] = _pageFixUpCounts[page.Identifier] - 1;
		}

		public void Flush()
		{
			for (int i = _outputIndex; i < _pageList.Count; i++)
			{
				var page = _pages.GetPageByIdentifierInternal(_pageList[i]);
				if (PageAdded != null)
					PageAdded(page);
				_pages.Add(page);
			}
		}

		private void AddPageToDocument(Page page)
		{
			// Subscribers see the page before it is added to the collection.
			if (PageAdded != null)
				PageAdded(page);
			_pages.Add(page);
			_outputIndex++;
		}

		private bool ReadyToOutput(Page page)
		{
			return !_pageFixUpCounts.ContainsKey(page.Identifier);
		}

		internal int PageCount
		{
			get { return _pageList.Count; }
		}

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
				if (_pageFixUpCounts is IDisposable)
					((IDisposable)_pageFixUpCounts).Dispose();
				_pageFixUpCounts = null;
			}
		}
	}
}
