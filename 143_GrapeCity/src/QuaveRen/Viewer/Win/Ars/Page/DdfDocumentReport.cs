/*
 * Turns a rendered report stream into a document the viewer can page through. OnLoad starts an
 * InternalLoader, and its background work either reads a new document from RenderReport or reuses
 * the last one. It then wraps the document in a DdfDocumentModel and renders the layout with an
 * ImageRenderingExtension. Page-ready and finish callbacks post to SyncContext to update page
 * counts, give the model to the DocumentConsumer once, and report completion or cancellation. The
 * report definition is loaded only when the document asks for it through a service provider.
 * Drillthrough makes a new remote report descriptor from the current one and loads it as a
 * separate model.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Page
{
    using QuaveRen;
    using QuaveRen.Common;
    using QuaveRen.Export.Document;
    using QuaveRen.Export.Image.Page;
    using QuaveRen.Extensibility.Rendering;
    using QuaveRen.Extensibility.Rendering.Components;
    using QuaveRen.Extensibility.Rendering.IO;
    using QuaveRen.Internal.ArsClient;
    using QuaveRen.Viewer.Win.Rdlx;
    using QuaveRen.Viewer.Win.Rdlx.Base;
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;
    using GrapeCity.Viewer.Common.Model.Interactivity;
    using Viewer.Wpf;
    using ArsClient;
    using RemoteReport = QuaveRen.Internal.ArsClient.RemoteReport;

    using System;
    using System.IO;
    using System.Text;
    using System.Linq;
    using System.Threading;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    internal sealed class DdfDocumentReport : ArsDocumentReport
    {
        /// <summary>
        /// Size of each chunk read while the rendered stream is copied into memory.
        /// </summary>
        private const int BufferSize = 16 * 1024;   // 16Kb

        /// <summary>
        /// Returned as ExtensionSettings. Both fields are strings, and ConfigPagination may stay
        /// null.
        /// </summary>
        [Serializable]
        internal class ExtSettings
        {
            public string OmitLayout;
            public string ConfigPagination;
        }
        private Export.Document.Document _document;
        private PageReport _reportDefinition;

        public DdfDocumentReport(SynchronizationContext syncContext, IDocumentConsumer documentConsumer)
            : base(syncContext, documentConsumer)
        {
        }

        /// <summary>
        /// Needs a loaded document, because _document is read with no null check, unlike in
        /// AllowGalleyMode.
        /// </summary>
        public bool IsFplReport()
        {
            return IsFplReport(_document.Report);
        }

        /// <summary>
        /// Galley mode is offered only after a document is loaded, and only when IsFplReport is
        /// false for its report.
        /// </summary>
        public override bool AllowGalleyMode
        {
            get { return _document != null && !IsFplReport(_document.Report); }
        }

        public override bool AllowBackToParent
        {
            get { return true; }
        }

        protected override void OnLoad(RunOptions options)
        {
            var loader = new InternalLoader(this, options);
            loader.Load();
        }

        protected override string ExtensionName { get { return "DDF"; } }

        /// <summary>
        /// OmitLayout is always "true". ConfigPagination is set only when galley mode is allowed:
        /// "off" in galley mode, "on" otherwise.
        /// </summary>
        protected override object ExtensionSettings
        {
            get
            {
                var settings = new ExtSettings
                {
                    OmitLayout = "true"
                };

                if (AllowGalleyMode)
                {
                    settings.ConfigPagination = GalleyMode ? "off" : "on";
                }
                return settings;
            }
        }

        /// <summary>
        /// On first request, the definition is created, given the resource locator, and read from
        /// the definition content as UTF-8. It is then cached until LoadDocument clears it.
        /// </summary>
        private PageReport ReportDefinition
        {
            get
            {
                if (_reportDefinition == null)
                {
                    _reportDefinition = new PageReport() ;
                    ArsResourceLocator.Set(_reportDefinition);
                    _reportDefinition.Load(new StreamReader(GetDefinitionContent(), Encoding.UTF8));
                }
                return _reportDefinition;
            }
        }

        private Export.Document.Document LoadDocument()
        {
            var serviceProvider = new LazyServiceProvider();
            // Registered as a factory, so the definition is read only if the document asks for a
            // PageReport.
            serviceProvider.AddService(typeof(PageReport), () => ReportDefinition);

            // Cleared after registration, so a later request reads the definition again instead of
            // using the one from an earlier load.
            _reportDefinition = null; // force reload of report definition
            _document = new Export.Document.Document(serviceProvider);
            // The whole rendered stream is copied into memory, so the using block can close the
            // source while the document reads from a MemoryStream.
            using (Stream stream = RenderReport())
            {
                var buffer = new byte[BufferSize];
                var memStream = new MemoryStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memStream.Write(buffer, 0, count);
                }
                // Rewinds the memory stream after the copy. Without this, Load would start at the
                // end and find no data.
                memStream.Position = 0;
                _document.Load(memStream);
            }
            return _document;
        }

        /// <summary>
        /// Binds bookmark extraction and clearing to this model's layout tree, and routes its
        /// drillthrough clicks to OnDrillthroughAction.
        /// </summary>
        private void OnModelCreated(DdfDocumentModel model)
        {
            ExtractBookmarksAction = () =>
            {
                model.Bookmarks = model.LayoutTree.ExtractBookmarks();
            };

            ClearBookmarksAction = () =>
            {
                model.Bookmarks = new TocTreeNode();
            };

            model.DrillthroughAction += OnDrillthroughAction;
        }

        /// <summary>
        /// Builds the target descriptor from the current report's token and server URL. A parameter
        /// whose value is an object collection becomes a multi-value parameter, and any other value
        /// becomes a single-value parameter.
        /// </summary>
        private ReportModelBase OnDrillthroughAction(object sender, DrillthroughActionEventHandlerArgs args)
        {
            if (args.Drillthrough == null) { throw new ArgumentException("Drillthrough"); }

            IDrillthrough drillthrough = args.Drillthrough;
            const string self = "resource://local/report?";

            string reportId = SubstringAfter(drillthrough.ReportName, self);
            var parameters = drillthrough.Parameters;
            var descriptor = new global::GrapeCity.QuaveRen.Internal.ArsClient.RemoteReport
            {
                // The parameter projection is lazy, so values are converted only when the sequence
                // is enumerated.
                AuthToken = RemoteReport.AuthToken,
                ReportServerUrl = RemoteReport.ReportServerUrl,
                ParametersValues = parameters == null 
                    ? null 
                    : parameters.Select(x => x.Value is ICollection<object> ? 
                        new global::GrapeCity.QuaveRen.Viewer.Win.ReportParameter(x.Name, x.Value as ICollection<object>) : 
                        new global::GrapeCity.QuaveRen.Viewer.Win.ReportParameter(x.Name, x.Value)).Cast<IParameter>(),
            };

            // A local link names a report id, and "self" reuses the current report's id. A link
            // that is not local is used whole as the report name.
            if (!string.IsNullOrEmpty(reportId))
            {
                descriptor.ReportId = reportId == "self" ? RemoteReport.ReportId : reportId;
            }
            else
            {
                descriptor.ReportName = drillthrough.ReportName;
            }

            // The target gets its own loader and model, and that model is returned to the clicked
            // model's handler.
            var loader = new ArsDocumentLoader(descriptor);
            var model = loader.CreateReportModel(SyncContext, DocumentConsumer);
            loader.Load(model);
            return model;
        }

        /// <summary>
        /// Uses an ordinal search, so culture rules do not affect the match. If substring does not
        /// occur, the result is empty.
        /// </summary>
        private string SubstringAfter(string value, string substring)
        {
            var index = value.LastIndexOf(substring, StringComparison.Ordinal);
            if (index == -1) { return string.Empty; }

            int foundReferenceIndex = index + substring.Length;
            return value.Substring(foundReferenceIndex);
        }

        /// <summary>
        /// Exists for a single load. It owns the renderer and the async loader, and Cleanup
        /// detaches from and disposes them after the load finishes or fails.
        /// </summary>
        private class InternalLoader
        {
            private readonly DdfDocumentReport _reportModel;
            private readonly ImageRenderingExtension _renderer;
            private readonly RunOptions _options;
            private readonly Viewer.Win.AsyncLoader _loader;

            private DdfDocumentModel _model;
            /// <summary>
            /// Both the first page event and OnFinished can hand over the model, and this flag
            /// makes sure only the first one does.
            /// </summary>
            private bool _documentReadyCalled;

            public InternalLoader(DdfDocumentReport reportModel, RunOptions options)
            {
                if (reportModel == null) { throw new ArgumentNullException("reportModel"); }
                // Null options are replaced with the defaults.
                _options = options ?? RunOptions.CreateDefault();
                _reportModel = reportModel;
                _renderer = new ImageRenderingExtension();
                _renderer.PageReady += OnPageReady;
                _loader = new Viewer.Win.AsyncLoader();
            }

            public void Load()
            {
                // BackgroundWork is the work to run, OnFinished and OnError are the completion
                // callbacks, and 5000 is passed on to LoadAsync as given.
                _loader.LoadAsync(BackgroundWork, OnFinished, OnError, 5000);
            }

            private void BackgroundWork()
            {
                var settings = new NameValueCollection
                {
                    { "Target", "Screen" },
                    { "ImageType", "EMF" },
                    { "ObtainLayoutOnly", "true" },
                    { "Interactivity", "true" },
                    { "PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage"},
                    { "Pagination", _reportModel.GalleyMode ? "off" : "on"},
                };

                // Without ForceDataRefresh the document loaded before, if any, is rendered again,
                // with no new server request.
                var document = _options.ForceDataRefresh || _reportModel._document == null ? _reportModel.LoadDocument() : _reportModel._document;

                // TotalPageCount starts very high and is replaced by the renderer's real page
                // count in OnFinished.
                _model = new DdfDocumentModel(document, _renderer, _reportModel.GalleyMode) { TotalPageCount = 1000000 };

                // Wired before rendering starts, so bookmarks and drillthrough are already hooked
                // up when a page event hands the model to the consumer.
                _reportModel.OnModelCreated(_model);
                // Rendering raises PageReady for each page, and each event runs OnPageReady.
                _renderer.Render(
                    document.Report, 
                    _options.StreamProvider as StreamProvider, settings);
            }

            /// <summary>
            /// Never changes the model directly. Every update is posted to SyncContext.
            /// </summary>
            private void OnPageReady(object sender, RenderingPageEventArgs e)
            {
                bool pendingCancellation = _loader != null && _loader.PendingCancellation;
                // Setting Cancel tells the renderer to stop once the loader is cancelling.
                e.Cancel = pendingCancellation;

                if (pendingCancellation)
                {
                    return;
                }

                // Sometimes OnPageReady is called with negative e.CurrentPage number.
                if (e.CurrentPage < 0)
                {
                    return;
                }

                // CurrentPage is zero-based, so when page 0 is ready the page count is 1.
                var pageCount = e.CurrentPage + 1;
                _reportModel.SyncContext.Post(_ => _model.PageCount = pageCount, null);

                // 1st page is ready to render - signal about that - 
                // viewer UI will be active after that and first page will be visible
                if (_documentReadyCalled)
                {
                    return;
                }
                // Works out the size from the renderer's first layout page before posting, then
                // hands the model over on the synchronization context.
                var maxSize = GetReportPageSize(_renderer);
                _reportModel.SyncContext.Post(_ =>
                {
                    OnDocumentReady();

                    // Sets a size only when none is known yet, so a size already on the model is
                    // kept.
                    if (_model.MaxPageSize == Size.Empty)
                    {
                        // If page size was not calculated yet, use the size of the first report page
                        _model.MaxPageSize = maxSize;
                    }
                }, null);
            }

            /// <summary>
            /// Posts every completion step to SyncContext, in this order: final page count,
            /// bookmark refresh, handing over the model if no page event has, the completion
            /// callback, the cancel or complete notice, then Cleanup.
            /// </summary>
            private void OnFinished(bool cancelled)
            {
                _reportModel.SyncContext.Post(
                    _ =>
                    {
                        // _model is still null if BackgroundWork stopped before it created the
                        // model.
                        if (_model != null)
                        {
                            _model.PageCount = _model.TotalPageCount = GetPageCount(_renderer);
                            _reportModel.RefreshBookmarks();
                            bool pendingCancellation = _loader != null && _loader.PendingCancellation;
                            if (!pendingCancellation)
                            {
                                OnDocumentReady();
                            }
                        }
                        _reportModel.DocumentConsumer.ShowWaitMessage = false;
                        if (_options.LoadCompleteCallback != null)
                        {
                            _options.LoadCompleteCallback();    
                        }
                        if (cancelled)
                        {                                 
                            _reportModel.OnLoadCancelled();
                        }
                        else
                        {
                            _reportModel.OnLoadCompleted();
                        }
                        Cleanup();
                    },
                    null);
            }

            /// <summary>
            /// Unlike OnFinished, this reports the error and cleans up at once, without posting.
            /// </summary>
            private void OnError(Exception e)
            {
                _reportModel.OnError(e);
                Cleanup();
            }

            /// <summary>
            /// The first call sets the consumer's document and hides the wait message. Every later
            /// call returns early.
            /// </summary>
            private void OnDocumentReady()
            {
                if (_documentReadyCalled)
                {                                                   
                    return;
                }
                _reportModel.DocumentConsumer.Document = _model;
                _reportModel.DocumentConsumer.ShowWaitMessage = false;
                _documentReadyCalled = true;
            }

            /// <summary>
            /// Returns Size.Empty when no page exists yet. Otherwise the page size is scaled by
            /// 1/1440, so 12240 x 15840 becomes 8.5 x 11, and the model's horizontal and vertical
            /// margins are added.
            /// </summary>
            private Size GetReportPageSize(IRenderingExtensionInternal renderer)
            {
                if (renderer.LayoutTree == null || renderer.LayoutTree.PageCount < 1)
                {
                    return Size.Empty;
                }
                var page = renderer.LayoutTree[0];
                const double pixelToInch = 1.0 / 1440.0;
                var reportPageSize = new Size(page.Width, page.Height) * pixelToInch;
                var margins = _model.Margins;
                return reportPageSize + new Size(margins.Horizontal, margins.Vertical);
            }

            /// <summary>
            /// Stops listening for page events and disposes the async loader. The renderer is not
            /// disposed, because the model still holds it.
            /// </summary>
            private void Cleanup()
            {
                _renderer.PageReady -= OnPageReady;
                _loader.Dispose();
            }
        }

        /// <summary>
        /// Maps each service type to a factory that runs on every request. This provider caches
        /// nothing, but ReportDefinition caches its own result.
        /// </summary>
        private sealed class LazyServiceProvider : IServiceProvider
        {
            private readonly Dictionary<Type, Func<object>> _services = new Dictionary<Type, Func<object>>();
            public void AddService(Type serviceType, Func<object> getFunc)
            {
                // Registering the same type twice throws, because Dictionary.Add rejects duplicate
                // keys.
                _services.Add(serviceType, getFunc);
            }

            public object GetService(Type serviceType)
            {
                if (serviceType == null) { throw new ArgumentNullException("serviceType"); }

                Func<object> getFunc;
                // A type that was never registered gives null.
                return _services.TryGetValue(serviceType, out getFunc) ? getFunc() : null;
            }
        }
    }
}
