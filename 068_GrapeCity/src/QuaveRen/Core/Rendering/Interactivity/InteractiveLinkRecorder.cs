/*
 * Records the interactive links placed on rendered pages and passes them to the generator. Each
 * call first maps its page number through the page controller using the booklet page count, and
 * drops the link if the mapped page is zero or less. Links are skipped when the generator has no
 * interactivity, and drill-throughs, toggles and sorting are also skipped unless it supports
 * interactivity areas. Bookmark links are drawn at once and also kept by bookmark name.
 * RenderBookmarks then emits the outline tree, pairs each kept link with its bookmark's location
 * from the metadata, and clears what was kept.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Extensibility.Layout;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal sealed class InteractiveLinkRecorder : InteractiveRecorderBase
	{
		public InteractiveLinkRecorder(IGenerator generator, PageController pageController)
		{
			this._generator = generator;
			this._pageController = pageController;
		}

		/// <summary>
		/// Every add method and both render passes use this count for page mapping, so set it
		/// before recording any links.
		/// </summary>
		public void SetBookletPagesCount(int count)
		{
			this._bookletPagesCount = count;
		}

		public void AddBookmarkLink(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (this._generator.InteractivitySupport == InteractivityType.None)
			{
				return;
			}
			pageNumber = this._pageController.GetActualPageNumber(pageNumber, this._bookletPagesCount);
			// A link whose mapped page is zero or less is neither sent to the generator nor
			// stored.
			if (pageNumber <= 0)
			{
				return;
			}
			// The link is drawn now and also remembered, because the bookmark's location is only
			// resolved later in RenderBookmarks.
			this._generator.BookmarkGoTo(bookmarkLink, pageNumber, area);
			IList<InteractiveLinkRecorder.LinkTarget> list;
			// Links to the same bookmark build up in one list; for example, links to "A" on pages
			// 1 and 3 give a list of two entries.
			if (!this._bookmarkLinks.TryGetValue(bookmarkLink, out list))
			{
				list = new List<InteractiveLinkRecorder.LinkTarget>();
				this._bookmarkLinks[bookmarkLink] = list;
			}
			list.Add(new InteractiveLinkRecorder.LinkTarget(pageNumber, area));
		}

		public void AddHyperLink(string hyperLink, int pageNumber, RectangleF area)
		{
			if (this._generator.InteractivitySupport == InteractivityType.None)
			{
				return;
			}
			pageNumber = this._pageController.GetActualPageNumber(pageNumber, this._bookletPagesCount);
			if (pageNumber <= 0)
			{
				return;
			}
			this._generator.UrlGoTo(hyperLink, pageNumber, area);
		}

		public void AddDrillThroughLink(string reportName, IDictionary<string, object> parameters, int pageNumber, RectangleF area)
		{
			// This check is stricter than for bookmarks and hyperlinks, which only need
			// interactivity other than None.
			if (this._generator.InteractivitySupport != InteractivityType.InteractivityAreas)
			{
				return;
			}
			pageNumber = this._pageController.GetActualPageNumber(pageNumber, this._bookletPagesCount);
			if (pageNumber <= 0)
			{
				return;
			}
			this._generator.DrillthroughGoTo(reportName, parameters, pageNumber, area);
		}

		public void FinishLinks()
		{
			if (this._generator.InteractivitySupport == InteractivityType.None)
			{
				return;
			}
			this._generator.FinishLinks();
		}

		public void AddToggle(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (this._generator.InteractivitySupport != InteractivityType.InteractivityAreas)
			{
				return;
			}
			pageNumber = this._pageController.GetActualPageNumber(pageNumber, this._bookletPagesCount);
			if (pageNumber <= 0)
			{
				return;
			}
			this._generator.AddToggle(bookmarkLink, pageNumber, area);
		}

		public void AddSorting(string bookmarkLink, int pageNumber, RectangleF area)
		{
			if (this._generator.InteractivitySupport != InteractivityType.InteractivityAreas)
			{
				return;
			}
			pageNumber = this._pageController.GetActualPageNumber(pageNumber, this._bookletPagesCount);
			if (pageNumber <= 0)
			{
				return;
			}
			this._generator.AddSorting(bookmarkLink, pageNumber, area);
		}

		/// <summary>
		/// Call this after every AddBookmarkLink has been made, because each path below the None
		/// check clears the kept links.
		/// </summary>
		public void RenderBookmarks(IMetadataDictionary metadata)
		{
			if (this._generator.InteractivitySupport == InteractivityType.None)
			{
				return;
			}
			if (metadata == null)
			{
				this._bookmarkLinks.Clear();
				return;
			}
			// Outlines are emitted even when the metadata has no bookmark dictionary.
			IMetadataDictionary tocDictionary = metadata[".TOC"] as IMetadataDictionary;
			if (tocDictionary != null)
			{
				this.RenderOutlines(tocDictionary);
			}
			IMetadataDictionary metadataDictionary3 = metadata[".Bookmarks"] as IMetadataDictionary;
			if (metadataDictionary3 == null)
			{
				this._bookmarkLinks.Clear();
				return;
			}
			foreach (KeyValuePair<string, IList<InteractiveLinkRecorder.LinkTarget>> keyValuePair in this._bookmarkLinks)
			{
				// A kept bookmark that is missing from the metadata is skipped, so its links get
				// no destination.
				IMetadataDictionaryEntry metadataDictionaryEntry = metadataDictionary3[keyValuePair.Key];
				if (metadataDictionaryEntry != null)
				{
					int actualPageNumber = this._pageController.GetActualPageNumber(metadataDictionaryEntry.LayoutArea.Page.PageNumber, this._bookletPagesCount);
					// If the bookmark's own page maps to zero or less, all links to that bookmark
					// are discarded.
					if (actualPageNumber > 0)
					{
						RectangleF linkArea = new RectangleF(metadataDictionaryEntry.LayoutArea.Left, metadataDictionaryEntry.LayoutArea.Top, metadataDictionaryEntry.LayoutArea.Width, metadataDictionaryEntry.LayoutArea.Height);
						foreach (InteractiveLinkRecorder.LinkTarget linkTarget in keyValuePair.Value)
						{
							int actualPageNumber2 = linkTarget.PageNumber;
							if (actualPageNumber2 > 0)
							{
								this._generator.AddBookmark(keyValuePair.Key, actualPageNumber2, linkTarget.Area, actualPageNumber, linkArea);
							}
						}
					}
				}
			}
			this._bookmarkLinks.Clear();
		}

		/// <summary>
		/// Walks the tree depth-first: StartOutline receives the containing dictionary's ID as the
		/// parent, and the children are emitted before EndOutline, so the start and end calls nest.
		/// An entry with no layout area, or with a mapped page of zero or less, is skipped along
		/// with its whole subtree.
		/// </summary>
		private void RenderOutlines(IMetadataDictionary metadata)
		{
			foreach (IMetadataDictionaryEntry metadataDictionaryEntry in metadata)
			{
				if (metadataDictionaryEntry == null || metadataDictionaryEntry.LayoutArea == null)
				{
					continue;
				}
				int actualPageNumber = this._pageController.GetActualPageNumber(metadataDictionaryEntry.LayoutArea.Page.PageNumber, this._bookletPagesCount);
				if (actualPageNumber <= 0)
				{
					continue;
				}
				RectangleF rectangleF = new RectangleF(metadataDictionaryEntry.LayoutArea.Left, metadataDictionaryEntry.LayoutArea.Top, metadataDictionaryEntry.LayoutArea.Width, metadataDictionaryEntry.LayoutArea.Height);
				this._generator.StartOutline(metadataDictionaryEntry.ID, metadata.ID, actualPageNumber, rectangleF, metadataDictionaryEntry.Name);
				IMetadataDictionary metadataDictionary = metadataDictionaryEntry as IMetadataDictionary;
				if (metadataDictionary != null)
				{
					this.RenderOutlines(metadataDictionary);
				}
				this._generator.EndOutline(metadataDictionaryEntry.ID);
			}
		}

		private readonly IGenerator _generator;

		private readonly PageController _pageController;

		private int _bookletPagesCount;

		/// <summary>
		/// Maps a bookmark name to the places where links to it were drawn, until RenderBookmarks
		/// consumes them.
		/// </summary>
		private readonly IDictionary<string, IList<InteractiveLinkRecorder.LinkTarget>> _bookmarkLinks = new Dictionary<string, IList<InteractiveLinkRecorder.LinkTarget>>();

		/// <summary>
		/// Holds the already-mapped page and the area where a bookmark link was drawn;
		/// RenderBookmarks passes these as the link's own position, ahead of the bookmark's
		/// location.
		/// </summary>
		private struct LinkTarget
		{
			public LinkTarget(int pageNumber, RectangleF area)
			{
				this.PageNumber = pageNumber;
				this.Area = area;
			}

			public readonly int PageNumber;

			public readonly RectangleF Area;
		}
	}
}
