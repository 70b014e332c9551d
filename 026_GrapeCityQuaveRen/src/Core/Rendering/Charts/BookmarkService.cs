/*
 * Assigns generated bookmark strings to report items and fixed-page contents that carry a
 * document-map label, and attaches them to the layout areas of each rendered page.
 * DocumentMapBookmarker wraps a BookmarkRegistry, which stores one bookmark per object, so
 * repeated requests for the same object return the same string. ProcessPage walks every area of a
 * page body and registers each found bookmark in the page metadata. The static RegisterBookmark
 * creates bookmarks ahead of time for document-map items, using the bookmarker found in the report
 * services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class DocumentMapBookmarker : AnchorService
	{
		/// <summary>
		/// Kept for the instance's lifetime, so an item keeps the same bookmark on every page
		/// processed.
		/// </summary>
		private BookmarkRegistry mapper;

		public DocumentMapBookmarker()
		{
			this.mapper = new BookmarkRegistry();
		}

		public string CreateBookmark(IReportItem item)
		{
			return GetOrCreateBookmark(item);
		}

		public string CreateBookmark(IFixedPageContent item)
		{
			return GetOrCreateBookmark(item);
		}

		private string GetOrCreateBookmark(object item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			return mapper.GetOrCreateBookmark(item);
		}

		public void ProcessPage(IReport report, IMetadataDictionary metadata, ILayoutPage page)
		{
			var map = report.GetDocumentMap();
			if (map.Source == DocumentMapSource.None)
				return;

			// Nested areas are included, and a null Children counts as no children.
			var areas = page.BodyArea.Children.Flatten(a => a.Children ?? Enumerable.Empty<ILayoutArea>());

			bool? hasToc = null;
			// The ToC scan is lazy: it runs at most once per page, and only when an area reaches
			// the fixed-page check.
			Func<bool> hasTocFn = () => (hasToc ?? (hasToc = areas.Any(x => x.ReportItem is ITocList))).Value;

			foreach (var area in areas)
			{
				ProcessPageArea(metadata, area, hasTocFn, map.Source);
			}
		}

		private void ProcessPageArea(IMetadataDictionary metadata, ILayoutArea area, Func<bool> hasTocFn, DocumentMapSource source)
		{
			if (area == null)
				return;

			IReportItem item = area.ReportItem;
			if (item == null)
				return;

			// Proxies use their prototype's bookmark, so all copies of a text box share one
			// bookmark.
			if (item is TextboxProxy textboxProxy)
				item = textboxProxy.Prototype;

			string bookmark = GetBookmark(item, source);
			if (!string.IsNullOrEmpty(bookmark))
			{
				BookmarkService.RegisterBookmark(metadata, bookmark, area);
				// When the item itself has a bookmark, the fixed-page content is not checked.
				return;
			}

			// Fixed-page content bookmarks are skipped on any page that contains a ToC list.
			if (area.ContentRange is IFixedPageLayoutRange cr && cr.Owner is IFixedPage fixedPage && !hasTocFn())
			{
				IFixedPageContent pageContent = fixedPage.Contents[cr.GroupIndex];
				bookmark = GetBookmark(pageContent, source);

				if (!string.IsNullOrEmpty(bookmark))
					BookmarkService.RegisterBookmark(metadata, bookmark, area);
			}
		}

		internal string GetBookmark(object item, DocumentMapSource source)
		{
			string bookmark = mapper.GetBookmark(item);
			if (!string.IsNullOrEmpty(bookmark))
				return bookmark;

			// A new bookmark is created only when a label resolves for this source; otherwise
			// null.
			return !string.IsNullOrEmpty(DocumentMapBuilder2.ResolveLabel(item, source)) ? GetOrCreateBookmark(item) : null;
		}

		public static void RegisterBookmark(IDocumentMapItem item, IServiceProvider reportServices, IRenderTreeItem renderItem = null)
		{
			if (item == null)
				return;

			if (string.IsNullOrEmpty(item.Label))
				return;

			if (!(reportServices.GetService(typeof(DocumentMap)) is DocumentMap documentMap) || documentMap.Source == DocumentMapSource.None)
				return;

			if (!(reportServices.GetService(typeof(DocumentMapBookmarker)) is DocumentMapBookmarker service))
				return;

			if (renderItem == null)
				renderItem = item.ToRenderTreeItem();

			if (renderItem == null)
				return;

			var contentItem = DocumentMapBuilder2.GetContentItem(renderItem);
			if (contentItem == null)
				return;

			// The returned string is not used; the call only stores the bookmark so later lookups
			// find it.
			service.CreateBookmark(contentItem);
		}
	}

	internal sealed class BookmarkRegistry
	{
		private int bookmarkIndex = 1234;

		internal readonly IDictionary<object, string> BookmarksByItem = new Dictionary<object, string>();

		public string GetOrCreateBookmark(object item)
		{
			string bookmark = GetBookmark(item);
			if (!string.IsNullOrEmpty(bookmark))
				return bookmark;

			// Pre-increment, so the first bookmark is "__toc-1235" and the next is "__toc-1236".
			bookmark = "__toc-" + (++bookmarkIndex).ToString();

			BookmarksByItem.Add(item, bookmark);

			return bookmark;
		}

		public string GetBookmark(object item)
		{
			// A missing item leaves bookmark null.
			BookmarksByItem.TryGetValue(item, out var bookmark);
			return bookmark;
		}
	}
}
