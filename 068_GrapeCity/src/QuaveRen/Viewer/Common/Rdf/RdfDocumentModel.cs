/*
 * Presents a section-report document to the viewer's document model as pages, annotations and
 * clickable links. Paper size is read from the document's printer settings once and cached. Hit
 * testing walks a page's drawing items, keeps track of clip rectangles, and records the visible
 * bounds of each link item, including links inside table cells. The records for each page are
 * built on first use and cached by page index. A click on a hit turns into either a jump to a
 * bookmark, for TOC links, or a hyperlink action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Section;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	[DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
	internal class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IDisposable
	{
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

		internal class HitTestInfo : HitTestInfoBase
		{
			public ILinkItem CanvasItem
			{
				get;
				private set;
			}

			public HitTestInfo(ILinkItem canvasItem)
			{
				CanvasItem = canvasItem;
				AcceptsEvents = true;
			}
		}

		private readonly SectionDocument _document;

		private readonly GrapeCity.Viewer.Common.Model.Annotations.AnnotationBook _annotations;

		/// <summary>
		/// Lazily created; one hit-record array per page index, built on the first hit test of that
		/// page and never rebuilt.
		/// </summary>
		private IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;

		private PaperSize _cachedPaperSize;

		internal SectionDocument Document => _document;

		public override GrapeCity.Viewer.Common.Size PaperSize
		{
			get
			{
				// PaperSize dimensions are in hundredths of an inch, so Letter (850 x 1100)
				// becomes 8.5 x 11.
				PaperSize paperSize = _cachedPaperSize ?? Document.Printer.PaperSize;
				_cachedPaperSize = paperSize;
				return new GrapeCity.Viewer.Common.Size((double)paperSize.Width / 100.0, (double)paperSize.Height / 100.0);
			}
		}

		public override GrapeCity.Viewer.Common.Model.Annotations.AnnotationBook Annotations => _annotations;

		public RdfDocumentModel(SectionDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			_document = document;
			_annotations = CreateAnnotationBook();
			// Both counts come from the document's fixed page collection.
			PageCount = (TotalPageCount = document.Pages.Count);
		}

		public override IDocumentRenderer CreateAnnotationsRenderer()
		{
			return RdfDocumentRenderer.CreateAnnoRenderer(this);
		}

		public HitTestInfoBase HitTest(int pageIndex, float x, float y)
		{
			if (pageIndex < 0 || pageIndex >= _document.Pages.Count)
			{
				throw new ArgumentException();
			}
			// The first record containing the point wins, in drawing order. When nothing matches,
			// FirstOrDefault returns a default struct whose Item is null, which maps to Empty.
			ILinkItem linkItem = GetCachedHitRecords(pageIndex).FirstOrDefault((HitRecord r) => r.Bounds.Contains(x, y)).Item;
			if (linkItem == null)
			{
				return HitTestInfoBase.Empty;
			}
			return new HitTestInfo(linkItem);
		}

		private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
		{
			if (_hitRecordsCache == null)
			{
				_hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();
			}
			if (!_hitRecordsCache.TryGetValue(pageIndex, out var value))
			{
				// ToArray runs the lazy iterator once, so later hit tests reuse the materialised
				// list.
				value = GetHitRecords(_document.Pages[pageIndex]).ToArray();
				_hitRecordsCache.Add(pageIndex, value);
			}
			return value;
		}

		private static IEnumerable<HitRecord> GetHitRecords(GrapeCity.QuaveRen.Core.Document.Page page)
		{
			IList<CanvasItem> canvasItems = page.CanvasItems;
			if (canvasItems != null && canvasItems.Count != 0)
			{
				// The starting clip is the whole page; PushClipRect saves the current clip,
				// PopClipRect restores it, and IntersectClip narrows it in place.
				RectangleF clipRect = new RectangleF(0f, 0f, page.Size.Width, page.Size.Height);
				Stack<RectangleF> clipStack = new Stack<RectangleF>();
				foreach (CanvasItem item in canvasItems.OfType<CanvasItem>().Where((CanvasItem item) => item != null))
				{
					switch (item.Type)
					{
					case CanvasType.PushClipRect:
						clipStack.Push(clipRect);
						break;
					case CanvasType.PopClipRect:
						// Extra pops beyond the pushes are ignored, leaving the current clip
						// unchanged.
						if (clipStack.Count > 0)
						{
							clipRect = clipStack.Pop();
						}
						break;
					case CanvasType.IntersectClip:
					{
						if (item is IntersectClip intersectClip)
						{
							clipRect.Intersect(intersectClip.Rectangle);
						}
						break;
					}
					case CanvasType.EnhMetaLink:
					case CanvasType.JPEGLink:
					case CanvasType.PINGLink:
					case CanvasType.DrawTextLink:
					{
						if (!(item is ILinkItem linkItem))
						{
							break;
						}
						// Only the part of the link inside the current clip is hit-testable; fully
						// clipped links produce no record.
						RectangleF visibleBounds = RectangleF.Intersect(linkItem.Bounds, clipRect);
						if (!visibleBounds.IsEmpty)
						{
							yield return new HitRecord(linkItem, visibleBounds);
						}
						break;
					}
					case CanvasType.Table:
					{
						if (!(item is GrapeCity.QuaveRen.Document.Section.Table table))
						{
							break;
						}
						foreach (Row row in table.Rows)
						{
							foreach (PageCell cell in row.Cells)
							{
								// Each cell's records are computed against that cell's own page,
								// then shifted by the table's top-left corner. For example, a link
								// at (5,5) in a table at (100,200) records at (105,205), with its
								// size unchanged; the outer clip is not applied to these records.
								foreach (HitRecord hitRecord in GetHitRecords(cell.Page))
								{
									RectangleF bounds = new RectangleF(hitRecord.Bounds.Left + table.Bounds.Left, hitRecord.Bounds.Top + table.Bounds.Top, hitRecord.Bounds.Width, hitRecord.Bounds.Height);
									yield return new HitRecord(hitRecord.Item, bounds);
								}
							}
						}
						break;
					}
					}
				}
			}
		}

		public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
		{
			if (errorHandler == null)
			{
				throw new ArgumentNullException("errorHandler");
			}
			if (hitTest is HitTestInfo hitTestInfo && hitTest.AcceptsEvents)
			{
				ILinkItem canvasItem = hitTestInfo.CanvasItem;
				if (canvasItem.Link.StartsWith("TOC://", StringComparison.InvariantCultureIgnoreCase) || canvasItem.Link.StartsWith("TOC:\\\\", StringComparison.InvariantCultureIgnoreCase))
				{
					string strBookmark = canvasItem.Link.Remove(0, 6);
					Bookmark bookmark = _document.Bookmarks.Cast<Bookmark>().FirstOrDefault((Bookmark bm) => bm != null && bm.Label == strBookmark);
					if (bookmark == null)
					{
						errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' was not found!"));
						return ChangeResult.Empty;
					}
					// Bookmark page numbers are 1-based, so valid values run from 1 to the page
					// count.
					if (bookmark.PageNumber < 1 || bookmark.PageNumber > _document.Pages.Count)
					{
						errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' has incorrect page number!"));
						return ChangeResult.Empty;
					}
					GrapeCity.QuaveRen.Document.Section.Page page = _document.Pages[bookmark.PageNumber - 1];
					// The target runs from the bookmark's vertical offset down to the bottom of
					// the page.
					Rect target = new Rect(0.0, bookmark.Offset, page.Width, page.Height - bookmark.Offset);
					IAction action = new BookmarkAction(bookmark.PageNumber - 1, target);
					return new ChangeResult(ChangeType.Action, action);
				}
				// Any link that is not a TOC link is passed on as a hyperlink with its text
				// unchanged.
				return new ChangeResult(ChangeType.Action, new HyperlinkAction(canvasItem.Link));
			}
			return ChangeResult.Empty;
		}

		public string GetTooltipText(HitTestInfoBase hitTest)
		{
			return string.Empty;
		}

		public void Dispose()
		{
			_annotations?.Dispose();
		}

		private AnnotationBook CreateAnnotationBook()
		{
			return new AnnotationBookImpl(this);
		}

		public override IPage GetPage(int pageIndex)
		{
			if (pageIndex >= _document.Pages.Count)
			{
				throw new ArgumentException($"pageIndex has value {pageIndex}, but document contains only {_document.Pages.Count} pages", "pageIndex");
			}
			return RdfPage.Create(_document.Pages[pageIndex]);
		}

		/// <summary>
		/// Used by the annotation renderer to get the page to draw.
		/// </summary>
		public virtual GrapeCity.QuaveRen.Document.Section.Page GetSectionPage(int index)
		{
			return _document.Pages[index];
		}
	}
}
