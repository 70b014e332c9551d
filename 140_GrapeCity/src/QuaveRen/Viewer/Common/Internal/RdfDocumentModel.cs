/*
 * Exposes a paged report document to the viewer, with page lookup, paper size, annotations and
 * clickable links. HitTest turns a page point into a link by scanning that page's canvas items
 * once, recording each link's visible rectangle, and caching those records per page.
 * ProcessOnClick then turns the hit into one of two actions. A link starting with a TOC prefix
 * becomes a jump to a matching bookmark, and any other link becomes a hyperlink action. Rendering
 * is handed to RdfDocumentRenderer through the attribute on the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Core.Toc;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	[DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
	internal class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IDisposable
	{

		private readonly SectionDocument _document;
		private readonly AnnotationBook _annotations;
		private IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;

		private IDocumentFontsFactory _fontsFactory;
		private GrapeCity.QuaveRen.Printing.PaperSize _cachedPaperSize;

		public RdfDocumentModel(SectionDocument document)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			_document = document;
			// The annotation book is given this model, so it is created after _document is set.
			_annotations = CreateAnnotationBook();
			TotalPageCount = PageCount = _document.Pages.Count;
		}

		internal SectionDocument Document => _document;

		internal IDocumentFontsFactory FontsFactory
		{
			get
			{
				// Built on first use and then reused: the document's own font resolver is
				// preferred, and the global font set is the fallback.
				if ( _fontsFactory == null )
					_fontsFactory = _document.FontResolver != null
						? new FontResolver.CustomDocumentFontsFactory( _document.FontResolver )
						: new FontResolver.CustomDocumentFontsFactory( GlobalFonts.Fonts );
				return _fontsFactory;
			}
		}

		public override GrapeCity.Viewer.Common.Size PaperSize
		{
			get
			{
				// The printer's paper size is read once and cached; later calls reuse it even if
				// the printer settings change. Width and height are divided by 100, so 850 becomes
				// 8.5.
				var paperSize = _cachedPaperSize ?? Document.Printer.PaperSize;
				_cachedPaperSize = paperSize;
				return new GrapeCity.Viewer.Common.Size(paperSize.Width / 100d, paperSize.Height / 100d);
			}
		}

		public override AnnotationBook Annotations
		{
			get { return _annotations; }
		}

		public override IDocumentRenderer CreateAnnotationsRenderer()
		{
			return RdfDocumentRenderer.CreateAnnoRenderer(this);
		}

		public HitTestInfoBase HitTest(int pageIndex, float x, float y)
		{
			if (pageIndex < 0 || pageIndex >= _document.Pages.Count)
				throw new ArgumentException();
			// The first record whose rectangle contains the point wins, in canvas order. When none
			// matches, FirstOrDefault yields a default HitRecord whose Item is null, so the result
			// is Empty.
			var pageItem = GetCachedHitRecords(pageIndex).FirstOrDefault(r => r.Bounds.Contains(x, y)).Item;
            if (pageItem != null)
                return new LinkHitTestInfo(pageItem);
            return HitTestInfoBase.Empty;
        }

		private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
		{
			if (_hitRecordsCache == null)
				_hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();
			if (!_hitRecordsCache.TryGetValue(pageIndex, out var result))
			{
				// ToArray runs the lazy iterator once, so each page is scanned a single time
				// however often it is hit-tested.
				result = GetHitRecords(_document.Pages[pageIndex]).ToArray();
				_hitRecordsCache.Add(pageIndex, result);
			}
			return result;
		}

		private static IEnumerable<HitRecord> GetHitRecords(GrapeCity.QuaveRen.Core.Document.Page page)
		{
			var canvasItems = page.CanvasItems;
			if ( canvasItems == null || canvasItems.Count == 0 )
				yield break;
			var size = page.Size;
			var pageRc = new System.Drawing.RectangleF(0, 0, size.Width, size.Height);
			// Save pushes the current clip rectangle and Restore pops it back, so a clip set
			// between the two stops applying after Restore. A Restore with nothing saved is
			// ignored.
			var intersectStack = new Stack<System.Drawing.RectangleF>();
			foreach (var item in canvasItems.OfType<CanvasItem>().Where(item => item != null))
			{
				switch (item.Type)
				{
					case CanvasType.Save:
						intersectStack.Push(pageRc);
						break;
					case CanvasType.Restore:
						if (intersectStack.Count > 0)
							pageRc = intersectStack.Pop();
						break;
					case CanvasType.IntersectClip:
						if ( item is IntersectClip cl )
							pageRc.Intersect( cl.Rectangle );
						break;
					case CanvasType.Picture:
					case CanvasType.Drawing:
					case CanvasType.Line:
					case CanvasType.Image:
						if (!(item is ILinkItem linkItem))
							continue;
						var visiblePart = System.Drawing.RectangleF.Intersect(linkItem.Bounds, pageRc);
						// Links clipped entirely out of view produce no record.
						if (visiblePart.IsEmpty)
							continue;
						yield return new HitRecord(linkItem, visiblePart);
						break;
					case CanvasType.Table:
						if (!(item is Table tbl))
							continue;
						// Each cell's page is scanned recursively, and its record bounds are
						// shifted by the table's left and top. This puts a cell link's coordinates
						// in page space.
						foreach (GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Row rw in tbl.Rows)
						foreach (PageCell cell in rw.Cells)
						foreach (var rec in GetHitRecords(cell.Page))
						{
							var itemB = new System.Drawing.RectangleF(rec.Bounds.Left + tbl.Bounds.Left, rec.Bounds.Top + tbl.Bounds.Top, rec.Bounds.Width, rec.Bounds.Height);
							yield return new HitRecord(rec.Item, itemB);
						}
						break;
					default:
						break;
				}
			}
		}

        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            if (errorHandler == null)
                throw new ArgumentNullException(nameof(errorHandler));
            if (!(hitTest is LinkHitTestInfo hyper))
                return ChangeResult.Empty;
            if (!hitTest.AcceptsEvents)
                return ChangeResult.Empty;
            // HitTest only builds LinkHitTestInfo with AcceptsEvents set to true, so results from
            // HitTest always reach this point.
            var link = hyper.CanvasItem;
            
            // Bookmark is : TOC://Document Map/Orders with Tax!4
            if( link.Link.StartsWith( "TOC://", StringComparison.InvariantCultureIgnoreCase )
                || link.Link.StartsWith( "TOC:\\\\", StringComparison.InvariantCultureIgnoreCase ) )
            {
                var strBookmark = link.Link.Remove( 0, 6 );
                var bookmark = _document.Bookmarks.Cast<Bookmark>().FirstOrDefault( bm => bm?.Label == strBookmark );
                if( bookmark == null )
                {
                    errorHandler.HandleError( new ErrorInfo( ErrorInfo.Level.Warning, $"The bookmark: '{strBookmark}' was not found!" ) );
                    return ChangeResult.Empty;
                }
                // Bookmark page numbers are 1-based; a number outside 1..Count is reported as a
                // warning rather than thrown.
                if( bookmark.PageNumber < 1 || bookmark.PageNumber > _document.Pages.Count )
                {
                    errorHandler.HandleError( new ErrorInfo( ErrorInfo.Level.Warning, $"The bookmark: '{strBookmark}' has incorrect page number!" ) );
                    return ChangeResult.Empty;
                }
                var page = _document.Pages[bookmark.PageNumber - 1];
                // The target rectangle starts at the bookmark's vertical offset and runs to the
                // bottom of the page.
                var rect = new Rect( 0, bookmark.Offset, page.Width, page.Height - bookmark.Offset );

                var bmAct = new BookmarkAction( bookmark.PageNumber - 1, rect );
                return new ChangeResult( ChangeType.Action, bmAct );
            }

            var action = new HyperlinkAction( link.Link );
            return new ChangeResult( ChangeType.Action, action );
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
		{
			return string.Empty;
		}

		public void Dispose()
		{
			((IDisposable)_annotations)?.Dispose();
		}

		private AnnotationBook CreateAnnotationBook()
		{
			return new PagedAnnotationBook( this );
		}

        public override IPage GetPage(int pageIndex)
        {
            // An index at or past the page count throws with a message that gives the page count.
            if (pageIndex < _document.Pages.Count)
                return RdfPageModel.Create(_document.Pages[pageIndex]);
            throw new ArgumentException($"pageIndex has value {pageIndex}, but document contains only {_document.Pages.Count} pages", nameof(pageIndex));
        }

        public virtual Page GetSectionPage(int index)
        {
			return _document.Pages[index];
        }

		/// <summary>
		/// Pairs a link item with the part of its bounds that is visible on the page, in page
		/// coordinates.
		/// </summary>
		private readonly struct HitRecord
		{
			public readonly ILinkItem Item;
			public readonly System.Drawing.RectangleF Bounds;
			public HitRecord(ILinkItem item, System.Drawing.RectangleF bounds)
			{
				Item = item;
				Bounds = bounds;
			}
		}

        internal class LinkHitTestInfo : HitTestInfoBase
        {
            public LinkHitTestInfo(ILinkItem canvasItem)
            {
                CanvasItem = canvasItem;
                AcceptsEvents = true;
            }

            public ILinkItem CanvasItem { get; private set; }
        }
	}
}
