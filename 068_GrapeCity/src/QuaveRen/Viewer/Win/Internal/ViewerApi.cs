/*
 * Connects a caller-facing viewer surface to the viewer's model and view-model. Each LoadDocument
 * overload first detaches from the current section document, then either creates a report through
 * the application context or passes a loader to the Load command, and finally refreshes the
 * toolbar. For section documents it subscribes to state, search-result and page-collection events,
 * and uses the UI synchronization context to keep the page count and maximum page size current.
 * Search highlighting is kept in step in both directions, with two flags that stop a change on one
 * side from echoing back. Export and Render choose their path from the type of the current
 * document model.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System.Threading;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal
{
    internal class ViewerApi : IDisposable
    {
        private readonly ViewerModel _viewerModel;
        private readonly ViewerViewModel _viewerViewModel;
        private readonly IApplicationContext _context;
        private readonly Action _refreshToolbar;
        /// <summary>
        /// Passed by ref to CalcMaxPageSize together with _maxPageSize, so each call receives what
        /// the previous call left behind; reset to zero when the report changes and when a document
        /// finishes generating.
        /// </summary>
        private int _index;
        private Size _maxPageSize;
        /// <summary>
        /// Reentrancy guards. This one is false while the viewer clears the document's find
        /// selection, so OnSearchResultChanged ignores the event that clearing raises.
        /// _resetDocumentSearchResult is false while that handler resets the viewer highlight, so
        /// the model listener does not clear the document again.
        /// </summary>
        private bool _resetViewerSearchResult = true;
        private bool _resetDocumentSearchResult = true;

        public ViewerApi(ViewerModel viewerModel, ViewerViewModel viewerViewModel, IApplicationContext context, Action refreshToolbar)
        {
            _viewerModel = viewerModel;
            _viewerViewModel = viewerViewModel;
            _context = context;
            _refreshToolbar = refreshToolbar;
            // A new report starts the maximum page size calculation over from an empty size and
            // index zero.
            _viewerModel.Listen(m => m.Report, ResetExternalRunVariables);
            // Fires when the document model or its highlighted search result changes, and clears
            // the section document's find selection. It is skipped for the null model and while
            // OnSearchResultChanged is running. Because the null model has already returned,
            // Document here never creates a new empty document; it yields either the report's
            // document or null.
            _viewerModel.Listen(m => m.Document, m => m.HighlightSearchResult, () =>
            {
                if (_viewerModel.Document == DocumentModel.NullInstance)
                {
                    return;
                }

                if (!_resetDocumentSearchResult)
                {
                    return;
                }

                if (Document == null)
                {
                    return;
                }
                // Cleared around the call so the SearchResultChanged event it raises does not
                // reset the viewer's highlight again.
                _resetViewerSearchResult = false;
                Document.ClearFindTextSelection();
                InvalidateCachesOnSearch();
                _resetViewerSearchResult = true;
            });

            // Hyperlink preferences are written again whenever the document or any of the four
            // hyperlink properties change, so a newly loaded document picks up the current
            // settings.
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
        /// Runs loadCompletedAction once, when LoadState becomes Loaded or Cancelled, and then
        /// disposes the subscription. runOnce keeps the action from running twice if another state
        /// notification arrives before the disposal takes effect.
        /// </summary>
        public static void OnLoadCompleted(ReportModelBase report, Action loadCompletedAction)
        {
            bool runOnce = false;
            DisposablesCollection unsubscribe = new DisposablesCollection();
            unsubscribe.Add(report.Observe(r => r.LoadState, null, state =>
            {
                if (!runOnce && (report.LoadState == LoadState.Loaded || report.LoadState == LoadState.Cancelled))
                {
                    runOnce = true;
                    loadCompletedAction();
                    unsubscribe.Dispose();
                }
            }));
        }

        private void ApplyHyperlinkSettings()
        {
            // Only RDF document models carry user preferences; any other model is left untouched.
            if (!(_viewerModel.Document is RdfDocumentModel document)) return;
            var pref = document.Document.UserPreferences;
            if (_viewerModel.UseHyperlinkSettings)
            {
                pref.HyperLinkBackColor =  _viewerModel.HyperlinkBackColor.ToSystem();
                pref.HyperLinkForeColor = _viewerModel.HyperlinkForeColor.ToSystem();
                pref.HyperLinkUnderline = _viewerModel.HyperlinkUnderline;
            }
            else
            {
                // With custom settings turned off, fixed values are written: a transparent
                // background, black text and no underline.
                pref.HyperLinkBackColor = System.Drawing.Color.Transparent;
                pref.HyperLinkForeColor = System.Drawing.Color.Black;
                pref.HyperLinkUnderline = false;
            }

            pref.UseHyperLinkSettings = _viewerModel.UseHyperlinkSettings;
        }

        /// <summary>
        /// An RDF document can be exported once generation is no longer in progress. An RDLX
        /// document needs at least one page. Any other model, including the null instance, cannot
        /// be exported.
        /// </summary>
        public bool CanExport
        {
            get
            {
                if (_viewerModel.Document is RdfDocumentModel rdfDocument)
                {
                    return !rdfDocument.Document.InProgress;
                }
                else if (_viewerModel.Document is RdlxDocumentModel rldxDocument)
                {
                    return rldxDocument.PageCount > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Passes the file's full path and the page range to the filter. It throws if the model has
        /// no underlying document, and does nothing for a model that is neither RDF nor RDLX.
        /// </summary>
        public void Export(IDocumentExportEx filter, FileInfo file, string pageRange)
        {
            if (_viewerModel.Document is RdfDocumentModel rdfDocument)
            {
                if (rdfDocument.Document != null)
                {
                    filter.Export(rdfDocument.Document, file.FullName, pageRange);
                }
                else
                {
                    throw new InvalidOperationException("No document is loaded");
                }
            }
            else if (_viewerModel.Document is RdlxDocumentModel rldxDocument)
            {
                if (rldxDocument.Document != null)
                {
                    filter.Export(rldxDocument.Document, file.FullName, pageRange);
                }
                else
                {
                    throw new InvalidOperationException("No document is loaded");
                }
            }
        }

        /// <summary>
        /// Same dispatch as the file overload, but the filter writes to the caller's stream.
        /// </summary>
        public void Export(IDocumentExportEx filter, Stream stream, string pageRange)
        {
            if (_viewerModel.Document is RdfDocumentModel rdfDocument)
            {
                if (rdfDocument.Document != null)
                {
                    filter.Export(rdfDocument.Document, stream, pageRange);
                }
                else
                {
                    throw new InvalidOperationException("No document is loaded");
                }
            }
            else if (_viewerModel.Document is RdlxDocumentModel rldxDocument)
            {
                if (rldxDocument.Document != null)
                {
                    filter.Export(rldxDocument.Document, stream, pageRange);
                }
                else
                {
                    throw new InvalidOperationException("No document is loaded");
                }
            }
        }

        /// <summary>
        /// Available only for RDLX documents; a null settings collection is replaced by an empty
        /// one before rendering.
        /// </summary>
        public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
        {
            if (_viewerModel.Document is RdlxDocumentModel rdlxDocument)
            {
                if (rdlxDocument.Document != null)
                { 
                    rdlxDocument.Document.Render(extension, streamProvider, settings ?? new NameValueCollection());
                }
                else
                {
                    throw new InvalidOperationException("No document is loaded");
                }
            }
            else
            {
                throw new InvalidOperationException("Operation is not supported for section report");
            }
        }

        /// <summary>
        /// Page limit used when loading. For page documents, zero or a negative value means
        /// int.MaxValue. For section reports, a positive value overrides the report's own MaxPages.
        /// </summary>
        public int PreviewPages { get; set; }

        /// <summary>
        /// Returns the report's document when an RDF report is loaded, and null when some other
        /// document model is showing. Only when nothing is loaded does it create an empty
        /// SectionDocument and load it, so the caller receives a document bound to the viewer.
        /// </summary>
        public SectionDocument Document
        {
            get
            {
                if (_viewerModel.Report is RdfDocumentReportBase documentModel)
                {
                    return documentModel.Document;
                }
                if (_viewerModel.Document != DocumentModel.NullInstance)
                {
                    return null;
                }
                SectionDocument sectionDocument = new SectionDocument();
                LoadDocument(sectionDocument);
                return sectionDocument;
            }
            set
            {
                // A null assignment still loads a fresh empty document instead of leaving the old
                // one in place.
                SectionDocument document = value ?? new SectionDocument();
                LoadDocument(document);
            }
        }

        public void LoadDocument(IDocumentLoader parameter)
        {
            var currentDocument = CurrentSectionDocument;
            if (currentDocument != null)
            {
                UnsubscribeFromDocumentEvents(currentDocument);
            }

            // The loader is handed to the Load command only if the command accepts it; otherwise
            // nothing is loaded, but the toolbar is still refreshed.
            if (_viewerViewModel.Load is IDelegateCommand load && load.CanExecute(parameter))
            {
                load.Execute(parameter);
            }

            RefreshToolbar();
        }

        public void LoadDocument(PageDocument pageDocument)
        {
            var currentDocument = CurrentSectionDocument;
            if (currentDocument != null)
            {
                UnsubscribeFromDocumentEvents(currentDocument);
            }

            if (_viewerViewModel.SetReport is IDelegateCommand setReport)
            {
                // The created report is cast to RdlReport; with PreviewPages 0 all pages load
                // (int.MaxValue), with 5 at most five.
                var rdlxReport = _context.CreateReport(DocumentFormat.Rdlx);
                ((RdlReport)rdlxReport).LoadFromReportRuntime(pageDocument, PreviewPages <= 0 ? int.MaxValue : PreviewPages);

                if (setReport.CanExecute(rdlxReport))
                {
                    setReport.Execute(rdlxReport);
                }
            }

            RefreshToolbar();
        }

        public void LoadDocument(SectionReport report)
        {
            var currentDocument = CurrentSectionDocument;
            if (currentDocument != null)
            {
                UnsubscribeFromDocumentEvents(currentDocument);
            }
            if (_viewerViewModel.SetReport is IDelegateCommand setReport)
            {
                var rpxReport = _context.CreateReport(DocumentFormat.Rpx);
                // Examples: PreviewPages 3 gives 3 whatever MaxPages is; PreviewPages 0 with
                // MaxPages 20 gives 20; PreviewPages 0 with MaxPages 0 gives int.MaxValue.
                var previewPages = PreviewPages > 0 ? PreviewPages : report.MaxPages <= 0 ? int.MaxValue : (int)report.MaxPages;
                ((Rpx.RpxReport)rpxReport).LoadFromReport(report, previewPages);
                
                if (setReport.CanExecute(rpxReport))
                {
                    setReport.Execute(rpxReport);
                }
            }
            RefreshToolbar();
        }

        /// <summary>
        /// Only this overload subscribes to document events. The subscription happens even when
        /// SetReport refuses the report, as long as the command exists.
        /// </summary>
        public void LoadDocument(SectionDocument document)
        {
            var currentDocument = CurrentSectionDocument;
            if (currentDocument != null)
            {
                UnsubscribeFromDocumentEvents(currentDocument);
            }
            if (_viewerViewModel.SetReport is IDelegateCommand setReport)
            {
                var report = (RdfDocumentReport)_context.CreateReport(DocumentFormat.Rdf);
                report.LoadFromInstance(document);
                if (setReport.CanExecute(report))
                {
                    setReport.Execute(report);
                }
                SubscribeToDocumentEventsOnce(document);
            }
            RefreshToolbar();
        }

        /// <summary>
        /// Narrower than Document: only an RdfDocumentReport yields a document here, and this is
        /// the document whose events are attached and detached.
        /// </summary>
        private SectionDocument CurrentSectionDocument
        {
            get
            {
                if (_viewerModel.Report is RdfDocumentReport report)
                {
                    return report.Document;
                }

                return null;
            }
        }

        private void RefreshToolbar()
        {
            _refreshToolbar();
        }

        /// <summary>
        /// Removing each handler before adding it leaves exactly one handler per event, even when
        /// the same document is loaded again from the Finished handler.
        /// </summary>
        private void SubscribeToDocumentEventsOnce(SectionDocument document)
        {
            if (document == null)
            {
                return;
            }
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

        /// <summary>
        /// When the document's search result changes, the viewer highlight is reset to BeforeBegin
        /// and cached pages are redrawn. The flag pair prevents the model listener from clearing
        /// the document in return.
        /// </summary>
        private void OnSearchResultChanged(object sender, EventArgs eventArgs)
        {
            if (!_resetViewerSearchResult)
            {
                return;
            }
            _resetDocumentSearchResult = false;
            _viewerModel.Document.HighlightSearchResult = SearchResult.BeforeBegin;
            InvalidateCachesOnSearch();
            _resetDocumentSearchResult = true;
        }

        /// <summary>
        /// Page additions are marshalled synchronously to the UI context, where the page count is
        /// set and the maximum page size is updated from the running _index.
        /// </summary>
        private void OnPagesChanged(object sender, EventArgs eventArgs)
        {
            var document = CurrentSectionDocument;
            if (document == null)
            {
                return;
            }

            Send(_context.Context, () =>
            {
                int count = document.Pages.Count;
                _viewerModel.Document.PageCount = count;
                _maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, count, _maxPageSize, ref _index);
                _viewerModel.Document.MaxPageSize = _maxPageSize;
            });
        }

        private void OnSectionDocumentStateChanged(object sender, GrapeCity.QuaveRen.Document.Section.StateChangedArgs e)
        {
            // On Finished, _index is reset so the maximum size is recomputed over every page, and
            // then the same document is loaded again to attach the finished report.
            if (e.State == GrapeCity.QuaveRen.Document.Section.State.Finished)
            {
                Send(_context.Context, () =>
                {
                    var document = (SectionDocument)sender;
                    _index = 0;
                    _maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, document.Pages.Count, _maxPageSize, ref _index);
                    _viewerModel.Document.MaxPageSize = _maxPageSize;
                    LoadDocument(sender as SectionDocument);
                });
            }
            else
            {
                // Any other state replaces the viewer's document model with a new RdfDocumentModel
                // over the same document, with TotalPageCount set to 1000000.
                Send(_context.Context, () => _viewerModel.Document = new RdfDocumentModel(sender as SectionDocument)
                {
                    TotalPageCount = 1000000
                });
            }
        }

        /// <summary>
        /// SynchronizationContext.Send blocks the calling thread until the action has run on the
        /// context.
        /// </summary>
        private static void Send(SynchronizationContext context, Action action)
        {
            context.Send(_ => { action(); }, null);
        }
        
        private void ResetExternalRunVariables()
        {
            _index = 0;
            _maxPageSize = Size.Empty;
        }
        
        /// <summary>
        /// Only RDF models are handled, and only after generation has finished. It then invalidates
        /// the single-page and multi-page caches of both the primary and the secondary pane, so
        /// highlights are redrawn.
        /// </summary>
        private void InvalidateCachesOnSearch()
        {
            if (_viewerModel.Document is RdfDocumentModel document)
            {
                if (this.Document == null || this.Document.InProgress)
                {
                    return;
                }
                
                _viewerViewModel.PrimaryReportPane.SinglePageViewModel.InvalidateCache();
                _viewerViewModel.PrimaryReportPane.MultiPageViewModel.InvalidateCache();
                _viewerViewModel.SecondaryReportPane.SinglePageViewModel.InvalidateCache();
                _viewerViewModel.SecondaryReportPane.MultiPageViewModel.InvalidateCache();
            }
        }
    }
}
