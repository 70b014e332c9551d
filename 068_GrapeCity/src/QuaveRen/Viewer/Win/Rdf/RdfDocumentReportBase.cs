/*
 * Loads a SectionDocument into an RdfDocumentModel for a viewer consumer and passes UI updates
 * through the SynchronizationContext. The execute command runs LoadImpl, which gets the document
 * from CreateDocument and subscribes to the page collection's Changed event to track the page
 * count and largest page size. It then runs the subclass's LoadDocument either on the calling
 * thread, when IsDocumentChangeable is false, or on an AsyncLoader. When loading ends,
 * OnLoadFinished sets the final state, extracts bookmarks and unhooks the page handler. Load,
 * cancel and Dispose all share _reportLoader.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal abstract class RdfDocumentReportBase : ReportModelBase
	{
		protected readonly SynchronizationContext _context;

		private readonly IDocumentConsumer _consumer;

		private AsyncLoader _reportLoader;

		private bool _disposed;

		public SectionDocument Document { get; protected set; }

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
			// Set first, so SetPageCountAndSize callbacks still queued on the context stop
			// touching the model.
			this._disposed = true;
			if (_reportLoader != null)
			{
				_reportLoader.Dispose();
			}
			base.Dispose();
		}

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
			// The command cannot run while LoadState is InProgress, so two loads never overlap
			// through it.
			return new DelegateCommand(LoadImpl, () => LoadState != LoadState.InProgress);
		}

		protected virtual SectionDocument CreateDocument()
		{
			Document = new SectionDocument();
			return Document;
		}

		protected override void CancelLoad()
		{
			base.CancelLoad();
			if (_reportLoader != null)
			{
				_reportLoader.CancelAsync();
			}
		}

		protected virtual void GracefullyStopReportLoading()
		{
		}

		/// <summary>
		/// When false, LoadImpl loads on the calling thread and uses Send instead of Post for every
		/// update.
		/// </summary>
		protected virtual bool IsDocumentChangeable => true;

		private void LoadImpl()
		{
			// Send returns only after the wait message has been set on the context thread.
			_context.Send(delegate
			{
				_consumer.ShowWaitMessage = true;
			}, null);
			SectionDocument document = CreateDocument();
			RdfDocumentModel model = new RdfDocumentModel(document)
			{
				TotalPageCount = MaxTotalPageCount
			};
			LoadState = LoadState.NotStarted;
			Size maxPageSize = Size.Empty;
			int index = 0;
			bool isModelSet = false;
			// Post queues the update and returns at once. Send completes each update before the
			// handler goes on.
			Action<SendOrPostCallback, object> postMethod = _context.Post;
			if (!IsDocumentChangeable)
			{
				postMethod = _context.Send;
			}
			// Runs on every page change. index is kept between calls, so CalcMaxPageSize scans
			// only pages added since the last call: after 3 pages index is 3, and a later call
			// with 5 pages looks at pages 3 and 4 only. The model is handed to the consumer once,
			// at the first non-empty count.
			ChangedEventHandler h = delegate
			{
				if (_reportLoader != null && _reportLoader.PendingCancellation)
				{
					return;
				}
				int count = document.Pages.Count;
				maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref index);
				if (!isModelSet && count > 0)
				{
					postMethod(delegate
					{
						SetDocument(model);
					}, null);
					isModelSet = true;
				}
				if (_consumer.ShowWaitMessage && count > 0)
				{
					postMethod(delegate
					{
						_consumer.ShowWaitMessage = false;
					}, null);
				}
				postMethod(delegate
				{
					SetPageCountAndSize(model, count, maxPageSize);
				}, null);
			};
			document.Pages.Changed += h;
			LoadState = LoadState.InProgress;
			ExtractBookmarksAction = delegate
			{
				model.Bookmarks = document.ExtractBookmarks();
			};
			ClearBookmarksAction = delegate
			{
				model.Bookmarks = new TocTreeNode();
			};
			if (!IsDocumentChangeable)
			{
				// Processes window messages on each page change so the UI stays responsive while
				// LoadDocument runs on this thread.
				ChangedEventHandler pumpMessages = delegate
				{
					Application.DoEvents();
				};
				document.Pages.Changed += pumpMessages;
				try
				{
					LoadDocument(document);
				}
				catch (Exception ex)
				{
					// On failure, both handlers are removed, the wait message is cleared and the
					// error is reported. No model is set.
					document.Pages.Changed -= pumpMessages;
					document.Pages.Changed -= h;
					_consumer.ShowWaitMessage = false;
					LoadState = LoadState.Error;
					HandleError(_consumer, ex);
					return;
				}
				document.Pages.Changed -= pumpMessages;
				// Runs the handler once directly, so the model, wait message and page count are
				// updated even if no Changed event was raised during LoadDocument.
				h(null, EventArgs.Empty);
				postMethod(delegate
				{
					OnLoadFinished(cancelled: false, model, document.Pages, h, isFirstPageReady: true);
				}, null);
				// The handler sets the model only when there are pages, so an empty document gets
				// its model here.
				if (!isModelSet)
				{
					postMethod(delegate
					{
						SetDocument(model);
					}, null);
				}
			}
			else
			{
				// The loader is created lazily and reused. CallCancelAsync drops it, so the next
				// load creates a new one.
				if (_reportLoader == null)
				{
					_reportLoader = new AsyncLoader();
				}
				_reportLoader.LoadAsync(delegate
				{
					LoadDocument(document);
					// After loading, all pages are rescanned from zero, starting from the size
					// already held in the model.
					index = 0;
					maxPageSize = CalcMaxPageSize(model.Document, document.Pages.Count, model.MaxPageSize, ref index);
					int count = document.Pages.Count;
					postMethod(delegate
					{
						SetPageCountAndSize(model, count, maxPageSize);
					}, null);
				}, delegate(bool cancelled)
				{
					postMethod(delegate
					{
						OnLoadFinished(cancelled, model, document.Pages, h, isModelSet);
					}, null);
				}, delegate(Exception exception)
				{
					HandleError(_consumer, exception);
				}, GracefulShutdownTimeoutMs, GracefullyStopReportLoading);
			}
		}

		protected abstract void LoadDocument(SectionDocument document);

		protected void CallCancelAsync()
		{
			// Does nothing when there is no loader or cancellation is already pending.
			if (_reportLoader == null || _reportLoader.PendingCancellation)
			{
				return;
			}
			_reportLoader.CancelAsync();
			_reportLoader = null;
		}

		private void OnLoadFinished(bool cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, bool isFirstPageReady)
		{
			_consumer.ShowWaitMessage = false;
			LoadState = (cancelled ? LoadState.Cancelled : LoadState.Complete);
			ExtractBookmarksAction();
			// The final counts come from the actual page collection and replace the earlier
			// estimate.
			model.PageCount = (model.TotalPageCount = pages.Count);
			pages.Changed -= h;
			// For async loads, the model is set here only if the handler never set it and no
			// cancellation is pending.
			if (!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation)
			{
				SetDocument(model);
			}
		}

		internal static Size CalcMaxPageSize(SectionDocument document, int count, Size maxPageSize, ref int index)
		{
			// The size grows per dimension, so width and height can come from different pages:
			// pages of 600x800 and 800x600 give 800x800.
			while (index < count)
			{
				Page page = document.Pages[index];
				maxPageSize = new Size(Math.Max(maxPageSize.Width, page.Width), Math.Max(maxPageSize.Height, page.Height));
				index++;
			}
			return maxPageSize;
		}

		protected void SetPageCountAndSize(RdfDocumentModel model, int count, Size maxPageSize)
		{
			if (!_disposed)
			{
				// Takes the smaller of the given count and the document's current page count: a
				// count of 10 with 7 pages present gives 7.
				model.PageCount = ((model.Document != null) ? Math.Min(model.Document.Pages.Count, count) : count);
				model.MaxPageSize = maxPageSize;
			}
		}
	}
}
