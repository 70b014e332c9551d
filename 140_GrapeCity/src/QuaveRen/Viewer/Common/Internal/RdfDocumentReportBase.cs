/*
 * Base model for viewer reports backed by a SectionDocument. The execute command runs LoadImpl,
 * which wraps the document in an RdfDocumentModel and subscribes to Pages.Changed. On each change
 * it pushes the page count and the largest page size to the consumer through the synchronization
 * context. Non-changeable documents load on the calling thread, pumping UI messages with DoEvents
 * and delivering updates with Send. Other documents load through a ReportLoader with Post.
 * OnLoadFinished then sets the final state, extracts bookmarks and unsubscribes the handler. A
 * _disposed flag makes queued size updates harmless after disposal.
 */
using System;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Components.ViewPages;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Rendering.Page;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public abstract class RdfDocumentReportBase : ReportModelBase
	{
		/// <summary>
		/// Immutable result of PageSettings: orientation, paper size and whether the paper size is
		/// the default one.
		/// </summary>
		internal sealed class PageSetupInfo
		{
			public PageSetupInfo(GrapeCity.Viewer.Common.Model.PageSetup.Orientation orientation, GrapeCity.Viewer.Common.Model.PageSetup.PaperSize paperSize,
				bool defaultPaperSize)
			{
				this.Orientation = orientation;
				this.PaperSize = paperSize;
				this.DefaultPaperSize = defaultPaperSize;
			}

			public GrapeCity.Viewer.Common.Model.PageSetup.Orientation Orientation { get; }
			public GrapeCity.Viewer.Common.Model.PageSetup.PaperSize PaperSize { get; }
			public bool DefaultPaperSize { get; }
		}

		protected RdfDocumentReportBase(SynchronizationContext context, IDocumentConsumer consumer)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (consumer == null)
			{
				throw new ArgumentNullException("consumer");
			}
			_context = context;
			_consumer = consumer;
		}

		public override void Dispose()
		{
			// Set first so that SetPageCountAndSize calls still queued on the context do nothing
			// after disposal.
			_disposed = true;

			if (_reportLoader != null)
			{
				_reportLoader.Dispose();
			}

			base.Dispose();
		}

		public SectionDocument Document { get; protected set; }

		protected readonly System.Threading.SynchronizationContext _context;

		private readonly IDocumentConsumer _consumer;

		protected abstract void LoadDocument(SectionDocument document);

		internal abstract PageSetupInfo PageSettings { get; }

		protected virtual bool IsDocumentChangeable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Use this method instead of direct assignment to Document.
		/// Helps to avoid direct dependence on the method of passing IPreviewModel to user interface.
		/// </summary>
		/// <param name="model">Document model.</param>
		protected void SetDocument(DocumentModel model)
		{
			_consumer.Document = model;
		}

		protected void HandleError(Exception e)
		{
			HandleError(_consumer, e);
		}

		protected override IDelegateCommand CreateExecuteCommand()
		{
			// The command can't start while a load is InProgress, so LoadImpl never overlaps
			// itself.
			return new DelegateCommand(
				LoadImpl,
				() => LoadState != GrapeCity.Viewer.Common.LoadState.InProgress
				);
		}

		protected virtual SectionDocument CreateDocument()
		{
			Document = new SectionDocument();
			return Document;
		}

		protected override void CancelLoad()
		{
			base.CancelLoad();
			if (_reportLoader != null) {
				_reportLoader.CancelAsync();
			}
		}

		private void LoadImpl()
		{
			// Send blocks until the consumer shows the wait message, before any loading begins.
			_context.Send(o => _consumer.ShowWaitMessage = true, null);
			LoadState = default(GrapeCity.Viewer.Common.LoadState);

			var document = CreateDocument();

			var model = new RdfDocumentModel(document)
			{
				TotalPageCount = MaxTotalPageCount
			};

			// ...it might be cancelled (by closing the document, for instance).
			if (LoadState == GrapeCity.Viewer.Common.LoadState.Error)
			{
				return;
			}

			// These locals are captured by the Changed handler: index remembers how many pages
			// were already measured, so each event scans only new pages, e.g. 3 pages then 5 pages
			// scans pages 3 and 4 only.
			int index = 0;
			Size maxPageSize = Size.Empty;
			bool isModelSet = false;

			Action<SendOrPostCallback, object> postMethod = _context.Post;

			// Synchronous loads run on the context's thread, so updates are applied immediately
			// with Send; background loads queue them with Post.
			if (!IsDocumentChangeable)
			{
				postMethod = _context.Send;
			}
			GrapeCity.QuaveRen.Core.Document.ChangedEventHandler h = (s, e) =>
			{
				var report = _reportLoader;
				// Ignores page changes once cancellation is pending, so no further updates reach
				// the consumer.
				if (report != null && report.PendingCancellation)
				{
					return;
				}
				var count = document.Pages.Count;

				maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref index);

				// The model is handed to the consumer only once, when the first page exists.
				if (!isModelSet && count > 0)
				{
					postMethod(o => SetDocument(model), null);
					isModelSet = true;
				}

				if (_consumer.ShowWaitMessage && count > 0)
				{
					postMethod(o => _consumer.ShowWaitMessage = false, null);
				}
				postMethod(o => SetPageCountAndSize(model, count, maxPageSize), null);

				// Stops background generation once the requested page count is reached; zero means
				// no limit.
				if (count == NumberOfPages && NumberOfPages != 0)
				{
					var loader = _reportLoader;
					if (loader != null)
					{
						loader.CancelAsync();
					}
				}
			};

			document.Pages.Changed += h;
			
			LoadState = GrapeCity.Viewer.Common.LoadState.InProgress;
			ExtractBookmarksAction = () =>
				model.Bookmarks = document.ExtractBookmarks() ?? new TocTreeNode(string.Empty);
			ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode(string.Empty);
			// Non-changeable path: loading runs right here, and DoEvents on each page change keeps
			// the UI responsive meanwhile.
			if (!IsDocumentChangeable)
			{
				GrapeCity.QuaveRen.Core.Document.ChangedEventHandler h1 =
					(sender, args) => System.Windows.Forms.Application.DoEvents();
				document.Pages.Changed += h1;
				try
				{
					LoadDocument(document);
				}
				catch (Exception ex)
				{
					// Both handlers are removed so the failed document no longer drives updates.
					document.Pages.Changed -= h1;
					document.Pages.Changed -= h;
					_consumer.ShowWaitMessage = false;
					LoadState = GrapeCity.Viewer.Common.LoadState.Error;
					HandleError(_consumer, ex);
					return;
				}

				document.Pages.Changed -= h1;

				// A final direct call measures any pages not yet seen and publishes the final
				// count.
				h(null, EventArgs.Empty);

				// Passes true so OnLoadFinished doesn't set the model; the check below covers the
				// case of no pages ever arriving.
				postMethod(o => OnLoadFinished(false, model, document.Pages, h, true), null);

				if (!isModelSet)
				{
					postMethod(o => SetDocument(model), null);
				}

				return;
			}

			if (_reportLoader == null)
			{
				_reportLoader = new ReportLoader();
			}

			// Background path: after LoadDocument, index is reset and all pages are rescanned,
			// starting from the model's current max size. Completion reports whether the load was
			// cancelled.
			_reportLoader.LoadAsync(() =>
			{
				LoadDocument(document);
				index = 0;
				maxPageSize = CalcMaxPageSize(model.Document, document.Pages.Count, model.MaxPageSize, ref index);
				var count = document.Pages.Count;

				postMethod(o => SetPageCountAndSize(model, count, maxPageSize), null);
			},
				cancelled => postMethod(o => OnLoadFinished(cancelled, model, document.Pages, h, isModelSet), null),
				exception => HandleError(_consumer, exception),
				GracefulShutdownTimeoutMs,
				GracefullyStopReportLoading);
		}

		private ReportLoader _reportLoader;

		/// <summary>
		/// Dropping the loader makes the next LoadImpl create a new one.
		/// </summary>
		protected void CallCancelAsync()
		{
			if (_reportLoader != null && !_reportLoader.PendingCancellation) {
				_reportLoader.CancelAsync();
				_reportLoader = null;
			}
		}

		protected virtual void GracefullyStopReportLoading()
		{
			
		}

		private void OnLoadFinished(bool cancelled, RdfDocumentModel model, PagesCollection pages,
			GrapeCity.QuaveRen.Core.Document.ChangedEventHandler h, bool isFirstPageReady)
		{
			_consumer.ShowWaitMessage = false;

			// CancelModel only when loading was cancelled with more pages than the limit, e.g.
			// limit 10 and 12 pages; 10 pages, or a zero limit, gives Loaded.
			LoadState = cancelled && pages.Count > NumberOfPages && NumberOfPages != 0
				? GrapeCity.Viewer.Common.LoadState.CancelModel 
				: GrapeCity.Viewer.Common.LoadState.Loaded;
			ExtractBookmarksAction();
			model.PageCount = model.TotalPageCount = pages.Count;

			pages.Changed -= h;
			// Sets the model here only if the handler never did and the loader is still active and
			// not cancelling.
			if (!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation)
			{
				SetDocument(model);
			}
		}

		/// <summary>
		/// Scans pages from index up to count-1 and widens the running maximum per dimension. It
		/// advances index by ref, so repeated calls resume where the last one stopped.
		/// </summary>
		internal static Size CalcMaxPageSize(SectionDocument document, int count, Size maxPageSize, ref int index)
		{
			while (index < count)
			{
				var page = document.Pages[index];
				maxPageSize = new Size(
					Math.Max(maxPageSize.Width, page.Width),
					Math.Max(maxPageSize.Height, page.Height)
				);
				index++;
			}

			return maxPageSize;
		}

		private bool _disposed;

		private void SetPageCountAndSize(RdfDocumentModel model, int count, Size maxPageSize)
		{
			if (_disposed) return;
			// Clamps to the pages the document really holds, since the queued count may be larger
			// than the document's current page count.
			model.PageCount = (model.Document != null
				? Math.Min(model.Document.Pages.Count, count)
				: count);
			model.MaxPageSize = maxPageSize;
		}
	}
}
