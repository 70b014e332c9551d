/*
 * Fetches a page report snapshot from a report server, renders it in the background into a layout
 * tree for the viewer, and opens drillthrough targets as new server reports. OnLoad creates an
 * InternalLoader. Its background work loads or reuses the snapshot, builds an
 * ArsPageDocumentModel, wires bookmarks and drillthrough through OnModelCreated, and renders with
 * the graphics extension. Page callbacks post page counts and the first document hand-off to the
 * SyncContext. Completion posts the final counts, bookmarks and load status, then unhooks and
 * disposes the loader. The snapshot stays in _document, and later loads reuse it unless a data
 * refresh is forced.
 */
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Size = GrapeCity.Viewer.Common.Size;
using PageDocument = GrapeCity.QuaveRen.Document.PageDocument;
using RenderingPageEventArgs = GrapeCity.QuaveRen.Extensibility.Rendering.RenderingPageEventArgs;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Page
{
    /// <summary>
    /// Carries the clicked drillthrough to the handler of ArsPageDocumentModel.DrillthroughAction.
    /// </summary>
    internal class DrillthroughActionEventHandlerArgs: EventArgs
    {
        public IDrillthrough Drillthrough { get; set; }
    }

    /// <summary>
    /// The handler returns the model of the report to open, and ArsPageDocumentModel wraps it in a
    /// DrillthroughAction.
    /// </summary>
    internal delegate ReportModelBase DrillthroughActionEventHandler(object sender, DrillthroughActionEventHandlerArgs args);

    internal sealed class ArsPageDocumentReport : ArsDocumentReport
    {
        private const int BufferSize = 16384;

        /// <summary>
        /// Snapshot from the last server run. It is null until the first load and is reused by
        /// later loads that don't force a data refresh.
        /// </summary>
        private PageDocument _document;
        private RdlReport.PageSettingsImpl _settings;

        public ArsPageDocumentReport(SynchronizationContext syncContext, IDocumentConsumer documentConsumer)
            : base(syncContext, documentConsumer)
        {
        }

        /// <summary>
        /// Built once from the snapshot present at first access and cached for all later reads, so
        /// a snapshot must already be loaded.
        /// </summary>
        internal RdlReport.PageSettingsImpl PageSettings => _settings ?? (_settings = new RdlReport.PageSettingsImpl(_document.PageReport));

        public PageDocument PageDocument => _document;

        /// <summary>
        /// A report counts as fixed-page only when its body holds exactly one item and that item is
        /// a FixedPage. A body with a FixedPage and a textbox returns false, and so does a missing
        /// snapshot or body.
        /// </summary>
        public bool IsFplReport()
        {
            if (_document == null)
                return false;

            var report = _document.PageReport.Report;
            if (report?.Body == null)
                return false;

            var items = report.Body.ReportItems;
            return items != null && items.Count == 1 && items[0] is FixedPage;
        }
        
        /// <summary>
        /// Galley mode is offered only once a snapshot is loaded and the report is not fixed-page.
        /// </summary>
        public override bool AllowGalleyMode => _document != null && !IsFplReport();

        public override bool AllowBackToParent => true;

        /// <summary>
        /// Each load gets a fresh InternalLoader, and the work runs asynchronously, so this returns
        /// before the document is ready.
        /// </summary>
        protected override void OnLoad(RunOptions options)
        {
            var loader = new InternalLoader(this, options);
            loader.Load();
        }

        /// <summary>
        /// Replaces the cached snapshot and wraps its existing resource locator in a
        /// ServerResourceLocator.
        /// </summary>
        private PageDocument LoadDocument()
        {
            // The stream is disposed once the snapshot has been read from it.
            using (var stream = RunReport())
            {
                _document = PageDocument.LoadSnapshot(stream, null);
                _document.PageReport.ResourceLocator = new ServerResourceLocator(_document.PageReport.ResourceLocator);
            }

            return _document;
        }

        private Stream RunReport()
        {
            // The request carries the current parameter values, the cache preference and the
            // long-poll timeout.
            var request = new ArsDataSnapshotRequest
            {
                ReportParameters = CreateArsParameters(),
                UseCache = RemoteReport.UseCache,
                Timeout = LongPollTimeout
            };

            ArsTaskResult<Stream> result;
            try
            {
                result = Client.DoTask<ArsDataSnapshotRequest, Stream>(request, ReportId);
                // An error string from the server counts as a failure even when a result came
                // back.
                if (!string.IsNullOrEmpty(result.Error))
                {
                    throw new ArsException(result.Error);
                }
                return result.Result;
            }
            catch (ArsException)
            {
                // An ArsException passes on unchanged so it isn't wrapped twice. Any other failure
                // is wrapped below, keeping it as the inner exception.
                throw;
            }
            catch (Exception ex)
            {
                throw new ArsException(ex.Message, ex);
            }
        }

        

        /// <summary>
        /// The bookmark actions capture this model, so each load points them at its newest model
        /// before rendering starts.
        /// </summary>
        private void OnModelCreated(ArsPageDocumentModel model)
        {
            ExtractBookmarksAction = () => model.Bookmarks = InteractivityExtensions.ExtractBookmarks(model.LayoutTree);
            ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode();
            model.DrillthroughAction += OnDrillthroughAction;
        }

        /// <summary>
        /// Builds a new RemoteReport on the same server with the same auth token and the
        /// drillthrough's parameters, starts loading it, and returns its model.
        /// </summary>
        private ReportModelBase OnDrillthroughAction(object sender, DrillthroughActionEventHandlerArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");
            if (args.Drillthrough == null)
                throw new ArgumentException("Drillthrough");

            var drillthrough = args.Drillthrough;

            // Collection values become multi-value parameters and any other value becomes a single
            // value. A null parameter list gives no parameters.
            var remoteReport = new RemoteReport
                          {
                              AuthToken = RemoteReport.AuthToken,
                              ReportServerUrl = RemoteReport.ReportServerUrl,
                              ParametersValues = (from x in (drillthrough.Parameters ?? new DrillthroughParameter[0])
                                       select x.Value is ICollection<object> ?
                                       new ReportParameter(x.Name, x.Value as ICollection<object>)
                                       : new ReportParameter(x.Name, x.Value)
                                       ).Cast<IParameter>().ToArray()
                          };
            // A valid link with an id selects that report, and the id "self" reopens the current
            // report. Otherwise the plain name is sent.
            var rlink = ResourceLink.Resolve(drillthrough.ReportName);
            if (rlink.IsValid && !string.IsNullOrEmpty(rlink.Id))
                remoteReport.ReportId = (rlink.Id == "self" ? RemoteReport.ReportId : rlink.Id);
            else
                remoteReport.ReportName = drillthrough.ReportName;

            // The model is created and its load started before the model is handed back to the
            // viewer.
            var loader = new ArsDocumentLoader(remoteReport);
            var drillthroughModel = loader.CreateReportModel(SyncContext, this.DocumentConsumer);
            loader.Load(drillthroughModel);

            return drillthroughModel;
        }

        /// <summary>
        /// Runs one load from background render to completion or error, and unhooks itself in
        /// Cleanup at the end.
        /// </summary>
        private class InternalLoader
        {
            private readonly ArsPageDocumentReport _reportModel;
            private readonly GraphicsRenderingExtension _renderer;
            private readonly RunOptions _options;
            private readonly AsyncLoader _loader;
            private ArsPageDocumentModel _model;
            /// <summary>
            /// Set on the SyncContext but read on the render thread, so a few extra ready posts can
            /// still be queued; the check inside OnDocumentReady drops them.
            /// </summary>
            private bool _documentReadyCalled;

            public InternalLoader(ArsPageDocumentReport reportModel, RunOptions options)
            {
                if (reportModel == null)
                    throw new ArgumentNullException("reportModel");
                // Null options fall back to the defaults.
                _options = options ?? RunOptions.CreateDefault();

                _reportModel = reportModel;
                _renderer = new GraphicsRenderingExtension();
                _renderer.PageReady += OnPageReady;
                _loader = new AsyncLoader();
            }

            public void Load()
            {
                // BackgroundWork runs off the UI thread, and then either OnFinished or OnError is
                // called.
                _loader.LoadAsync(BackgroundWork, OnFinished, OnError, 5000);
            }

            private void BackgroundWork()
            {
                // Requests a layout-only EMF render for the screen with interactivity. Pagination
                // follows galley mode as it stands when the load starts.
                var settings = new NameValueCollection
                {
                    {"Target", "Screen"},
                    {"ImageType", "EMF"},
                    {"ObtainLayoutOnly", "true"},
                    {"Interactivity", "true"},
                    {"PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage"},
                    {"Pagination", _reportModel.GalleyMode ? "off" : "on"},
                };

                // The cached document is used unless a data refresh is requested or there is no
                // earlier load.
                var doc = _options.ForceDataRefresh || _reportModel._document == null ? _reportModel.LoadDocument() : _reportModel._document;
                // Galley mode drops the margins; otherwise the report's margins are converted to
                // inches.
                _model = new ArsPageDocumentModel(doc, _renderer)
                {
                    TotalPageCount = 1000000,
                    Margins = _reportModel.GalleyMode ? Margin.Empty : new Margin(
                        doc.PageReport.Report.LeftMargin.ToInches(),
                        doc.PageReport.Report.RightMargin.ToInches(),
                        doc.PageReport.Report.TopMargin.ToInches(),
                        doc.PageReport.Report.BottomMargin.ToInches()
                        )
                };

                // Must run before Render so bookmarks and drillthrough are wired before any page
                // arrives.
                _reportModel.OnModelCreated(_model);

                // Pages reach OnPageReady while this call renders.
                doc.Render(_renderer, _options.StreamProvider as StreamProvider, settings);
            }

            /// <summary>
            /// Raised during Render on the background thread, so model changes are posted to the
            /// SyncContext.
            /// </summary>
            private void OnPageReady(object sender, RenderingPageEventArgs e)
            {
                var cancelled = _loader != null && _loader.PendingCancellation;
                // Rendering stops on cancellation or at the preview limit. For example, with
                // PreviewPages 5, page index 4 sets Cancel.
                e.Cancel = cancelled || e.CurrentPage == _reportModel.PreviewPages - 1;
                if (cancelled)
                    return;

                // A negative index means there is no page to report yet.
                if (e.CurrentPage < 0)
                    return;

                // Kept in a local so the posted callback applies this page's count and not a later
                // one. For example, index 0 gives a count of 1.
                var pageCount = e.CurrentPage + 1;
                _reportModel.SyncContext.Post(
                    st =>
                    {
                        _model.PageCount = pageCount;
                    }, null);

                if (_documentReadyCalled)
                    return;

                // Measured on this thread while the layout tree is current, and captured for the
                // posted callback.
                var maxSize = GetReportPageSize(_renderer);
                _reportModel.SyncContext.Post(
                    _ =>
                    {
                        OnDocumentReady();
                        // Only the first known size is kept; a size set earlier is not
                        // overwritten.
                        if (_model.MaxPageSize == Size.Empty)
                        {
                            _model.MaxPageSize = maxSize;
                        }
                    }, null);
            }

            /// <summary>
            /// Posted to the SyncContext. The renderer's final count replaces the running one, and
            /// the document is handed over here only if no cancellation is pending.
            /// </summary>
            private void OnFinished(bool cancelled)
            {
                _reportModel.SyncContext.Post(_ =>
                {
                    if (_model != null)
                    {
                        _model.PageCount = _model.TotalPageCount = ArsDocumentReport.GetPageCount(_renderer);
                        _reportModel.RefreshBookmarks();

                        var cancelled_ = _loader != null && _loader.PendingCancellation;
                        if (!cancelled_)
                        {
                            OnDocumentReady();
                        }
                    }

                    // The wait message is hidden in every case, even when no model was built.
                    _reportModel.DocumentConsumer.ShowWaitMessage = false;

                    // The caller's callback runs before the completed or cancelled notification.
                    if (_options.LoadCompleteCallback != null)
                        _options.LoadCompleteCallback();

                    if (cancelled)
                        _reportModel.OnLoadCancelled();
                    else
                        _reportModel.OnLoadCompleted();

                    Cleanup();
                }, null);
            }

            /// <summary>
            /// Unlike OnFinished, this is not posted to the SyncContext.
            /// </summary>
            private void OnError(Exception e)
            {
                _reportModel.OnError(e);
                Cleanup();
            }

            /// <summary>
            /// Safe to call more than once: the consumer receives the model only on the first call.
            /// </summary>
            private void OnDocumentReady()
            {
                if (_documentReadyCalled)
                    return;

                _reportModel.DocumentConsumer.Document = _model;
                _reportModel.DocumentConsumer.ShowWaitMessage = false;
                _documentReadyCalled = true;
            }

            /// <summary>
            /// Layout units are twips, 1440 per inch. A 12240 × 15840 page gives 8.5 × 11 inches,
            /// plus the model's horizontal and vertical margins. An empty layout gives Size.Empty.
            /// </summary>
            private Size GetReportPageSize(IRenderingExtensionInternal renderer)
            {
                if (renderer.LayoutTree == null || renderer.LayoutTree.PageCount < 1)
                {
                    return Size.Empty;
                }

                var page = renderer.LayoutTree[0];
                var contentSize = new Size(page.Width, page.Height) * (1.0 / 1440);
                var margins = _model.Margins;
                return contentSize + new Size(margins.Horizontal, margins.Vertical);
            }

            /// <summary>
            /// Unhooks the page handler so the renderer no longer calls this loader, then disposes
            /// the async loader.
            /// </summary>
            private void Cleanup()
            {
                _renderer.PageReady -= OnPageReady;
                _loader.Dispose();
            }
        }
    }
}
