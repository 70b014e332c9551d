using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Threading;
using MD = GrapeCity.QuaveRen.Document;
using MDS = GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// Base class for RDF(Rpx+Dll) document model.
	/// </summary>
	/// <seealso cref="GrapeCity.Viewer.Common.Model.ReportModelBase" />
	internal abstract class RdfDocumentReportBase : ReportModelBase
	{
		protected readonly SynchronizationContext _context;

		private readonly IDocumentConsumer _consumer;

		private AsyncLoader _reportLoader;

		private bool _disposed;

		/// <summary>
		/// Performs a document load.
		/// </summary>
		/// <param name="document">The document.</param>
		protected abstract void LoadDocument(MD.SectionDocument document);

		/// <summary>
		/// Initializes a new instance of the <see cref="RdfDocumentReportBase"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="consumer">The consumer.</param>
		/// <exception cref="ArgumentNullException">
		/// context
		/// or
		/// consumer
		/// </exception>
		protected RdfDocumentReportBase(SynchronizationContext context, IDocumentConsumer consumer)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			if (consumer == null) throw new ArgumentNullException(nameof(consumer));

			_context = context;
			_consumer = consumer;
		}

		/// <summary>Releases unmanaged and - optionally - managed resources.</summary>
		public override void Dispose()
		{
			_disposed = true;

			if (_reportLoader != null)
			{
				_reportLoader.Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Gets a document for new rendering model.
		/// </summary>
		/// <value>Instance of the <see cref="MD.SectionDocument" /> class.</value>
		public MD.SectionDocument Document { get; protected set; }

		/// <summary>
		/// Sets a document model.
		/// </summary>
		/// <param name="model">The model.</param>
		protected void SetDocument(DocumentModel model) => _consumer.Document = model;

		/// <summary>
		/// Handles the error.
		/// </summary>
		/// <param name="e">The exception.</param>
		protected void HandleError(Exception e) => HandleError(_consumer, e);

		/// <summary>
		/// Creates the execute command.
		/// </summary>
		/// <returns>Instance of the <see cref="IDelegateCommand" /> interface used to loading of the report.</returns>
		protected override GrapeCity.Viewer.Common.IDelegateCommand CreateExecuteCommand() =>
			new DelegateCommand(() => LoadImpl(), () => LoadState != LoadState.InProgress);

		/// <summary>
		/// Creates the document.
		/// </summary>
		/// <returns>Instance of the <see cref="MD.SectionDocument"/> document.</returns>
		protected virtual MD.SectionDocument CreateDocument()
		{
			Document = new MD.SectionDocument();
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

		/// <summary>
		/// Gracefully stops the report loading task.
		/// </summary>
		protected virtual void GracefullyStopReportLoading()
		{
		}

		/// <summary>
		/// Gets a value indicating whether current document can be changed (e.g. reexecuted with different parameters).
		/// </summary>
		/// <value><c>true</c>if document can be changed; otherwise, <c>false</c>.</value>
		protected virtual bool IsDocumentChangeable => true;

		private void LoadImpl()
		{
			// Send blocks until the wait message is shown, before the loading work starts.
			_context.Send(_ => _consumer.ShowWaitMessage = true, null);

			int index = 0;
			Size maxPageSize = Size.Empty;
			bool isModelSet = false;
			var document = CreateDocument();
			var model = new RdfDocumentModel(document) { TotalPageCount = MaxTotalPageCount };

			LoadState = LoadState.NotStarted;

			// Post queues the page updates without waiting. For documents that cannot change, Send
			// is used instead, because they load on the calling thread and each update must be
			// applied before loading goes on.
			var postMethod = new Action<SendOrPostCallback, object>(_context.Post);
			if (!IsDocumentChangeable)
			{
				postMethod = new Action<SendOrPostCallback, object>(_context.Send);
			}

			MDS.ChangedEventHandler h = (s, e) =>
			{
				// After a cancel request, late page events are ignored so no further updates reach
				// the viewer.
				if (_reportLoader != null && _reportLoader.PendingCancellation)
				{
					return;
				}

				int count = document.Pages.Count;
				// Index moves forward across calls, so only pages added since the previous event
				// are measured.
				maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref index);

				// The model is handed to the consumer once, as soon as the first page exists, so
				// the viewer can show pages while the rest are still loading.
				if (!isModelSet && count > 0)
				{
					postMethod(obj => SetDocument(model), null);
					isModelSet = true;
				}
				if (_consumer.ShowWaitMessage && count > 0)
				{
					postMethod(obj => _consumer.ShowWaitMessage = false, null);
				}
				postMethod(obj => SetPageCountAndSize(model, count, maxPageSize), null);
			};
			document.Pages.Changed += h;

			LoadState = LoadState.InProgress;

			ExtractBookmarksAction = () =>
			{
				model.Bookmarks = document.ExtractBookmarks();
			};

			ClearBookmarksAction = () =>
			{
				model.Bookmarks = new TocTreeNode();
			};

			if (!IsDocumentChangeable)
			{
				// Loading runs on the calling thread here, so the message queue is pumped on each
				// page event to keep the interface responsive.
				MDS.ChangedEventHandler localHandler = (sender, args) =>
				{
					System.Windows.Forms.Application.DoEvents();
				};
				document.Pages.Changed += localHandler;
				try
				{
					LoadDocument(document);
				}
				catch (System.Exception ex)
				{
					document.Pages.Changed -= localHandler;
					document.Pages.Changed -= h;
					_consumer.ShowWaitMessage = false;
					LoadState = LoadState.Error;
					HandleError(_consumer, ex);
					return;
				}
				document.Pages.Changed -= localHandler;
				// The handler is called once more after loading so the final page count and size
				// are sent.
				h(null, System.EventArgs.Empty);
				postMethod(_ => OnLoadFinished(false, model, document.Pages, h, true), null);
				if (!isModelSet)
				{
					postMethod(obj => SetDocument(model), null);
				}
				return; //do not execute the code below
			}

			if (_reportLoader == null) _reportLoader = new AsyncLoader();
			_reportLoader.LoadAsync(
				() =>
				{
					LoadDocument(document);

					index = 0;
					// Index is reset so every page is measured again once loading has finished.
					maxPageSize = CalcMaxPageSize(model.Document, document.Pages.Count, model.MaxPageSize, ref index);

					int count = document.Pages.Count;
					postMethod(_ => SetPageCountAndSize(model, count, maxPageSize), null);
				},
				cancelled =>
				{
					// If the first page already set the model, OnLoadFinished does not set it
					// again.
					postMethod(_ => OnLoadFinished(cancelled, model, document.Pages, h, isModelSet), null);
				},
				exception =>
				{
					HandleError(_consumer, exception);
				},
				GracefulShutdownTimeoutMs,
				GracefullyStopReportLoading
			);
		}

		protected void CallCancelAsync()
		{
			if (_reportLoader != null && !_reportLoader.PendingCancellation)
			{
				_reportLoader.CancelAsync();
				// The loader is dropped so the next load creates a new one.
				_reportLoader = null;
			}
		}

		private void OnLoadFinished(bool cancelled, RdfDocumentModel model, MDS.PagesCollection pages, MDS.ChangedEventHandler h, bool isFirstPageReady)
		{
			_consumer.ShowWaitMessage = false;
			LoadState = cancelled ? LoadState.Cancelled : LoadState.Completed;
			ExtractBookmarksAction();
			// The final count replaces the MaxTotalPageCount estimate given at load start.
			model.PageCount = model.TotalPageCount = pages.Count;
			// The handler is removed here, on the context thread, after the last update has been
			// queued.
			pages.Changed -= h;

			//If the entire document was loaded by the time the Changed handler is removed
			//then display the document
			if (!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation)
			{
				SetDocument(model);
			}
		}

		internal static Size CalcMaxPageSize(MD.SectionDocument document, int count, Size maxPageSize, ref int index)
		{
			while (index < count)
			{
				var page = document.Pages[index];
				maxPageSize = new Size(Math.Max(maxPageSize.Width, page.Width), Math.Max(maxPageSize.Height, page.Height));
				index++;
			}
			return maxPageSize;
		}

		protected void SetPageCountAndSize(RdfDocumentModel model, int count, Size maxPageSize)
		{
			// Updates still queued after Dispose are ignored.
			if (_disposed)
			{
				return;
			}

			// The count is capped by the pages that actually exist, in case an earlier queued
			// count is now too large.
			model.PageCount = model.Document == null ? count : Math.Min(model.Document.Pages.Count, count);
			model.MaxPageSize = maxPageSize;
		}
	}
}
