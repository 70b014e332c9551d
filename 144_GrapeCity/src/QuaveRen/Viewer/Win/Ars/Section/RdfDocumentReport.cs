/*
 * Renders a report on the server in RDF format and loads the result into a SectionDocument on a
 * background worker. RenderReport sends the request with parameters and the cache setting, and
 * GetStream copies the response into memory. InternalLoader then loads that copy, pushing the page
 * count and largest page size to the viewer through SyncContext as pages arrive. The model is
 * handed to the DocumentConsumer once the first page exists, and the final counts, bookmarks and
 * load state are set when the loader finishes.
 */
using System;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Section
{
	internal class RdfDocumentReport : ArsDocumentReport
	{
		private const string ExtensionName = "RDF";
		private const int BufferSize = 0x4000;

		public RdfDocumentReport(SynchronizationContext syncContext, IDocumentConsumer documentConsumer)
			: base(syncContext, documentConsumer)
		{
		}

		private class InternalLoader
		{
			private readonly RdfDocumentReport _reportModel;
			private readonly AsyncLoader _loader;

			private SectionDocument _sectionDocument;
			private Size _maxPageSize;
			private int _pageIndex;
			private RdfDocumentModel _model;
			private bool _isModelSet;

			public InternalLoader(RdfDocumentReport reportModel)
			{
				if (reportModel == null) throw new ArgumentNullException("reportModel");
				_reportModel = reportModel;
				_loader = new AsyncLoader();
			}

			public void Load()
			{
				// Loading runs through AsyncLoader with a 5000 ms grace period between a
				// cancellation request and cancelling the worker.
				_loader.LoadAsync(BackgroundWork, OnFinished, OnError, 5000);
			}

			private void BackgroundWork()
			{
				_sectionDocument = new SectionDocument();
				_sectionDocument.Pages.Changed += PagesOnChanged;

				_model = new RdfDocumentModel(_sectionDocument)
				{
					TotalPageCount = 1000000
				};

				// These actions capture this load's model and document, so calling them later
				// fills or resets that model's Bookmarks.
				_reportModel.ExtractBookmarksAction = () => { _model.Bookmarks = _sectionDocument.ExtractBookmarks(); };
				_reportModel.ClearBookmarksAction = () => { _model.Bookmarks = new TocTreeNode(); };

				Stream s = _reportModel.GetStream();
				_sectionDocument.Load(s);
			}

			private void PagesOnChanged(object sender, EventArgs eventArgs)
			{
				// Once cancellation is pending, page events are ignored and no further updates
				// reach the synchronization context.
				if (_loader != null && _loader.PendingCancellation)
				{
					return;
				}
				var count = _sectionDocument.Pages.Count;
				UpdateMaxPageSize(count);
				// Send runs the update synchronously on the context, so the loading thread waits
				// until the consumer has been updated.
				_reportModel.SyncContext.Send(_ =>
				{
					if (!_isModelSet && count > 0)
					{
						_reportModel.DocumentConsumer.Document = _model;
						_isModelSet = true;
					}
					if (_reportModel.DocumentConsumer.ShowWaitMessage && count > 0)
					{
						_reportModel.DocumentConsumer.ShowWaitMessage = false;
					}
					_model.PageCount = count;
					_model.MaxPageSize = _maxPageSize;
				}, null);
			}

			private void UpdateMaxPageSize(int count)
			{
				// _pageIndex records how many pages have already been measured, so each call
				// inspects only new pages; for example, counts of 3 and then 5 examine pages 0–2
				// and then 3–4.
				while (_pageIndex < count)
				{
					var page = _sectionDocument.Pages[_pageIndex];
					_maxPageSize = new Size(Math.Max(_maxPageSize.Width, page.Width), Math.Max(_maxPageSize.Height, page.Height));
					_pageIndex++;
				}
			}

			private void OnFinished(bool cancelled)
			{
				_reportModel.SyncContext.Post(_ =>
				{
					// Resetting _pageIndex makes UpdateMaxPageSize rescan every loaded page before
					// the final size is published.
					_pageIndex = 0;
					UpdateMaxPageSize(_sectionDocument.Pages.Count);
					_model.MaxPageSize = _maxPageSize;
					_reportModel.RefreshBookmarks();
					_reportModel.DocumentConsumer.ShowWaitMessage = false;
					_reportModel.LoadState = cancelled ? LoadState.Cancelled : LoadState.Completed;
					// TotalPageCount replaces the initial 1000000 with the actual number of loaded
					// pages.
					_model.PageCount = _model.TotalPageCount = _sectionDocument.Pages.Count;
					Cleanup();
				}, null);
			}

			private void OnError(Exception e)
			{
				_reportModel.OnError(e);
				Cleanup();
			}

			private void Cleanup()
			{
				if (_sectionDocument != null)
				{
					_sectionDocument.Pages.Changed -= PagesOnChanged;
				}
				_loader.Dispose();
			}
		}

		public override bool AutoRun
		{
			get { return !HasParameters; }
		}

		public SectionDocument Document
		{
			get
			{
				var model = DocumentConsumer.Document as RdfDocumentModel;
				if (model == null)
				{
					return null;
				}

				return model.Document;
			}
		}

		protected override void OnLoad(RunOptions options)
		{
			var loader = new InternalLoader(this);
			loader.Load();
		}

		private Stream GetStream()
		{
			// The rendered stream is copied into a MemoryStream in 16 KB chunks and rewound. This
			// lets the server stream be disposed before SectionDocument.Load reads the copy.
			using (var stream = RenderReport())
			{
				var buffer = new byte[BufferSize];
				var tmpStream = new MemoryStream();
				int readCount;
				while ((readCount = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					tmpStream.Write(buffer, 0, readCount);
				}

				tmpStream.Position = 0;

				return tmpStream;
			}
		}

		private Stream RenderReport()
		{
			var renderRequest = new ArsRenderRequest
			{
				ExtensionName = ExtensionName,
				ReportParameters = CreateArsParameters(),
				UseCache = RemoteReport.UseCache,
				Timeout = LongPollTimeout
			};
			try
			{
				var task = Client.DoTask<ArsRenderRequest, Stream>(renderRequest, ReportId);
				// A task error string becomes an ArsException, ArsExceptions pass through
				// unchanged, and any other exception is wrapped in an ArsException with the
				// original as its inner exception.
				if (!string.IsNullOrEmpty(task.Error))
					throw new ArsException(task.Error);
				return task.Result;
			}
			catch (ArsException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new ArsException(ex.Message, ex);
			}
		}
	}
}
