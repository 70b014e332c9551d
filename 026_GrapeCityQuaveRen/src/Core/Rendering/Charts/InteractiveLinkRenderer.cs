/*
 * Records clickable areas (bookmark links, hyperlinks, drill-throughs, toggles and sort headers)
 * with the output generator, first passing each page number through the page controller with the
 * booklet page count. A call is dropped when the generator's interactivity level is too low or the
 * remapped page is not positive. Bookmark links are sent to the generator at once and also
 * buffered by name. RenderBookmarks later resolves their targets from the metadata and then
 * empties the buffer. SetBookletPagesCount should therefore come before any Add call, and all
 * AddBookmarkLink calls before RenderBookmarks.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rendering.Export;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class InteractiveLinkRenderer : ActionLinkRecorder
	{
		private readonly IGenerator generator;
		private readonly PageController pageController;
		/// <summary>
		/// Passed to every page remapping; it stays zero until SetBookletPagesCount is called.
		/// </summary>
		private int bookletPagesCount;
		/// <summary>
		/// Source areas of each bookmark link, keyed by bookmark name, held until RenderBookmarks
		/// can look up the target; the page numbers stored here are already remapped.
		/// </summary>
		private readonly IDictionary<string, IList<PageArea>> bookmarkLinks = new Dictionary<string, IList<PageArea>>();

		public InteractiveLinkRenderer(IGenerator generator, PageController pageController)
		{
			this.generator = generator;
			this.pageController = pageController;
		}

		public void SetBookletPagesCount(int count)
		{
			bookletPagesCount = count;
		}

		/// <summary>
		/// Besides emitting the jump now, the area is buffered so RenderBookmarks can pair it with
		/// its target; repeated names append to the same list.
		/// </summary>
		public void AddBookmarkLink(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (generator.InteractivitySupport == InteractivityType.None)
				return;
			pageNumber = pageController.GetActualPageNumber(pageNumber, bookletPagesCount);
			if (pageNumber <= 0)
				return;
			generator.BookmarkGoTo(bookmarkLink, pageNumber, area);
			IList<PageArea> areas;
			if (!bookmarkLinks.TryGetValue(bookmarkLink, out areas))
			{
				areas = new List<PageArea>();
				bookmarkLinks[bookmarkLink] = areas;
			}
			areas.Add(new PageArea(pageNumber, area));
		}

		public void AddHyperLink(string hyperLink, int pageNumber, RectangleF area)
		{
			if (generator.InteractivitySupport == InteractivityType.None)
				return;
			pageNumber = pageController.GetActualPageNumber(pageNumber, bookletPagesCount);
			if (pageNumber <= 0)
				return;
			generator.UrlGoTo(hyperLink, pageNumber, area);
		}

		/// <summary>
		/// Drill-throughs, toggles and sorting need the InteractivityAreas level; with Links only,
		/// they are silently ignored.
		/// </summary>
		public void AddDrillThroughLink(string reportName, IDictionary<string, object> parameters, int pageNumber, RectangleF area)
		{
			if (generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;
			pageNumber = pageController.GetActualPageNumber(pageNumber, bookletPagesCount);
			if (pageNumber <= 0)
				return;
			generator.DrillthroughGoTo(reportName, parameters, pageNumber, area);
		}

		public void FinishLinks()
		{
			if (generator.InteractivitySupport == InteractivityType.None)
				return;
			generator.FinishLinks();
		}

		public void AddToggle(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;
			pageNumber = pageController.GetActualPageNumber(pageNumber, bookletPagesCount);
			if (pageNumber <= 0)
				return;
			generator.AddToggle(bookmarkLink, pageNumber, area);
		}

		public void AddSorting(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (generator.InteractivitySupport != InteractivityType.InteractivityAreas)
				return;
			pageNumber = pageController.GetActualPageNumber(pageNumber, bookletPagesCount);
			if (pageNumber <= 0)
				return;
			generator.AddSorting(bookmarkLink, pageNumber, area);
		}

		/// <summary>
		/// Outlines from ".TOC" are emitted before bookmarks; the buffer is emptied on every path
		/// past the interactivity check, so each RenderBookmarks call only handles links added
		/// since the previous one.
		/// </summary>
		public void RenderBookmarks(IMetadataDictionary metadata)
		{
			if (generator.InteractivitySupport == InteractivityType.None)
				return;
			if (metadata == null)
			{
				bookmarkLinks.Clear();
				return;
			}

			IMetadataDictionary toc = metadata[".TOC"] as IMetadataDictionary;
			if (toc != null)
				RenderOutlines(toc);

			IMetadataDictionary bookmarks = metadata[".Bookmarks"] as IMetadataDictionary;
			if (bookmarks == null)
			{
				bookmarkLinks.Clear();
				return;
			}

			foreach (KeyValuePair<string, IList<PageArea>> link in bookmarkLinks)
			{
				// A name missing from ".Bookmarks" is skipped, and its source areas are discarded
				// by the final Clear.
				IMetadataDictionaryEntry target = bookmarks[link.Key];
				if (target == null)
					continue;
				// The target page is remapped the same way as the sources; if the result is not
				// positive, the whole link is skipped.
				int targetPage = pageController.GetActualPageNumber(target.LayoutArea.Page.PageNumber, bookletPagesCount);
				if (targetPage <= 0)
					continue;
				RectangleF targetArea = new RectangleF(target.LayoutArea.Left, target.LayoutArea.Top, target.LayoutArea.Width, target.LayoutArea.Height);
				foreach (PageArea source in link.Value)
				{
					// Stored source pages were already remapped when recorded.
					int sourcePage = source.PageNumber;
					if (sourcePage > 0)
						generator.AddBookmark(link.Key, sourcePage, source.Area, targetPage, targetArea);
				}
			}
			bookmarkLinks.Clear();
		}

		/// <summary>
		/// Walks the outline tree depth first, passing each entry its parent dictionary's ID and
		/// rendering children between StartOutline and EndOutline so the nesting matches the
		/// metadata; an entry with no layout area or no positive page is skipped along with all its
		/// children.
		/// </summary>
		private void RenderOutlines(IMetadataDictionary metadata)
		{
			foreach (IMetadataDictionaryEntry entry in metadata)
			{
				if (entry == null || entry.LayoutArea == null)
					continue;
				int page = pageController.GetActualPageNumber(entry.LayoutArea.Page.PageNumber, bookletPagesCount);
				if (page <= 0)
					continue;
				RectangleF area = new RectangleF(entry.LayoutArea.Left, entry.LayoutArea.Top, entry.LayoutArea.Width, entry.LayoutArea.Height);
				generator.StartOutline(entry.ID, metadata.ID, page, area, entry.Name);
				IMetadataDictionary children = entry as IMetadataDictionary;
				if (children != null)
					RenderOutlines(children);
				generator.EndOutline(entry.ID);
			}
		}

		/// <summary>
		/// Pairs a remapped page number with the link's rectangle on that page.
		/// </summary>
		private struct PageArea
		{
			public readonly int PageNumber;
			public readonly RectangleF Area;

			public PageArea(int pageNumber, RectangleF area)
			{
				PageNumber = pageNumber;
				Area = area;
			}
		}
	}
}
