/*
 * Gives generated bookmark ids to report items and fixed page contents that carry document map
 * labels, and registers them for each laid-out page so document map entries can point at page
 * areas. Ids are created ahead of layout through the static RegisterBookmark, or on demand while a
 * page is processed. Both paths share one generator, so an item keeps a single id. Nothing is done
 * when the document map was created by the user.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
#pragma warning disable CA1812// cannot be public - used to instantiate ILayoutPageProcessor extension
    internal sealed class AnchorTrackingService : ILayoutPageProcessor
    {
        /// <summary>
        /// Holds the item-to-id map for the whole life of the service; ids are never removed.
        /// </summary>
        private BookmarkIdGenerator _generator;

        public AnchorTrackingService()
        {
            _generator = new BookmarkIdGenerator();
        }

        public string CreateBookmark(IReportItem item)
        {
            return CreateBookmarkImpl(item);
        }

        public string CreateBookmark(IFixedPageContent item)
        {
            return CreateBookmarkImpl(item);
        }

        /// <summary>
        /// Null is rejected because a null item cannot serve as a dictionary key.
        /// </summary>
        private string CreateBookmarkImpl(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            return _generator.GetOrCreateBookmark(item);
        }

        public void ProcessPage(IReport report, IMetadataDictionary metadata, ILayoutPage page)
        {
            var map = report.GetDocumentMap();
            if (map.Source == DocumentMapSource.CreatedByUser)
            {
                return;
            }

            // Collects every nested area of the page body, treating a null child list as empty.
            var areas = page.BodyArea.Children.Flatten(a => a.Children ?? Enumerable.Empty<ILayoutArea>());

            // Whether the page holds a TOC list is computed at most once per page, and only when a
            // fixed page area needs the answer.
            var hasToc = default(bool?);
            Func<bool> hasTocFn = () => hasToc ?? (hasToc = areas.Any(x => x.ReportItem is ITocList)).Value;

            foreach (var area in areas)
            {
                ProcessArea(metadata, area, hasTocFn, map.Source);
            }
        }

        private void ProcessArea(IMetadataDictionary metadata, ILayoutArea area, Func<bool> hasTocFn, DocumentMapSource source)
        {
            if (area == null)
            {
                return;
            }

            var item = area.ReportItem;
            if (item == null)
            {
                return;
            }

            // A proxy is resolved to its prototype so that all its copies share the prototype's
            // bookmark.
            if (item is TextboxProxy proxy)
            {
                item = proxy.Prototype;
            }

            var bmk = GetBookmark(item, source);
            if (!string.IsNullOrEmpty(bmk))
            {
                BookmarkService.RegisterBookmark(metadata, bmk, area);
                // An area with its own bookmark does not go on to its fixed page content.
                return;
            }

            // On a page without a TOC list, an area showing fixed page content is bookmarked
            // through the content entry at its group index.
            if (area.ContentRange is IFixedPageLayoutRange fxr && fxr.Owner is IFixedPage page && !hasTocFn())
            {
                var content = page.Contents[fxr.GroupIndex];
                bmk = GetBookmark(content, source);
                if (!string.IsNullOrEmpty(bmk))
                {
                    BookmarkService.RegisterBookmark(metadata, bmk, area);
                }
            }
        }

        /// <summary>
        /// Reuses an existing id, creates one when the item has a non-empty document map label for
        /// this source, and returns null otherwise.
        /// </summary>
        internal string GetBookmark(object item, DocumentMapSource source)
        {
            var bmk = _generator.GetBookmark(item);
            if (!string.IsNullOrEmpty(bmk))
            {
                return bmk;
            }

            if (!string.IsNullOrEmpty(DocumentMapBuilder.GetLabel(item, source)))
            {
                return CreateBookmarkImpl(item);
            }

            return null;
        }
#pragma warning restore CA1812// cannot be public - used to instantiate ILayoutPageProcessor extension

        /// <summary>
        /// Returns without effect when the label is empty, a document map or this service is
        /// missing, the map is user-created, or no render or content item is found; otherwise the
        /// content item gets an id before any page is processed.
        /// </summary>
        public static void RegisterBookmark(IDocumentMapItem item, IServiceProvider reportServices, IRenderTreeItem renderItem = null)
        {
            if (item == null || string.IsNullOrEmpty(item.Label))
            {
                return;
            }

            if (!(reportServices.GetService(typeof(DocumentMap)) is DocumentMap map) ||
                map.Source == DocumentMapSource.CreatedByUser)
            {
                return;
            }

            if (!(reportServices.GetService(typeof(AnchorTrackingService)) is AnchorTrackingService ats))
            {
                return;
            }

            if (renderItem == null)
            {
                renderItem = Traversal.ToRenderTreeItem(item);
            }

            if (renderItem == null)
            {
                return;
            }

            var ri = DocumentMapBuilder.GetContentItem(renderItem);
            if (ri == null)
            {
                return;
            }

            ats.CreateBookmark(ri);
        }
    }
}
