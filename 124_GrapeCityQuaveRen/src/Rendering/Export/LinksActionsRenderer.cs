/*
 * Turns report actions into calls on an output generator. Each layout page number is mapped to an
 * actual page through the page controller, and anything whose actual page is not positive is
 * dropped. The generator's InteractivitySupport gates each kind: hyperlinks and bookmark links
 * need anything other than None, while drill-through, slice, toggle and sorting entries need
 * InteractivityAreas. Bookmark links are sent at once and also remembered per target name, along
 * with the first transform seen for each layout page. RenderBookmarks later emits outlines from
 * the table-of-contents metadata, pairs every remembered link with its target's area, and clears
 * the stored links.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Export
{
	internal sealed class LinksActionsRenderer : IActionsRenderer
	{
		/// <summary>
		/// One recorded link source: the actual page it appears on and its area, kept until
		/// RenderBookmarks.
		/// </summary>
		private struct BookmarkData
		{
			public readonly int PageNumber;
			public readonly RectangleF Area;

			public BookmarkData(int pageNumber, RectangleF area)
			{
				PageNumber = pageNumber;
				Area = area;
			}
		}

		private readonly IGenerator _generator;
		private readonly PageControllerInternal _pageController;
		/// <summary>
		/// Maps a link target name to every place that links to it.
		/// </summary>
		private readonly IDictionary<string, IList<BookmarkData>> _bookmarks = new Dictionary<string, IList<BookmarkData>>();
		/// <summary>
		/// Keyed by layout page number, not actual page; RenderBookmarks uses it to transform
		/// target areas.
		/// </summary>
		private readonly IDictionary<int, Matrix3x2> _pageTransformations = new Dictionary<int, Matrix3x2>();
		/// <summary>
		/// Passed to the page controller on every mapping; it stays zero until SetBookletPagesCount
		/// is called.
		/// </summary>
		private int _bookletPages;

		public LinksActionsRenderer(IGenerator generator, PageControllerInternal pageController)
		{
			_generator = generator;
			_pageController = pageController;
		}

		public void SetBookletPagesCount(int count)
		{
			_bookletPages = count;
		}

		public void AddBookmarkLink(string bookmarkLink, int pageNumber, RectangleF area, Matrix3x2 transform)
		{
			if (_generator.InteractivitySupport == InteractivityType.None)
				return;

			// Only the first transform recorded for a page is kept, and it is stored before the
			// page number is mapped.
			if (!_pageTransformations.ContainsKey(pageNumber))
			{
				_pageTransformations.Add(pageNumber, transform);
			}

			pageNumber = GetActualPageNumber(pageNumber);
			// A non-positive actual page means the page is not output, so the link is neither
			// emitted nor remembered.
			if (pageNumber > 0)
			{
				_generator.BookmarkGoTo(bookmarkLink, pageNumber, area);
				// Bookmarks should be stored for future usage.
				if (!_bookmarks.TryGetValue(bookmarkLink, out IList<BookmarkData> bookmarksInfo))
				{
					bookmarksInfo = new List<BookmarkData>();
					_bookmarks[bookmarkLink] = bookmarksInfo;
				}

				bookmarksInfo.Add(new BookmarkData(pageNumber, area));
			}
		}

		private int GetActualPageNumber(int pageNumber)
		{
			return _pageController.GetActualPageNumber(pageNumber, _bookletPages);
		}

		public void AddHyperLink(string hyperLink, int pageNumber, RectangleF area)
		{
			if (_generator.InteractivitySupport == InteractivityType.None)
				return;

			pageNumber = GetActualPageNumber(pageNumber);
			if (pageNumber > 0)
			{
				_generator.UrlGoTo(hyperLink, pageNumber, area);
			}
		}

		public void AddDrillThroughLink(string reportName, IDictionary<string, object> parameters, int pageNumber, RectangleF area)
		{
			if (_generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;

			pageNumber = GetActualPageNumber(pageNumber);
			if (pageNumber > 0)
			{
				_generator.DrillthroughGoTo(reportName, parameters, pageNumber, area);
			}
		}

		public void AddInteractiveLink(int pageNumber, RectangleF area, string[] actionKeys)
			{
				if (_generator.InteractivitySupport != InteractivityType.InteractivityAreas)
					return;
				// Slice links also need the generator to implement IInteractiveSupported.
				if (!(_generator is IInteractiveSupported supported))
					return;

				pageNumber = GetActualPageNumber(pageNumber);
				if (pageNumber > 0)
				{
					supported.AddInteractiveGoTo(pageNumber, area, actionKeys);
				}
			}


		public void AddAction(ActionBase action, RectangleF bounds, int pageNumber, Matrix3x2 transform)
		{
			// A generator that renders actions itself gets the first chance; a true result means
			// it handled the action, otherwise the type-specific path below runs.
			if (_generator is IActionRenderingSupported actionSupported && _generator.InteractivitySupport == InteractivityType.InteractivityAreas)
			{
				if (actionSupported.AddAction(pageNumber, bounds, action))
				{
					return;
				}
			}

			if (action is BookmarkLinkAction bookmarkLink)
			{
				if (!string.IsNullOrEmpty(bookmarkLink.Link))
				{
					AddBookmarkLink(bookmarkLink.Link, pageNumber, bounds, transform);
				}
			}
			else if (action is HyperLinkAction hyperLink)
			{
				if (!string.IsNullOrEmpty(hyperLink.Link))
				{
					AddHyperLink(hyperLink.Link, pageNumber, bounds);
				}
			}
			else if (action is DrillthroughAction drillthrough)
			{
				if (!string.IsNullOrEmpty(drillthrough.ReportName))
				{
					Dictionary<string, object> parameters = new Dictionary<string, object>();
					foreach (var parameter in drillthrough.Parameters)
					{
						if (!parameter.Omit && !string.IsNullOrEmpty(parameter.Name))
						{
							// Omitted or unnamed parameters are dropped; when a name repeats, the
							// later value overwrites the earlier one.
							parameters[parameter.Name] = parameter.Value;
						}
					}

					AddDrillThroughLink(drillthrough.ReportName, parameters, pageNumber, bounds);
				}
			}
			else if (action is SliceAction slice)
			{
				if (slice.Slicers.Length > 0)
				{
					// One action key string per slicer; an empty slicer list adds nothing.
					string[] actionKeys = slice.Slicers.Select(x => x.GenerateActionKey().ToString()).ToArray();
					AddInteractiveLink(pageNumber, bounds, actionKeys);
				}
			}
	}

		public void FinishLinks()
		{
			if (_generator.InteractivitySupport == InteractivityType.None)
				return;

			_generator.FinishLinks();
		}

		public void AddToggle(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (_generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;

			pageNumber = GetActualPageNumber(pageNumber);
			if (pageNumber > 0)
			{
				_generator.AddToggle(bookmarkLink, pageNumber, area);
			}
		}

		public void AddSorting(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (_generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;

			pageNumber = GetActualPageNumber(pageNumber);
			if (pageNumber > 0)
			{
				_generator.AddSorting(bookmarkLink, pageNumber, area);
			}
		}

		public void RenderBookmarks(IMetadataDictionary metadata)
		{
			if (_generator.InteractivitySupport == InteractivityType.None)
				return;
			// Without metadata no target can be resolved, so remembered links are discarded
			// unused.
			if (metadata is null)
			{
				_bookmarks.Clear();
				return;
			}

			// Process hierarchies first
			if (metadata[".TOC"] is IMetadataDictionary outlines)
			{
				AddOutlines(outlines);
			}

			// Process links after hierarchies with bookmarks
			if(!(metadata[".Bookmarks"] is IMetadataDictionary bookmarksDictionary))
			{
				_bookmarks.Clear();
				return;
			}

			foreach (var pair in _bookmarks)
			{
				// Links whose target name has no metadata entry are skipped.
				IMetadataDictionaryEntry bookmarkInfo = bookmarksDictionary[pair.Key];
				if (bookmarkInfo is null)
				{
					continue;
				}

				// The layout page selects the stored transform, and the mapped page is what the
				// generator receives.
				var pageNumber = bookmarkInfo.LayoutArea.Page.PageNumber;
				// Get actual pageNumber of the bookmark
				var bookmarkActualPage = GetActualPageNumber(pageNumber);
				if (bookmarkActualPage <= 0)
				{
					continue;
				}

				RectangleF bookmarkArea = new RectangleF(bookmarkInfo.LayoutArea.Left,
					bookmarkInfo.LayoutArea.Top,
					bookmarkInfo.LayoutArea.Width,
					bookmarkInfo.LayoutArea.Height);
				// A transform exists only for pages where a bookmark link was recorded; otherwise
				// the raw layout rectangle is used.
				if(_pageTransformations.TryGetValue(pageNumber, out var transform))
				{
					bookmarkArea = transform.Apply(bookmarkArea);
				}

				foreach (var bookmarkLink in pair.Value)
				{
					// Each remembered link is paired with the same target page and area.
					_generator.AddBookmark(pair.Key, bookmarkLink.PageNumber, bookmarkLink.Area, bookmarkActualPage, bookmarkArea);
				}
			}

			// Clearing makes a later call start from links added after this one.
			_bookmarks.Clear();
		}

		/// <summary>
		/// Walks outline metadata recursively, passing the containing dictionary's ID as parent,
		/// and brackets each entry's children between StartOutline and EndOutline. An entry whose
		/// page maps to a non-positive number is skipped together with all of its children.
		/// </summary>
		private void AddOutlines(IMetadataDictionary metadata)
		{
			foreach (IMetadataDictionaryEntry outlineInfo in metadata)
			{
				if (outlineInfo != null && outlineInfo.LayoutArea != null)
				{
					// Get actual pageNumber of the outline area
					var outlineActualPage = GetActualPageNumber(outlineInfo.LayoutArea.Page.PageNumber);
					if (outlineActualPage > 0)
					{
						var area = new RectangleF(outlineInfo.LayoutArea.Left,
							outlineInfo.LayoutArea.Top,
							outlineInfo.LayoutArea.Width,
							outlineInfo.LayoutArea.Height);
						_generator.StartOutline(outlineInfo.ID, metadata.ID, outlineActualPage, area, outlineInfo.Name);
						if (outlineInfo is IMetadataDictionary dictionary)
						{
							AddOutlines(dictionary);
						}

						_generator.EndOutline(outlineInfo.ID);
					}
				}
			}
		}
	}
}
