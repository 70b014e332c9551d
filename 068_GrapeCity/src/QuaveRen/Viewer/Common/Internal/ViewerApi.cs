/*
 * Exposes loading, exporting and rendering over a ViewerModel and ViewerViewModel pair. Each
 * LoadDocument overload first detaches handlers from the current section document. It then wraps
 * its input in a report created by the application context, runs the view model's Load or
 * SetReport command when it can execute, and refreshes the toolbar. For SectionDocument inputs it
 * subscribes to state, search and page events, and those handlers marshal page count and maximum
 * page size updates onto the context's SynchronizationContext. Two flags keep search-highlight
 * changes from the viewer and from the document from echoing back into each other.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Tools;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public class ViewerApi : IDisposable
	{
		private readonly ViewerModel _viewerModel;
		private readonly ViewerViewModel _viewerViewModel;
		private readonly IApplicationContext _context;
		private readonly Action _refreshToolbar;

		/// <summary>
		/// Running position for CalcMaxPageSize; reset to zero when the report changes and when a
		/// document finishes.
		/// </summary>
		private int _index;
		/// <summary>
		/// Cleared while the viewer clears the document's selection, so OnSearchResultChanged
		/// ignores the resulting event.
		/// </summary>
		private bool _resetViewerSearchResult = true;
		/// <summary>
		/// Cleared while a document search event updates HighlightSearchResult, so the
		/// constructor's listener ignores that change.
		/// </summary>
		private bool _resetDocumentSearchResult = true;
		private Size _maxPageSize;
		
		public ViewerApi(ViewerModel viewerModel, ViewerViewModel viewerViewModel, IApplicationContext context, Action refreshToolbar)
		{
			_viewerModel = viewerModel;
			_viewerViewModel = viewerViewModel;
			_context = context;
			_refreshToolbar = refreshToolbar;

			// A new report restarts the page size scan from zero.
			_viewerModel.Listen(m => m.Report, ResetExternalRunVariables);
			_viewerModel.Listen(m => m.Document, d => d.HighlightSearchResult, () =>
			{
				if (_viewerModel.Document == DocumentModel.NullInstance)
				{
					return;
				}

				// Search term has been cleared or changed
				if (!_resetDocumentSearchResult)
				{
					return;
				}
				if (Document == null)
				{
					return;
				}

				// Clears the flag around the clear so any SearchResultChanged it raises does not
				// reset the highlight again.
				_resetViewerSearchResult = false;
				Document.ClearFindTextSelection();
				InvalidateCachesOnSearch();
				_resetViewerSearchResult = true;
			});
			
			// Any change to the document or to one of the four hyperlink properties reapplies the
			// hyperlink preferences.
			_viewerModel.Listen(m => m.Document, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.UseHyperlinkSettings, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkBackColor, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkForeColor, ApplyHyperlinkSettings);
			_viewerModel.Listen(m => m.HyperlinkUnderline, ApplyHyperlinkSettings);
		}

		public void Dispose()
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
		}

		/// <summary>
		/// Calls loadCompletedAction at most once, when LoadState becomes Completed or Cancelled,
		/// then disposes its own subscription; runOnce guards against a repeat notification before
		/// that.
		/// </summary>
		public static void OnLoadCompleted(ReportModelBase report, Action loadCompletedAction)
		{
			var unsubscribe = new DisposablesCollection();
			var runOnce = false;

			unsubscribe.Add(report.Observe(r => r.LoadState, null, state =>
			{
				if (runOnce)
				{
					return;
				}

				if (report.LoadState == LoadState.Completed || report.LoadState == LoadState.Cancelled)
				{
					runOnce = true;
					loadCompletedAction();
					unsubscribe.Dispose();
				}
			}));
		}

		private void ApplyHyperlinkSettings()
		{
			// Only RDF documents carry these preferences; other document models are left
			// untouched.
			var rdfModel = _viewerModel.Document as RdfDocumentModel;
			if (rdfModel == null)
			{
				return;
			}

			var preferences = rdfModel.Document.UserPreferences;
			if (_viewerModel.UseHyperlinkSettings)
			{
				preferences.HyperLinkBackColor = _viewerModel.HyperlinkBackColor.ToSystem();
				preferences.HyperLinkForeColor = _viewerModel.HyperlinkForeColor.ToSystem();
				preferences.HyperLinkUnderline = _viewerModel.HyperlinkUnderline;
			}
			else
			{
				// With settings off, the colours fall back to transparent background, black text
				// and no underline.
				preferences.HyperLinkBackColor = System.Drawing.Color.Transparent;
				preferences.HyperLinkForeColor = System.Drawing.Color.Black;
				preferences.HyperLinkUnderline = false;
			}

			preferences.UseHyperLinkSettings = _viewerModel.UseHyperlinkSettings;
		}

		public bool CanExport
		{
			get
			{
				// RDF may export once it is no longer in progress; RDLX needs a page count above
				// zero, a null count counting as zero; any other model cannot export.
				switch (_viewerModel.Document)
				{
					case RdfDocumentModel rdf:
						return !rdf.Document.InProgress;
					case RdlxDocumentModel rdlx:
						return rdlx.PageCount.GetValueOrDefault() > 0;
					default:
						return false;
				}
			}
		}

		public void Export(IDocumentExport filter, FileInfo file, string pageRange)
		{
			// Document models other than RDF and RDLX fall through and nothing is exported.
			switch (_viewerModel.Document)
			{
				case RdfDocumentModel rdf:
					if (rdf.Document == null)
					{
						throw new InvalidOperationException("No document is loaded");
					}

					filter.Export(rdf.Document, file.FullName, pageRange);
					break;

				case RdlxDocumentModel rdlx:
					if (rdlx.Document == null)
					{
						throw new InvalidOperationException("No document is loaded");
					}

					filter.Export(rdlx.Document, file.FullName, pageRange);
					break;
			}
		}
		
		public void Export(IDocumentExport filter, Stream stream, string pageRange)
		{
			switch (_viewerModel.Document)
			{
				case RdfDocumentModel rdf:
					if (rdf.Document == null)
					{
						throw new InvalidOperationException("No document is loaded");
					}

					filter.Export(rdf.Document, stream, pageRange);
					break;

				case RdlxDocumentModel rdlx:
					if (rdlx.Document == null)
					{
						throw new InvalidOperationException("No document is loaded");
					}

					filter.Export(rdlx.Document, stream, pageRange);
					break;
			}
		}

		/// <summary>
		/// Only RDLX documents render; null settings are replaced by an empty collection.
		/// </summary>
		public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
		{
			switch (_viewerModel.Document)
			{
				case RdlxDocumentModel rdlx:
					if (rdlx.Document == null)
					{
						throw new InvalidOperationException("No document is loaded");
					}

					rdlx.Document.Render(extension, streamProvider, settings ?? new NameValueCollection());
					break;

				case NullDocumentModel _:
					throw new InvalidOperationException("No document is loaded");

				default:
					throw new InvalidOperationException("Operation is not supported for section report");
			}
		}

		/// <summary>
		/// Zero or less means no limit: the loaders then use int.MaxValue, or for section reports
		/// the report's own MaxPages.
		/// </summary>
		public int PreviewPages { get; set; }

		public SectionDocument Document
		{
			// Getting this can load a document: with no report loaded and an empty document model,
			// a new empty SectionDocument is created and loaded.
			get
			{
				if (_viewerModel.Report is RdfDocumentReportBase report)
				{
					return report.Document;
				}
				
				if (_viewerModel.Document != DocumentModel.NullInstance)
				{
					return null;
				}

				var doc = new SectionDocument();
				LoadDocument(doc);
				return doc;
			}

			set
			{
				// Assigning null loads a new empty SectionDocument.
				var doc = value ?? new SectionDocument();
				LoadDocument(doc);
			}
		}

		public void LoadDocument(IDocumentLoader parameter)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);

			// File-style loaders go through the Load command; the other overloads use SetReport.
			var cmd = _viewerViewModel.Load;
			if (cmd.CanExecute(parameter))
			{
				cmd.Execute(parameter);
			}
			
			RefreshToolbar();
		}
		
	    public void LoadDocument(PageDocument pageDocument)
        {
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			
			var cmd = _viewerViewModel.SetReport;
			var report = (RdlReport)_context.CreateReport(DocumentFormat.Rdlx);
			report.LoadFromReportRuntime(pageDocument, PreviewPages <= 0 ? int.MaxValue : PreviewPages);
			
            if (cmd.CanExecute(report))
                cmd.Execute(report);
			
			RefreshToolbar();
        }

        public void LoadDocument(SectionReport report)
        {
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);
			
			var cmd = _viewerViewModel.SetReport;
			var doc = (RpxReport)_context.CreateReport(DocumentFormat.Rpx);
			// PreviewPages 0 with MaxPages 50 gives 50, with MaxPages 0 gives int.MaxValue;
			// PreviewPages 10 gives 10 regardless.
			var previewPages = PreviewPages <= 0 ? report.MaxPages <= 0 ? int.MaxValue : (int)report.MaxPages : PreviewPages;
			doc.LoadFromReport(report, previewPages);
			
            if (cmd.CanExecute(doc))
                cmd.Execute(doc);
			
			RefreshToolbar();
        }

		public void LoadDocument(SectionDocument document)
		{
			UnsubscribeFromDocumentEvents(CurrentSectionDocument);

			var cmd = _viewerViewModel.SetReport;
			var doc = (RdfDocumentReport)_context.CreateReport(DocumentFormat.Rdf);
			doc.LoadFromInstance(document);
			
            if (cmd.CanExecute(doc))
                cmd.Execute(doc);
			
			// Only this overload subscribes, because only a SectionDocument raises the events
			// handled below.
			SubscribeToDocumentEventsOnce(document);
			RefreshToolbar();
		}

        private SectionDocument CurrentSectionDocument
        {
	        get
	        {
		        return (_viewerModel.Report as RdfDocumentReport)?.Document;
	        }
        }

        private void RefreshToolbar()
		{
			_refreshToolbar();
		}

		private void SubscribeToDocumentEventsOnce(SectionDocument document)
		{
			if (document == null)
			{
				return;
			}

			// Removing before adding keeps each handler attached once even when the same document
			// is loaded again.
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
			{
				return;
			}
			
			document.StateChanged -= OnSectionDocumentStateChanged;
			document.SearchResultChanged -= OnSearchResultChanged;
			document.Pages.Changed -= OnPagesChanged;
		}

		private void OnSearchResultChanged(object sender, EventArgs eventArgs)
		{
			// Search term has been cleared
			if (!_resetViewerSearchResult)
			{
				return;
			}
		
			// Search term has been changed thanks to new SearchNext call
			_resetDocumentSearchResult = false;
			// Resets the highlight with _resetDocumentSearchResult false, so the constructor's
			// HighlightSearchResult listener returns without clearing the new search.
			_viewerModel.Document.HighlightSearchResult = SearchResult.BeforeBegin;
			InvalidateCachesOnSearch();
			_resetDocumentSearchResult = true;
		}

		private void OnPagesChanged(object sender, EventArgs eventArgs)
		{
			var document = CurrentSectionDocument;
			if (document == null)
			{
				return;
			}

			// Send blocks the raising thread until the model update has run on the context.
			Send(_context.Context, () =>
			{
				var pageCount = document.Pages.Count;
				_viewerModel.Document.PageCount = pageCount;
				// The previous maximum goes back in and _index is updated by reference, so each
				// call carries on from the last result.
				_maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, pageCount, _maxPageSize, ref _index);
				_viewerModel.Document.MaxPageSize = _maxPageSize;
			});
		}

		private void OnSectionDocumentStateChanged(object sender, StateChangedArgs e)
		{
			// On Finished the scan restarts at index zero over all pages, then the document is
			// loaded again as a report.
			if (e.State == State.Finished)
			{
				Send(_context.Context, () =>
				{
					var doc = (SectionDocument) sender;
					_index = 0;
					_maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(doc, doc.Pages.Count, _maxPageSize, ref _index);
					_viewerModel.Document.MaxPageSize = _maxPageSize;
					LoadDocument(sender as SectionDocument);
				});
			}
			else
			{
				Send(_context.Context, () =>
				{
					// Any other state replaces the document model with a new one wrapping the same
					// document, with a fixed TotalPageCount.
					_viewerModel.Document = new RdfDocumentModel(sender as SectionDocument) {TotalPageCount = 1000000};
				});
			}
		}

		private static void Send(System.Threading.SynchronizationContext context, Action action)
		{
			context.Send(_ => action(), null);
		}

		private void ResetExternalRunVariables()
		{
			_index = 0;
			_maxPageSize = Size.Empty;
		}

		private void InvalidateCachesOnSearch()
		{
			// Only an RDF model with a loaded, finished document has page caches worth dropping;
			// then the single and multi page caches of both panes are invalidated.
			if (!(_viewerModel.Document is RdfDocumentModel) || Document == null || Document.InProgress)
				return;

			_viewerViewModel.PrimaryReportPane.SinglePageViewModel.InvalidateCache();
			_viewerViewModel.PrimaryReportPane.MultiPageViewModel.InvalidateCache();
			_viewerViewModel.SecondaryReportPane.SinglePageViewModel.InvalidateCache();
			_viewerViewModel.SecondaryReportPane.MultiPageViewModel.InvalidateCache();
		}
	}
}
