using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using MD = GrapeCity.QuaveRen.Document;
using MDS = GrapeCity.QuaveRen.Document.Section;
using Size = GrapeCity.Viewer.Common.Size;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// The implementation of DocumentModel for RDF(Rpx+Dll) document
	/// </summary>
	/// <seealso cref="GrapeCity.Viewer.Common.Model.BaseDocumentModelImpl" />
	/// <seealso cref="GrapeCity.Viewer.Common.Model.Interactivity.IInteractiveDocument" />
	/// <seealso cref="GrapeCity.Viewer.Common.Model.IExportableDocument" />
	/// <seealso cref="System.IDisposable" />
	[DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
	internal partial class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IExportableDocument, IDisposable
	{
		private readonly MD.SectionDocument _document;

		private readonly AnnotationBook _annotations;

		/// <summary>
		/// Hit records per page index, built on first hit test of that page and kept for the life
		/// of the model; it is created lazily so a document never hit-tested allocates nothing.
		/// </summary>
		private System.Collections.Generic.IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;

		/// <summary>
		/// The printer paper size is read once and reused, so later changes to the printer settings
		/// are not seen here.
		/// </summary>
		private System.Drawing.Printing.PaperSize _cachedPaperSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="RdfDocumentModel"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public RdfDocumentModel(MD.SectionDocument document)
		{
			if (document == null) throw new ArgumentNullException(nameof(document));
			_document = document;
			_annotations = CreateAnnotationBook();
			PageCount = TotalPageCount = document.Pages.Count;
		}

		internal MD.SectionDocument Document => _document;

		/// <summary>
		/// The size of the paper in pixels.
		/// </summary>
		/// <returns>The size of the paper.</returns>
		public override Size PaperSize
		{
			get
			{
				// Paper size is kept in hundredths of an inch, so 850 x 1100 becomes 8.5 x 11.
				var paperSize = _cachedPaperSize ?? Document.Printer.PaperSize;
				_cachedPaperSize = paperSize;
				return new Size((double)paperSize.Width / 100, (double)paperSize.Height / 100);
			}
		}

		/// <summary>
		/// Gets the object for work with annotations.
		/// </summary>
		/// <value>The annotations object.</value>
		public override AnnotationBook Annotations => _annotations;

		/// <summary>
		/// Create instance of  <see cref="T:GrapeCity.Viewer.Common.IDocumentRenderer"/> interface.
		/// </summary>
		/// <returns>Instance of  <see cref="T:GrapeCity.Viewer.Common.IDocumentRenderer"/>.</returns>
		public override IDocumentRenderer CreateAnnotationsRenderer() => RdfDocumentRenderer.CreateAnnoRenderer(this);

		/// <summary>
		/// Gets test object and size for specified page and point.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="x">The x coordinate in inches.</param>
		/// <param name="y">The y coordinate in inches.</param>
		/// <returns>Instance of the <see cref="HitTestInfoBase"/> class.</returns>
		public HitTestInfoBase HitTest(int pageIndex, float x, float y)
		{
			// Only indexes from zero to Pages.Count minus one are accepted; the cache below relies
			// on that.
			if (pageIndex < 0 || pageIndex >= _document.Pages.Count)
				throw new ArgumentException();
			// HitRecord is a struct, so with no match FirstOrDefault returns a default record
			// whose Item is null, which is handled as the empty result.
			var item = GetCachedHitRecords(pageIndex)
				.FirstOrDefault(r => r.Bounds.Contains(x, y))
				.Item;
			if (item == null) return HitTestInfoBase.Empty;
			return new HitTestInfo(item);
		}

		private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
		{
			if (_hitRecordsCache == null) _hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();
			if (!_hitRecordsCache.TryGetValue(pageIndex, out var records))
			{
				// The records are copied to an array so the lazy iterator runs once and later hit
				// tests do not walk the canvas again.
				records = GetHitRecords(_document.Pages[pageIndex]).ToArray();
				_hitRecordsCache.Add(pageIndex, records);
			}
			return records;
		}

		/// <summary>
		/// Walks the canvas in drawing order and keeps the current clip as it goes, so every link
		/// is cut to the area that was actually visible when it was drawn.
		/// </summary>
		private static IEnumerable<HitRecord> GetHitRecords(MDS.Page page)
		{
			var canvasItems = page.CanvasItems;
			if (canvasItems == null || canvasItems.Count == 0) yield break;
			// The starting clip is the whole page, so links outside the page area are never
			// reported.
			var clipRect = new RectangleF(0, 0, page.Size.Width, page.Size.Height);
			var clipStack = new Stack<RectangleF>();
			foreach (var item in canvasItems.OfType<MDS.CanvasItem>().Where(item => item != null))
			{
				switch (item.Type)
				{
					case MDS.CanvasType.PushClipRect:
						// The clip is saved before it changes, and the matching pop restores it,
						// so a nested intersect only narrows items until its pop.
						clipStack.Push(clipRect);
						break;
					case MDS.CanvasType.PopClipRect:
						// An unmatched pop is ignored and the current clip stays as it is.
						if (clipStack.Count > 0)
						{
							clipRect = clipStack.Pop();
						}
						break;
					case MDS.CanvasType.IntersectClip:
						if (item is MDS.IntersectClip intersectItem)
						{
							// RectangleF is a struct, so Intersect narrows the local clip in
							// place.
							clipRect.Intersect(intersectItem.Rectangle);
						}
						break;
					case MDS.CanvasType.DrawTextLink:
					case MDS.CanvasType.EnhMetaLink:
					case MDS.CanvasType.JPEGLink:
					case MDS.CanvasType.PINGLink:
						if (item is MDS.ILinkItem link)
						{
							// A link fully hidden by the clip gives an empty intersection and
							// cannot be clicked.
							var intersection = RectangleF.Intersect(link.Bounds, clipRect);
							if (!intersection.IsEmpty)
							{
								yield return new HitRecord(link, intersection);
							}
						}
						break;
					case MDS.CanvasType.Table:
						if (item is MDS.Table table)
						{
							foreach (MDS.Row row in table.Rows)
							{
								foreach (MDS.PageCell cell in row.Cells)
								{
									// Cell content is walked with its own page clip; its records
									// are then moved from the cell's coordinates into page
									// coordinates by adding the table's left and top offset.
									foreach (var record in GetHitRecords(cell.Page))
									{
										var bounds = new RectangleF(record.Bounds.Left + table.Bounds.Left, record.Bounds.Top + table.Bounds.Top, record.Bounds.Width, record.Bounds.Height);
										yield return new HitRecord(record.Item, bounds);
									}
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Processes the OnClick event to get the action on hyperlink.
		/// </summary>
		/// <param name="hitTest">The hit test information.</param>
		/// <param name="errorHandler">The error handler.</param>
		/// <returns>The action wrapped into instance of the <see cref="ChangeResult"/>.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
		{
			if (errorHandler == null) throw new ArgumentNullException(nameof(errorHandler));

			if (hitTest is HitTestInfo htInfo && hitTest.AcceptsEvents)
			{
				var linkItem = htInfo.CanvasItem;
				// Table of contents links use either slash form. Both prefixes are six characters
				// long, so Remove(0, 6) leaves only the bookmark label.
				if (linkItem.Link.StartsWith("TOC://", StringComparison.InvariantCultureIgnoreCase) ||
					linkItem.Link.StartsWith("TOC:\\\\", StringComparison.InvariantCultureIgnoreCase))
				{
					string strBookmark = linkItem.Link.Remove(0, 6);

					// The first bookmark whose label matches exactly wins; a missing or
					// out-of-range bookmark gives a warning and no action.
					var bm = _document.Bookmarks.Cast<MDS.Bookmark>().FirstOrDefault(
						i => i != null && i.Label == strBookmark);
					if (bm == null)
					{
						errorHandler.HandleError(new GrapeCity.Viewer.Common.Model.ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' was not found!"));
						return ChangeResult.Empty;
					}
					if (bm.PageNumber < 1 || bm.PageNumber > _document.Pages.Count)
					{
						errorHandler.HandleError(new GrapeCity.Viewer.Common.Model.ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' has incorrect page number!"));
						return ChangeResult.Empty;
					}
					// Bookmark page numbers start at one and page indexes start at zero. The
					// target rectangle begins at the bookmark offset and runs to the bottom of the
					// page.
					var page = _document.Pages[bm.PageNumber - 1];
					var screenRect = new Rect(0, bm.Offset, page.Width, page.Height - bm.Offset);
					var action = new BookmarkAction(bm.PageNumber - 1, screenRect);
					return new ChangeResult(ChangeType.Action, action);

				}
				else
				{
					var action = new HyperlinkAction(linkItem.Link);
					return new ChangeResult(ChangeType.Action, action);
				}
			}

			return ChangeResult.Empty;
		}

		/// <summary>
		/// Gets the tooltip text for specified hit test result.
		/// </summary>
		/// <param name="hitTest">The hit test result.</param>
		/// <returns>The string with text for tooltip or empty string if no tooltip must be shown.</returns>
		public string GetTooltipText(HitTestInfoBase hitTest) => string.Empty;

		/// <summary>
		/// Exports document to stream with specified export settings.
		/// </summary>
		/// <param name="options">The export options.</param>
		/// <param name="stream">The stream.</param>
		/// <returns>The flag indicating successfull operation or not.</returns>
		public bool Export(ExportOptions options, Stream stream)
		{
			var export = CreateExport(options);
			if (export == null) return false;

			// HTML output is written through the given IOutputHtml with an optional PageRange
			// setting; every other export is written to the stream.
			if (options is RdfExportOptions rdfOptions && rdfOptions.OutputHtml != null)
			{
				var pageRange = options.Settings.ContainsKey("PageRange") ? options.Settings["PageRange"] : null;
				export.Export(Document, rdfOptions.OutputHtml, pageRange);
			}
			else
				export.Export(Document, stream);

			// The export object is released only on the success path; an exception from Export
			// skips this call.
			DisposeExport(export, options);
			return true;
		}

		/// <summary>
		/// The implementation of the Dispose pattern.
		/// </summary>
		public void Dispose() => _annotations?.Dispose();

		private AnnotationBook CreateAnnotationBook() => new AnnotationBookImpl(this);

		/// <summary>
		/// Gets the page for specified index. This page is used internally by various renderers.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <returns>Instance of the <see cref="RdfPage"/> class.</returns>
		/// <exception cref="ArgumentException">pageIndex has value {pageIndex}, but document contains only {pageCount} pages  - pageIndex</exception>
		public override IPage GetPage(int pageIndex)
		{
			// Only the upper bound is checked here; a negative index goes on to the page
			// collection.
			if (pageIndex >= _document.Pages.Count)
				throw new ArgumentException($"pageIndex has value {pageIndex}, but document contains only {_document.Pages.Count} pages", nameof(pageIndex));
			return RdfPage.Create(_document.Pages[pageIndex]);
		}

		/// <summary>
		/// Gets the page for specified index. This page can be used for calculations on the Reporting side.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>Instance of the <see cref="MDS.Page"/> class.</returns>
		public virtual MDS.Page GetSectionPage(int index) => _document.Pages[index];

		/// <summary>
		/// Information about the item on the page.
		/// </summary>
		private struct HitRecord
		{
			public readonly MDS.ILinkItem Item;
			public readonly RectangleF Bounds;

			public HitRecord(MDS.ILinkItem item, RectangleF bounds)
			{
				Item = item;
				Bounds = bounds;
			}
		}

		/// <summary>
		/// Hit test info object.
		/// </summary>
		/// <seealso cref="GrapeCity.Viewer.Common.Model.Interactivity.HitTestInfoBase" />
		internal class HitTestInfo : HitTestInfoBase
		{
			/// <summary>Initializes a new instance of the <see cref="T:RdfDocumentModel.HitTestInfo" /> class.</summary>
			/// <param name="canvasItem">The canvas item for which the hit test has been made.</param>
			public HitTestInfo(MDS.ILinkItem canvasItem)
			{
				CanvasItem = canvasItem;
				AcceptsEvents = true;
			}

			/// <summary>Gets or sets the canvas item for which the hit test has been made.</summary>
			/// <value>The canvas item.</value>
			public MDS.ILinkItem CanvasItem { get; private set; }
		}

		/// <summary>
		/// The document specific export options.
		/// </summary>
		/// <seealso cref="GrapeCity.Viewer.Common.Model.ExportOptions" />
		public sealed class RdfExportOptions : ExportOptions
		{
			private readonly IOutputHtml _outputHtml;

			/// <summary>Initializes a new instance of the <see cref="T:RdfDocumentModel.RdfExportOptions" /> class.</summary>
			/// <param name="type">The type.</param>
			/// <param name="outputHtml">The output HTML.</param>
			public RdfExportOptions(ExportType type, IOutputHtml outputHtml) : base(type)
			{
				_outputHtml = outputHtml;
			}

			/// <summary>Initializes a new instance of the <see cref="RdfExportOptions"/> class.</summary>
			/// <param name="type">The type.</param>
			/// <param name="settings">The settings.</param>
			/// <param name="outputHtml">The output HTML.</param>
			public RdfExportOptions(ExportType type, IDictionary<string, string> settings, IOutputHtml outputHtml) : base(type, settings)
			{
				_outputHtml = outputHtml;
			}

			/// <summary>Gets the output HTML.</summary>
			/// <value>The output HTML.</value>
			public IOutputHtml OutputHtml => _outputHtml;
		}
	}
}
