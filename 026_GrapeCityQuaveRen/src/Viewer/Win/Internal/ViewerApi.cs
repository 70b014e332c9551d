/*
 * ViewerApi drives a viewer through its model and view model, loading several kinds of report
 * sources, exporting or rendering the loaded document, and keeping viewer state in step with a
 * live section document. Each load first detaches from the current section document's events, runs
 * a view-model command only if it can execute, then refreshes the toolbar. Section document events
 * are marshalled onto the context's SynchronizationContext through Send. Two flags keep the
 * viewer-side and document-side search handlers from re-triggering each other. Hyperlink
 * preferences are pushed into section documents whenever the document or any hyperlink setting
 * changes.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win.Rpx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using rpx = GrapeCity.QuaveRen;
using Color = System.Drawing.Color;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
	// The Open XML package's root namespace DocumentFormat would be found first.
	using DocumentFormat = GrapeCity.Viewer.Common.DocumentFormat;
	internal class ViewerApi : IDisposable
	{
		private readonly ViewerModel _viewerModel;
		private readonly ViewerViewModel _viewerViewModel;
		private readonly IApplicationContext _context;
		private readonly Action _refreshToolbar;

		/// <summary>
		/// _index and _maxPageSize carry incremental state between CalcMaxPageSize calls (the index
		/// goes by ref). Both are reset when the report changes, and _index is reset when a
		/// document finishes.
		/// </summary>
		private int _index;
		private Size _maxPageSize;
		/// <summary>
		/// While one search handler changes the search state, it clears the other handler's flag.
		/// The other handler then returns early instead of clearing again, which stops a feedback
		/// loop.
		/// </summary>
		private bool _resetViewerSearchResult = true;
		private bool _resetDocumentSearchResult = true;

		public ViewerApi(
			ViewerModel viewerModel,
			ViewerViewModel viewerViewModel,
			IApplicationContext context,
			Action refreshToolbar)
		{
			_viewerModel = viewerModel;
			_viewerViewModel = viewerViewModel;
			_context = context;
			_refreshToolbar = refreshToolbar;
			// Resetting on report change stops a new report's page size from being measured
			// against the previous report's maximum.
			_viewerModel.Listen(m => m.Report, ResetExternalRunVariables);
			// The handler is skipped for the null document model and while OnSearchResultChanged
			// is writing HighlightSearchResult. Clearing _resetViewerSearchResult makes
			// OnSearchResultChanged ignore any event raised by ClearFindTextSelection.
			_viewerModel.Listen(m => m.Document, d => d.HighlightSearchResult, () =>
			{
				if (_viewerModel.Document == DocumentModel.NullInstance)
					return;
				if (!_resetDocumentSearchResult || Document == null)
					return;
				_resetViewerSearchResult = false;
				Document.ClearFindTextSelection();
				InvalidateCachesOnSearch();
				_resetViewerSearchResult = true;
			});
			// Every trigger re-applies all hyperlink values at once, so the order in which they
			// change does not matter.
			_viewerModel.Listen(m => m.Document, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.UseHyperlinkSettings, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkBackColor, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkForeColor, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkUnderline, ApplyHyperlinkSettings);
		}

		/// <summary>
		/// The WPF viewer's form: it hands in the level its licence gives (ViewerLicenseHelper). The API
		/// reads no level: each report takes its own (PageReport.LicenseLevel), as for the Windows viewer.
		/// </summary>
		public ViewerApi(
			ViewerModel viewerModel,
			ViewerViewModel viewerViewModel,
			IApplicationContext context,
			Extensibility.Rendering.Components.LicenseLevel licenseLevel,
			Action refreshToolbar)
			: this(viewerModel, viewerViewModel, context, refreshToolbar)
		{
		}

		public void Dispose()
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
		}

		/// <summary>
		/// The action runs once, on the first Completed or Cancelled state, and then the
		/// subscription is disposed. runOnce guards against a further notification arriving before
		/// the dispose takes effect.
		/// </summary>
		public static void OnLoadCompleted(ReportModelBase report, Action loadCompletedAction)
		{
			var unsubscribe = new DisposablesCollection();
			bool runOnce = false;
			unsubscribe.Add(report.Observe(r => r.LoadState, null, state =>
			{
				if (!runOnce && (report.LoadState == LoadState.Completed || report.LoadState == LoadState.Cancelled))
				{
					runOnce = true;
					loadCompletedAction();
					unsubscribe.Dispose();
				}
			}));
		}

		/// <summary>
		/// Only section (RDF) document models carry these preferences, so other models are ignored.
		/// When the settings are off, transparent back colour, black fore colour and no underline
		/// are written.
		/// </summary>
		private void ApplyHyperlinkSettings()
		{
			var m = _viewerModel.Document as RdfDocumentModel;
			if (m == null)
				return;
			var pref = m.Document.UserPreferences;
			if (_viewerModel.UseHyperlinkSettings)
			{
				pref.HyperLinkBackColor = _viewerModel.HyperlinkBackColor.ToSystem();
				pref.HyperLinkForeColor = _viewerModel.HyperlinkForeColor.ToSystem();
				pref.HyperLinkUnderline = _viewerModel.HyperlinkUnderline;
			}
			else
			{
				pref.HyperLinkBackColor = Color.Transparent;
				pref.HyperLinkForeColor = Color.Black;
				pref.HyperLinkUnderline = false;
			}
			pref.UseHyperLinkSettings = _viewerModel.UseHyperlinkSettings;
		}

		/// <summary>
		/// A section document can be exported once it is no longer in progress. A page document
		/// needs at least one page. Anything else, including no document, returns false.
		/// </summary>
		public bool CanExport
		{
			get
			{
				if (_viewerModel.Document is RdfDocumentModel rdfModel)
					return !rdfModel.Document.InProgress;
				if (_viewerModel.Document is RdlxDocumentModel rdlxModel)
					return rdlxModel.PageCount > 0;
				return false;
			}
		}

		/// <summary>
		/// The export target is chosen by the model type. If neither type matches, the method
		/// returns without exporting and without an error.
		/// </summary>
		public void Export(IDocumentExportEx filter, FileInfo file, string pageRange)
		{
			if (_viewerModel.Document is RdfDocumentModel rdfModel)
			{
				if (rdfModel.Document == null)
					throw new InvalidOperationException("No document is loaded");
				filter.Export(rdfModel.Document, file.FullName, pageRange);
				return;
			}
			if (_viewerModel.Document is RdlxDocumentModel rdlxModel)
			{
				if (rdlxModel.Document == null)
					throw new InvalidOperationException("No document is loaded");
				filter.Export(rdlxModel.Document, file.FullName, pageRange);
				return;
			}
		}

		public void Export(IDocumentExportEx filter, Stream stream, string pageRange)
		{
			if (_viewerModel.Document is RdfDocumentModel rdfModel)
			{
				if (rdfModel.Document == null)
					throw new InvalidOperationException("No document is loaded");
				filter.Export(rdfModel.Document, stream, pageRange);
				return;
			}
			if (_viewerModel.Document is RdlxDocumentModel rdlxModel)
			{
				if (rdlxModel.Document == null)
					throw new InvalidOperationException("No document is loaded");
				filter.Export(rdlxModel.Document, stream, pageRange);
				return;
			}
		}

		/// <summary>
		/// Rendering extensions apply only to page reports. Null settings are replaced with an
		/// empty collection.
		/// </summary>
		public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
		{
			if (_viewerModel.Document is RdlxDocumentModel rdlxModel)
			{
				if (rdlxModel.Document == null)
					throw new InvalidOperationException("No document is loaded");
				rdlxModel.Document.Render(extension, streamProvider, settings ?? new NameValueCollection());
				return;
			}
			throw new InvalidOperationException("Operation is not supported for section report");
		}

		/// <summary>
		/// Zero or a negative value means no limit, which the load methods turn into int.MaxValue.
		/// </summary>
		public int PreviewPages { get; set; }

		/// <summary>
		/// Reading this property can have a side effect. With no document loaded, it creates and
		/// loads an empty SectionDocument and returns it. For non-section reports it returns null.
		/// </summary>
		public SectionDocument Document
		{
			get
			{
				if (_viewerModel.Report is RdfDocumentReportBase rdf)
					return rdf.Document;
				if (_viewerModel.Document == DocumentModel.NullInstance)
				{
					var doc = new SectionDocument();
					LoadDocument(doc);
					return doc;
				}
				return null;
			}
			set
			{
				// Assigning null loads an empty document, which clears the viewer.
				var doc = value ?? new SectionDocument();
				LoadDocument(doc);
			}
		}

		public void LoadDocument(IDocumentLoader parameter)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			var cmd = _viewerViewModel.Load;
			if (cmd.CanExecute(parameter))
				cmd.Execute(parameter);
			RefreshToolbar();
		}

		public void LoadDocument(PageDocument pageDocument)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			var cmd = _viewerViewModel.SetReport;
			// The cast assumes CreateReport returns an RdlReport for Rdlx. Any other type throws
			// InvalidCastException.
			var report = _context.CreateReport(DocumentFormat.Rdlx);
			((RdlReport) report).LoadFromReportRuntime(pageDocument, PreviewPages <= 0 ? int.MaxValue : PreviewPages);
			if (cmd.CanExecute(report))
				cmd.Execute(report);
			RefreshToolbar();
		}

		public void LoadDocument(rpx.SectionReport report)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			var cmd = _viewerViewModel.SetReport;
			var viewerReport = _context.CreateReport(DocumentFormat.Rpx);
			// PreviewPages wins when positive; otherwise MaxPages is used, and 0 falls back to
			// unlimited. For example, PreviewPages 0 and MaxPages 50 give 50, both 0 give
			// int.MaxValue, and PreviewPages 10 gives 10.
			var pages = PreviewPages <= 0 ? report.MaxPages <= 0 ? int.MaxValue : (int) report.MaxPages : PreviewPages;
			((RpxReport) viewerReport).LoadFromReport(report, pages);
			if (cmd.CanExecute(viewerReport))
				cmd.Execute(viewerReport);
			RefreshToolbar();
		}

		public void LoadDocument(SectionDocument document)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			var cmd = _viewerViewModel.SetReport;
			var report = (RdfDocumentReport) _context.CreateReport(DocumentFormat.Rdf);
			report.LoadFromInstance(document);
			if (cmd.CanExecute(report))
				cmd.Execute(report);
			// Only this overload subscribes, because only it yields an RdfDocumentReport whose
			// document CurrentSectionDocument tracks.
			SubscribeToDocumentEventsOnce(document);
			RefreshToolbar();
		}

		/// <summary>
		/// Loads a report from the report server: the loader asks the server for the report's kind and
		/// makes its model (page or section), which connects, reads its parameters and runs when shown.
		/// </summary>
		public void LoadDocument(ArsClient.RemoteReportDescriptor remoteReport)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			var cmd = _viewerViewModel.SetReport;
			var loader = new Ars.ArsDocumentLoader(new QuaveRen.Internal.ArsClient.RemoteReport(remoteReport));
			var report = loader.CreateReportModel(_context.Context, _viewerModel);
			// The page limit is set before loader.Load so the load sees it.
			report.PreviewPages = PreviewPages <= 0 ? int.MaxValue : PreviewPages;
			loader.Load(report);
			if (cmd.CanExecute(report))
				cmd.Execute(report);
			RefreshToolbar();
		}

		private SectionDocument CurrentSectionDocument => (_viewerModel.Report as RdfDocumentReport)?.Document;

		private void RefreshToolbar()
		{
			_refreshToolbar();
		}

		/// <summary>
		/// Removing before adding keeps each handler attached once even when this is called again
		/// for the same document. Removing a handler that was never attached does nothing.
		/// </summary>
		private void SubscribeToDocumentEventsOnce(SectionDocument document)
		{
			if (document == null)
				return;
			document.StateChanged -= OnSectionDocumentStateChanged;
			document.SearchResultChanged -= OnSearchResultChanged;
			document.Pages.Changed -= OnPagesChanged;
			document.StateChanged += OnSectionDocumentStateChanged;
			document.SearchResultChanged += OnSearchResultChanged;
			document.Pages.Changed += OnPagesChanged;
		}

		private void UnsubscribeFromDocumentEvents(SectionDocument document)
		{
			if (document == null)
				return;
			document.StateChanged -= OnSectionDocumentStateChanged;
			document.SearchResultChanged -= OnSearchResultChanged;
			document.Pages.Changed -= OnPagesChanged;
		}

		/// <summary>
		/// This is the reverse direction from the constructor's HighlightSearchResult listener. A
		/// search change inside the document resets the viewer's highlight to BeforeBegin.
		/// </summary>
		private void OnSearchResultChanged(object sender, EventArgs eventArgs)
		{
			if (!_resetViewerSearchResult)
				return;
			_resetDocumentSearchResult = false;
			_viewerModel.Document.HighlightSearchResult = SearchResult.BeforeBegin;
			InvalidateCachesOnSearch();
			_resetDocumentSearchResult = true;
		}

		/// <summary>
		/// The page count is read inside the delegate, so the count and max-size update use the
		/// value current on the context's thread.
		/// </summary>
		private void OnPagesChanged(object sender, EventArgs eventArgs)
		{
			var document = CurrentSectionDocument;
			if (document == null)
				return;
			Send(_context.Context, () =>
			{
				var count = document.Pages.Count;
				_viewerModel.Document.PageCount = count;
				_maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, count, _maxPageSize, ref _index);
				_viewerModel.Document.MaxPageSize = _maxPageSize;
			});
		}

		/// <summary>
		/// On Finished, the max size is recomputed from index 0 over all pages. Any other state
		/// replaces the document model with a new RdfDocumentModel that has a TotalPageCount of
		/// 1000000.
		/// </summary>
		private void OnSectionDocumentStateChanged(object sender, GrapeCity.QuaveRen.Document.Section.StateChangedArgs e)
		{
			if (e.State == GrapeCity.QuaveRen.Document.Section.State.Finished)
			{
				Send(_context.Context, () =>
				{
					var document = (SectionDocument) sender;
					_index = 0;
					_maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, document.Pages.Count, _maxPageSize, ref _index);
					_viewerModel.Document.MaxPageSize = _maxPageSize;
					// The reload unsubscribes from and then resubscribes to the same document, so
					// its handlers stay attached exactly once.
					LoadDocument(sender as SectionDocument);
				});
			}
			else
			{
				Send(_context.Context, () =>
					_viewerModel.Document = new RdfDocumentModel(sender as SectionDocument) {TotalPageCount = 1000000});
			}
		}

		/// <summary>
		/// SynchronizationContext.Send blocks the caller until the action has run on the context.
		/// </summary>
		private static void Send(SynchronizationContext context, Action action)
		{
			context.Send(_ => action(), null);
		}

		private void ResetExternalRunVariables()
		{
			_index = 0;
			_maxPageSize = Size.Empty;
		}

		/// <summary>
		/// Nothing happens for non-section models, a missing document or a document still in
		/// progress. Otherwise the single- and multi-page caches of both panes are dropped, so
		/// pages are drawn again with the new search state.
		/// </summary>
		private void InvalidateCachesOnSearch()
		{
			if (!(_viewerModel.Document is RdfDocumentModel) || Document == null || Document.InProgress)
				return;
			_viewerViewModel.PrimaryReportPane.SinglePageViewModel.InvalidateCache();
			_viewerViewModel.PrimaryReportPane.MultiPageViewModel.InvalidateCache();
			_viewerViewModel.SecondaryReportPane.SinglePageViewModel.InvalidateCache();
			_viewerViewModel.SecondaryReportPane.MultiPageViewModel.InvalidateCache();
		}
	}
}
