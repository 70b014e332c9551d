/*
 * Adapts a SectionDocument to the viewer's document model, exposing its pages, paper size,
 * annotations, link hit testing, click handling and export. Hit testing walks a page's canvas
 * items in order while tracking a stack of clip rectangles, and caches the resulting link
 * rectangles per page on first request. HitTest picks the first rectangle containing a point, and
 * ProcessOnClick turns that link into either a bookmark jump or a hyperlink action.
 * RdfDocumentRenderer, attached to the model through the DocumentRenderer attribute, maps page
 * indices to page views, with one variant for plain pages and one for annotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    [DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
    partial class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IExportableDocument, IDisposable
    {
        private readonly SectionDocument _document;
        private readonly AnnotationBook _annotations;
        /// <summary>
        /// Created lazily by GetCachedHitRecords and keyed by zero-based page index; entries are
        /// never removed or refreshed.
        /// </summary>
        private IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;
        /// <summary>
        /// Filled on the first PaperSize read, so later changes to the printer's paper size are not
        /// seen.
        /// </summary>
        private PaperSize _cachedPaperSize;

        public RdfDocumentModel(SectionDocument document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            _document = document;
            _annotations = CreateAnnotationBook();
            // Both counts are the full page count of the section document.
            PageCount = TotalPageCount = document.Pages.Count;
        }

        internal SectionDocument Document => _document;

        public override Size PaperSize
        {
            get
            {
                // PaperSize values are in hundredths of an inch, so dividing by 100 yields inches;
                // 850 x 1100 becomes 8.5 x 11.
                var ps = _cachedPaperSize ?? Document.Printer.PaperSize;
                _cachedPaperSize = ps;
                return new Size(ps.Width / 100d, ps.Height / 100d);
            }
        }

        public override AnnotationBook Annotations => _annotations;

        public override IDocumentRenderer CreateAnnotationsRenderer()
        {
            return RdfDocumentRenderer.CreateAnnoRenderer(this);
        }

        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            // Unlike GetPage, negative indices are also rejected here.
            if (pageIndex < 0 || pageIndex >= _document.Pages.Count)
                throw new ArgumentException();

            // HitRecord is a struct, so when no record contains the point FirstOrDefault returns a
            // default record whose Item is null, and the method falls through to Empty. Where
            // records overlap, the one produced first in canvas order wins.
            var ih = GetCachedHitRecords(pageIndex).FirstOrDefault(r => r.Bounds.Contains(x, y)).Item;
            if (ih != null)
                return new HitTestInfo(ih);

            return HitTestInfoBase.Empty;
        }

        private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
        {
            if (_hitRecordsCache == null)
                _hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();

            if (!_hitRecordsCache.TryGetValue(pageIndex, out var result))
            {
                // ToArray runs the lazy iterator once, so repeated hit tests on a page do not walk
                // its canvas items again.
                result = GetHitRecords(_document.Pages[pageIndex]).ToArray();
                _hitRecordsCache.Add(pageIndex, result);
            }

            return result;
        }

        /// <summary>
        /// Yields one record per link item whose bounds, cut to the clip in effect when it is
        /// reached, are not empty; tables are searched recursively through their cells' pages.
        /// </summary>
        private static IEnumerable<HitRecord> GetHitRecords(Page page)
        {
            var list = page.CanvasItems;
            if (list == null || list.Count == 0)
                yield break;
            // The clip starts as the whole page in page units.
            var clip = new RectangleF(0f, 0f, page.Size.Width, page.Size.Height);
            var stack = new Stack<RectangleF>();
            foreach (var ci in list.OfType<CanvasItem>().Where(item => item != null))
            {
                switch (ci.Type)
                {
                    case CanvasType.PushClipRect:
                        // Push saves the current clip so the matching pop can restore it after
                        // later IntersectClip items narrow it.
                        stack.Push(clip);
                        break;
                    case CanvasType.PopClipRect:
                        // A pop with nothing saved is ignored and keeps the current clip.
                        if (stack.Count > 0)
                            clip = stack.Pop();
                        break;
                    case CanvasType.IntersectClip:
                        if (ci is IntersectClip ic)
                            clip.Intersect(ic.Rectangle);
                        break;
                    case CanvasType.DrawTextLink:
                    case CanvasType.EnhMetaLink:
                    case CanvasType.JPEGLink:
                    case CanvasType.PINGLink:
                        if (ci is ILinkItem il)
                        {
                            //PROCESS CLIPPING
                            var bounds = RectangleF.Intersect(il.Bounds, clip);
                            // A link lying fully outside the clip gives an empty rectangle and is
                            // dropped, so hidden links cannot be hit.
                            if (!bounds.IsEmpty)
                                yield return new HitRecord(il, bounds);
                        }
                        break;
                    case CanvasType.Table:
                        if (ci is Table table)
                        {
                            foreach (Row row in table.Rows)
                            {
                                foreach (PageCell cell in row.Cells)
                                {
                                    // Records from a cell page are in that page's coordinates and
                                    // are shifted only by the table's left and top edge; the outer
                                    // clip is not applied to them.
                                    foreach (var hit in GetHitRecords(cell.Page))
                                    {
                                        //CORRECT BOUNDS
                                        var bounds = new RectangleF(
                                            hit.Bounds.Left + table.Bounds.Left,
                                            hit.Bounds.Top + table.Bounds.Top,
                                            hit.Bounds.Width,
                                            hit.Bounds.Height);
                                        yield return new HitRecord(hit.Item, bounds);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            if (errorHandler == null)
                throw new ArgumentNullException(nameof(errorHandler));

            // Only HitTestInfo instances built by HitTest reach this branch; they always set
            // AcceptsEvents.
            if (hitTest is HitTestInfo ht && hitTest.AcceptsEvents)
            {
                var item = ((HitTestInfo)hitTest).CanvasItem;
                if (item.Link.StartsWith("TOC://", StringComparison.InvariantCultureIgnoreCase) ||
                    item.Link.StartsWith("TOC:\\\\", StringComparison.InvariantCultureIgnoreCase))
                {
                    var strBookmark = item.Link.Remove(0, 6);
                    // The label must match exactly, and the first matching bookmark is used.
                    var bookmark = _document.Bookmarks.Cast<Bookmark>().FirstOrDefault(bm => bm != null && bm.Label == strBookmark);
                    if (bookmark == null)
                    {
                        errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' was not found!"));
                        return ChangeResult.Empty;
                    }
                    // Bookmark page numbers are one-based, so valid values run from 1 to the page
                    // count.
                    if (bookmark.PageNumber < 1 || bookmark.PageNumber > _document.Pages.Count)
                    {
                        errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' has incorrect page number!"));
                        return ChangeResult.Empty;
                    }

                    var page = _document.Pages[bookmark.PageNumber - 1];
                    // The target rectangle runs from the bookmark's vertical offset to the page
                    // bottom; with offset 200 on a page 1100 high it starts at 200 and is 900
                    // high.
                    var rect = new Rect(0, bookmark.Offset, page.Width, page.Height - bookmark.Offset);
                    IAction act = new BookmarkAction(bookmark.PageNumber - 1, rect);
                    return new ChangeResult(ChangeType.Action, act);
                }

                // Any other link text is handed on unchanged as a hyperlink.
                return new ChangeResult(ChangeType.Action, new HyperlinkAction(item.Link));
            }

            return ChangeResult.Empty;
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            // No tooltips are offered; the result is always empty.
            return string.Empty;
        }

        public bool Export(ExportOptions options, Stream stream)
        {
            // Returns false only when the created export is not an IDocumentExport, and in that
            // case DisposeExport is skipped.
            var export = CreateExport(options);
            switch (export)
            {
                case IDocumentExport documentExport:
                    if (options is RdfExportOptions rdfExOps && rdfExOps.OutputHtml != null)
                    {
                        // An optional PageRange setting is forwarded as given, or null when the
                        // key is absent.
                        var pageRange = options.Settings.ContainsKey("PageRange") ? options.Settings["PageRange"] : null;
                        documentExport.Export(Document, ((RdfExportOptions)options).OutputHtml, pageRange);
                    }
                    else
                    {
                        // Used for every other option type and when no HTML output is set.
                        documentExport.Export(Document, stream);
                    }
                    break;
                default:
                    return false;
            }

            DisposeExport(export, options);
            return true;
        }

        /// <summary>
        /// Carries an HTML output target; when it is non-null, Export writes there instead of to
        /// the stream.
        /// </summary>
        public sealed class RdfExportOptions : ExportOptions
        {
            private readonly GrapeCity.QuaveRen.Export.Html.IOutputHtml _outputHtml;

            public RdfExportOptions(ExportType type, GrapeCity.QuaveRen.Export.Html.IOutputHtml outputHtml)
              : base(type)
            {
                _outputHtml = outputHtml;
            }

            public RdfExportOptions(ExportType type, IDictionary<string, string> settings, GrapeCity.QuaveRen.Export.Html.IOutputHtml outputHtml)
              : base(type, settings)
            {
                _outputHtml = outputHtml;
            }

            public GrapeCity.QuaveRen.Export.Html.IOutputHtml OutputHtml => _outputHtml;
        }

        public void Dispose()
        {
            (_annotations as IDisposable)?.Dispose();
        }

        private AnnotationBook CreateAnnotationBook()
        {
            return new AnnotationBookImpl(this);
        }

        public override IPage GetPage(int pageIndex)
        {
            // Indices at or past the page count raise ArgumentException with the count in the
            // message.
            if (pageIndex >= _document.Pages.Count)
                throw new ArgumentException($"pageIndex has value {pageIndex}, but document contains only {_document.Pages.Count} pages", nameof(pageIndex));
            var page = _document.Pages[pageIndex];
            return RdfPage.Create(page);
        }

        /// <summary>
        /// A link item paired with its clipped, page-relative bounds as produced by GetHitRecords.
        /// </summary>
        private struct HitRecord
        {
            public readonly ILinkItem Item;
            public readonly RectangleF Bounds;

            public HitRecord(ILinkItem item, RectangleF bounds)
            {
                Item = item;
                Bounds = bounds;
            }
        }

        /// <summary>
        /// Always marks itself as accepting events, which ProcessOnClick requires before acting on
        /// the link.
        /// </summary>
        internal class HitTestInfo : HitTestInfoBase
        {
            public HitTestInfo(ILinkItem canvasItem)
            {
                CanvasItem = canvasItem;
                AcceptsEvents = true;
            }

            public ILinkItem CanvasItem { get; private set; }
        }

        /// <summary>
        /// The annotation renderer fetches pages through this virtual method, so a derived model
        /// can change which page is drawn there.
        /// </summary>
        public virtual Page GetSectionPage(int index)
        {
            return _document.Pages[index];
        }
    }

    /// <summary>
    /// Holds one delegate from page index to PageView; the two entry points differ only in which
    /// view constructor they call.
    /// </summary>
    sealed class RdfDocumentRenderer : IDocumentRenderer
    {
        public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            else
                return new RdfDocumentRenderer((int index) => RdfPageView.CreateAnno(model.GetSectionPage(index)));
        }

        private readonly Func<int, PageView> _render;

        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                if (document == null)
                    throw new ArgumentNullException(nameof(document));
                // The attribute ties this factory to RdfDocumentModel, and any other model type is
                // rejected.
                if (!(document is RdfDocumentModel))
                    throw new ArgumentException("Expected RdfDocumentModel document");

                var model = (RdfDocumentModel)document;
                var doc = model.Document;
                // The page collection is captured once, so plain rendering reads pages straight
                // from the document without going through GetSectionPage.
                return new RdfDocumentRenderer((int index) => RdfPageView.Create(doc.Pages[index]));
            }

            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                // The device kind is ignored; every device gets the same renderer.
                return Create(context, document);
            }
        }

        private RdfDocumentRenderer(Func<int, PageView> render)
        {
            _render = render;
        }

        public PageView RenderPage(int index)
        {
            // Out-of-range indices are not checked here and go straight to the delegate.
            return _render.Invoke(index);
        }
    }
}
