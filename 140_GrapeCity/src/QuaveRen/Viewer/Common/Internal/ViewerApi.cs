/*
 * Bridges a viewer's model and view model to report engine objects: it loads section documents,
 * section reports and page reports into the viewer, exports or renders whatever is loaded, and
 * keeps search highlighting, hyperlink styling and page-size data in sync. Each LoadDocument
 * overload first detaches from the current section document, then asks the context for a viewer
 * report and hands it to the view model's Load or SetReport command. Only the SectionDocument
 * overload attaches handlers. Those handlers marshal onto the context's synchronization context
 * and update page count and maximum page size. The two search flags stop viewer and document
 * highlight resets from triggering each other.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.Documents.Text;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using FontInfo = GrapeCity.QuaveRen.Drawing.FontInfo;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;
using FontWeight = GrapeCity.QuaveRen.Drawing.FontWeight;
using FontDecoration = GrapeCity.QuaveRen.Drawing.FontDecoration;
using SectionPage = GrapeCity.QuaveRen.Document.Section.Page;
using SectionState = GrapeCity.QuaveRen.Document.Section.State;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    public class ViewerApi : IDisposable
    {
        private readonly ViewerModel _viewerModel;
        private readonly ViewerViewModel _viewerViewModel;
        private readonly IApplicationContext _context;
        private readonly Action _refreshToolbar;
        /// <summary>
        /// Running position passed by ref to CalcMaxPageSize together with _maxPageSize, so
        /// successive page-change events continue from the last computed state; both are reset when
        /// the report changes or the document completes.
        /// </summary>
        private int _index;
        private Size _maxPageSize;
        /// <summary>
        /// Reentrancy guards: each is set false while one side clears the other's search state, so
        /// the opposite handler skips its reset instead of bouncing the change back.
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
            // A new report starts page-size accumulation from scratch.
            _viewerModel.Listen(m => m.Report, ResetExternalRunVariables);
            // When the viewer's highlighted search result changes, the section document's own find
            // selection is cleared. _resetViewerSearchResult is lowered around the clear, so if
            // the document raises SearchResultChanged during it, OnSearchResultChanged does not
            // write back to the viewer. Nothing happens for the null document model or when no
            // section document is available.
            _viewerModel.Listen(m => m.Document, d => d.HighlightSearchResult, () =>
            {
                if (_viewerModel.Document == DocumentModel.NullInstance)
                {
                    return;
                }

                if (_resetDocumentSearchResult)
                {
                    if (Document == null)
                    {
                        return;
                    }

                    _resetViewerSearchResult = false;
                    Document.ClearFindTextSelection();
                    InvalidateCachesOnSearch();
                    _resetViewerSearchResult = true;
                }
            });
            // Hyperlink styling is reapplied whenever the document or any of the four hyperlink
            // properties changes, so the loaded RDF document always reflects the current settings.
            _viewerModel.Listen(m => m.Document, ApplyHyperlinkSettings);
            _viewerModel.Listen(m => m.UseHyperlinkSettings, ApplyHyperlinkSettings);
            _viewerModel.Listen(m => m.HyperlinkBackColor, ApplyHyperlinkSettings);
            _viewerModel.Listen(m => m.HyperlinkForeColor, ApplyHyperlinkSettings);
            _viewerModel.Listen(m => m.HyperlinkUnderline, ApplyHyperlinkSettings);
        }

        public void Dispose()
        {
            // Detaches only the handlers added by SubscribeToDocumentEventsOnce for the currently
            // loaded section document.
            UnsubscribeFromDocumentEvents(CurrentSectionDocument);
        }

        /// <summary>
        /// Runs loadCompletedAction once the report's LoadState becomes Completed or Cancelled. It
        /// then disposes its own observation, and runOnce ignores any notification that arrives
        /// before disposal takes effect. Other states are ignored.
        /// </summary>
        public static void OnLoadCompleted(ReportModelBase report, Action loadCompletedAction)
        {
            var runOnce = false;
            var unsubscribe = new DisposablesCollection();
            unsubscribe.Add(report.Observe(r => r.LoadState, null, state =>
            {
                if (!runOnce)
                {
                    switch (report.LoadState)
                    {
                        case LoadState.Completed:
                        case LoadState.Cancelled:
                            runOnce = true;
                            loadCompletedAction();
                            unsubscribe.Dispose();
                            break;
                    }
                }
            }));
        }

        /// <summary>
        /// Only RDF document models carry user preferences. When the setting is off, colors fall
        /// back to transparent background, black text and no underline, and the flag itself is
        /// copied last.
        /// </summary>
        private void ApplyHyperlinkSettings()
        {
            if (_viewerModel.Document is RdfDocumentModel documentModel)
            {
                var userPref = documentModel.Document.UserPreferences;
                if (_viewerModel.UseHyperlinkSettings)
                {
                    userPref.HyperLinkBackColor = _viewerModel.HyperlinkBackColor.ToSystem();
                    userPref.HyperLinkForeColor = _viewerModel.HyperlinkForeColor.ToSystem();
                    userPref.HyperLinkUnderline = _viewerModel.HyperlinkUnderline;
                }
                else
                {
                    userPref.HyperLinkBackColor = System.Drawing.Color.Transparent;
                    userPref.HyperLinkForeColor = System.Drawing.Color.Black;
                    userPref.HyperLinkUnderline = false;
                }
                userPref.UseHyperLinkSettings = _viewerModel.UseHyperlinkSettings;
            }
        }

        /// <summary>
        /// RDF documents are exportable once they finish generating; interactive page documents
        /// need a known, positive page count; anything else, including a null page count, gives
        /// false.
        /// </summary>
        public bool CanExport => _viewerModel.Document is RdfDocumentModel documentModel ? !documentModel.Document.InProgress : _viewerModel.Document is InteractiveReportDocument { PageCount: { } pageCount } ? pageCount > 0 : false;

        /// <summary>
        /// RDF documents export directly. Page documents are first rendered into a temporary
        /// SectionDocument that is disposed after export, and a null page range becomes empty. A
        /// model of either type with no underlying document throws; any other model type, such as
        /// the null model, exits without doing anything.
        /// </summary>
        public void Export(IDocumentExport filter, FileInfo file, string pageRange)
        {
            if (_viewerModel.Document is RdfDocumentModel { Document: { } document })
            {
                filter.Export(document, file.FullName, pageRange);
            }
            else if (_viewerModel.Document is InteractiveReportDocument { Document: { } pageDocument })
            {
                using (var rdfDocument = ExportPageReport(pageDocument, filter))
                {
                    filter.Export(rdfDocument, file.FullName, pageRange ?? string.Empty);
                }
            }
            else if (_viewerModel.Document is RdfDocumentModel || _viewerModel.Document is InteractiveReportDocument)
            {
                throw new InvalidOperationException("No document is loaded");
            }
        }

        /// <summary>
        /// Stream counterpart of the file export above, with the same branches, null page range
        /// handling and exceptions.
        /// </summary>
        public void Export(IDocumentExport filter, Stream stream, string pageRange)
        {
            if (_viewerModel.Document is RdfDocumentModel { Document: { } document })
            {
                filter.Export(document, stream, pageRange);
            }
            else if (_viewerModel.Document is InteractiveReportDocument { Document: { } pageDocument })
            {
                using (var rdfDocument = ExportPageReport(pageDocument, filter))
                {
                    filter.Export(rdfDocument, stream, pageRange ?? string.Empty);
                }
            }
            else if (_viewerModel.Document is RdfDocumentModel || _viewerModel.Document is InteractiveReportDocument)
            {
                throw new InvalidOperationException("No document is loaded");
            }
        }

        /// <summary>
        /// Renders the page document through the RDF rendering extension into in-memory streams,
        /// then loads the primary stream into a new SectionDocument. The caller owns the returned
        /// document and must dispose it.
        /// </summary>
        private static SectionDocument ExportPageReport(PageDocument pageDocument, IDocumentExport filter)
        {
            // Tries a partial-name load first and falls back to the full name resolved by
            // AssemblyNameResolver. The type lookup throws, case-insensitively, if the type is
            // missing.
            var assembly = Assembly.LoadWithPartialName("GrapeCity.QuaveRen.Export.Rdf")
                           ?? Assembly.Load(AssemblyNameResolver.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Rdf"));
            var extension = (IRenderingExtension)Activator.CreateInstance(
                assembly.GetType("GrapeCity.QuaveRen.Export.Rdf.RdfRenderingExtension", true, true));

            var rdfDocument = new SectionDocument();
            var streamProvider = new MemoryStreamProvider();
            pageDocument.Render(extension, streamProvider, GetRdfRenderSettings(filter));
            using (var stream = streamProvider.GetPrimaryStream().OpenStream())
            {
                rdfDocument.Load(stream);
            }
            // Fonts come from the page report's own resolver when set. Otherwise, a non-default
            // configuration provider that defines a font factory supplies a CustomFontResolver. If
            // neither applies, the document keeps its default resolver.
            if (pageDocument.PageReport.FontResolver != null)
            {
                rdfDocument.FontResolver = pageDocument.PageReport.FontResolver;
            }
            else if (pageDocument.PageReport.ConfigurationProvider != null &&
                     !(pageDocument.PageReport.ConfigurationProvider is DefaultConfigurationProvider))
            {
                var reportingConfiguration = new ReportingConfiguration(pageDocument.PageReport.ConfigurationProvider);
                var fontsFactory = reportingConfiguration.FontFactory == null ? null : GlobalFonts.CreateConfigFactory(reportingConfiguration.FontFactory);
                if (fontsFactory != null)
                {
                    rdfDocument.FontResolver = new CustomFontResolver(fontsFactory);
                }
            }

            return rdfDocument;
        }

        /// <summary>
        /// Pagination is read by reflection and becomes "False" when the filter has no such
        /// property. ExcelBorders is "True" only when the filter's runtime type name is exactly
        /// XlsExport.
        /// </summary>
        private static NameValueCollection GetRdfRenderSettings(IDocumentExport filter)
        {
            return new NameValueCollection
            {
                ["Pagination"] = GetPropertyValue<IDocumentExport, bool>(filter, "Pagination").ToString(),
                ["ExcelBorders"] = (filter.GetType().Name == "XlsExport").ToString()
            };
        }

        /// <summary>
        /// Returns default(TProperty) when the component is null or has no public property of that
        /// name. Otherwise, the property's value must cast to TProperty or the cast throws.
        /// </summary>
        private static TProperty GetPropertyValue<TSource, TProperty>(object component, string name)
        {
            if (component != null)
            {
                var propertyInfo = component.GetType().GetProperty(name);
                if (propertyInfo != null)
                {
                    return (TProperty)propertyInfo.GetValue(component);
                }
            }

            return default(TProperty);
        }

        /// <summary>
        /// Adapts an IFontsFactory to the resolver interfaces a SectionDocument expects.
        /// </summary>
        private sealed class CustomFontResolver : IFontResolver, IFontScope, IGlobalFontsProvider
        {
            private readonly IFontsFactory _fontsFactory;

            public CustomFontResolver(IFontsFactory fontsFactory)
            {
                _fontsFactory = fontsFactory;
            }

            /// <summary>
            /// Bold and italic flags map to FontWeight.Bold and FontStyle.Italic; every other case
            /// uses Normal, with no decoration.
            /// </summary>
            FontCollection IFontResolver.GetFonts(string familyName, bool isBold, bool isItalic) =>
                _fontsFactory.GetFonts(new FontInfo(familyName, 10, isItalic ? FontStyle.Italic : FontStyle.Normal,
                    isBold ? FontWeight.Bold : FontWeight.Normal, FontDecoration.None));

            /// <summary>
            /// Factories that do not implement IFontScope get global fallback and EUDC enabled;
            /// those without IGlobalFontsProvider yield null global fonts.
            /// </summary>
            FontFallbackScope IFontScope.FontFallbackScope => (_fontsFactory as IFontScope)?.FontFallbackScope ?? FontFallbackScope.Global;
            bool IFontScope.WithEudc => (_fontsFactory as IFontScope)?.WithEudc ?? true;

            FontCollection IGlobalFontsProvider.GetFonts() =>
                (_fontsFactory as IGlobalFontsProvider)?.GetFonts();
        }

        /// <summary>
        /// Only interactive page documents can be rendered, and null settings become an empty
        /// collection. The null model, or a page model without a document, throws "No document is
        /// loaded". Any other model, such as an RDF document, is rejected as a section report.
        /// </summary>
        public void Render(IRenderingExtension extension, StreamProvider streamProvider, NameValueCollection settings)
        {
            if (_viewerModel.Document is InteractiveReportDocument { Document: { } document })
            {
                document.Render(extension, streamProvider, settings ?? new NameValueCollection());
            }
            else if (_viewerModel.Document is NullDocumentModel || _viewerModel.Document is InteractiveReportDocument)
            {
                throw new InvalidOperationException("No document is loaded");
            }
            else
            {
                throw new InvalidOperationException("Operation is not supported for section report");
            }
        }

        public int PreviewPages { get; set; }

        /// <summary>
        /// The getter returns the RDF report's document when one is loaded and null when some other
        /// document is shown. With nothing loaded, it loads and returns a fresh empty
        /// SectionDocument. Setting null loads an empty document as well.
        /// </summary>
        public SectionDocument Document
        {
            get
            {
                if (_viewerModel.Report is RdfDocumentReportBase report)
                    return report.Document;
                if (_viewerModel.Document != DocumentModel.NullInstance)
                    return null;
                var document = new SectionDocument();
                LoadDocument(document);
                return document;
            }
            set
            {
                var doc = value ?? new SectionDocument();
                LoadDocument(doc);
            }
        }

        /// <summary>
        /// A PreviewPages value of zero or below means no page limit, expressed as int.MaxValue.
        /// The command runs only if it reports it can execute, but the toolbar is refreshed either
        /// way.
        /// </summary>
        public void LoadDocument(IDocumentLoader parameter)
        {
            var current = CurrentSectionDocument;
            if (null != current)
            {
                UnsubscribeFromDocumentEvents(current);
            }
            _viewerViewModel.NumberOfPagesToLoad = PreviewPages > 0
                ? PreviewPages
                : int.MaxValue;
            if (_viewerViewModel.Load.CanExecute(parameter))
            {
                _viewerViewModel.Load.Execute(parameter);
            }
            RefreshToolbar();
        }

        public void LoadDocument(PageReport pageReport)
        {
            LoadDocument(pageReport.Document);
        }

        /// <summary>
        /// Builds an RDLX viewer report from the runtime page document, honoring PreviewPages the
        /// same way as the other overloads.
        /// </summary>
        public void LoadDocument(PageDocument pageDocument)
        {
            var current = CurrentSectionDocument;
            if (null != current)
            {
                UnsubscribeFromDocumentEvents(current);
            }
            var report = _context.CreateReport(DocumentFormat.Rdlx);
            ((RdlReport)report).LoadFromReportRuntime(pageDocument, PreviewPages <= 0 ? int.MaxValue : PreviewPages, false);
            if (_viewerViewModel.SetReport.CanExecute(report))
            {
                _viewerViewModel.SetReport.Execute(report);
            }
            RefreshToolbar();
        }

        public void LoadDocument(SectionReport report)
        {
            var current = CurrentSectionDocument;
            if (null != current)
            {
                UnsubscribeFromDocumentEvents(current);
            }
            var viewerReport = _context.CreateReport(DocumentFormat.Rpx);
            // PreviewPages wins when positive; otherwise the report's own MaxPages is used if
            // positive. For example, PreviewPages 0 with MaxPages 50 gives 50, and both 0 gives
            // int.MaxValue.
            var pages = PreviewPages <= 0 ? report.MaxPages <= 0 ? int.MaxValue : (int)report.MaxPages : PreviewPages;
            ((RpxReport)viewerReport).LoadFromReport(report, pages, false);
            if (_viewerViewModel.SetReport.CanExecute(viewerReport))
            {
                _viewerViewModel.SetReport.Execute(viewerReport);
            }
            RefreshToolbar();
        }

        public void LoadDocument(SectionDocument document)
        {
            var current = CurrentSectionDocument;
            if (null != current)
            {
                UnsubscribeFromDocumentEvents(current);
            }
            var report = (RdfDocumentReport)_context.CreateReport(DocumentFormat.Rdf);
            report.LoadFromInstance(document, PreviewPages <= 0 ? int.MaxValue : PreviewPages);
            if (_viewerViewModel.SetReport.CanExecute(report))
            {
                _viewerViewModel.SetReport.Execute(report);
            }
            // Only section documents are watched for state, search and page changes; this overload
            // is also re-entered when a document completes.
            SubscribeToDocumentEventsOnce(document);
            RefreshToolbar();
        }

        /// <summary>
        /// Null whenever the loaded report is not an RdfDocumentReport, so unsubscribe calls become
        /// no-ops.
        /// </summary>
        private SectionDocument CurrentSectionDocument
        {
            get
            {
                if (_viewerModel.Report is RdfDocumentReport document)
                {
                    return document.Document;
                }
                return null;
            }
        }

        private void RefreshToolbar()
        {
            _refreshToolbar();
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription per handler, even when the same
        /// document is reloaded after completion.
        /// </summary>
        private void SubscribeToDocumentEventsOnce(SectionDocument document)
        {
            if (document == null)
            {
                return;
            }
            document.StateChanged -= OnSectionDocumentStateChanged;
            document.StateChanged += OnSectionDocumentStateChanged;
            document.SearchResultChanged -= OnSearchResultChanged;
            document.SearchResultChanged += OnSearchResultChanged;
            document.Pages.Changed -= OnPagesChanged;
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
        /// Mirror of the constructor's highlight listener: the viewer highlight is reset to
        /// BeforeBegin while _resetDocumentSearchResult is lowered, so the listener does not clear
        /// the document's selection in return. Cached page images are then dropped.
        /// </summary>
        private void OnSearchResultChanged(object sender, EventArgs eventArgs)
        {
            if (_resetViewerSearchResult)
            {
                _resetDocumentSearchResult = false;
                _viewerModel.Document.HighlightSearchResult = SearchResult.BeforeBegin;
                InvalidateCachesOnSearch();
                _resetDocumentSearchResult = true;
            }
        }

        /// <summary>
        /// Reads the live CurrentSectionDocument rather than the sender. The update runs
        /// synchronously on the application context, so view-model writes happen on that context's
        /// thread.
        /// </summary>
        private void OnPagesChanged(object sender, EventArgs eventArgs)
        {
            var document = CurrentSectionDocument;
            if (null == document)
            {
                return;
            }
            Send(_context.Context, () =>
            {
                var count = document.Pages.Count;
                _viewerModel.Document.PageCount = count;
                // Feeds back the previous maximum and the running _index so the size is extended
                // for the new pages.
                _maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, count, _maxPageSize, ref _index);
                _viewerModel.Document.MaxPageSize = _maxPageSize;
            });
        }

        private void OnSectionDocumentStateChanged(object sender, GrapeCity.QuaveRen.Document.Section.StateChangedArgs e)
        {
            // On completion, the page-size scan restarts from index zero over every page. The
            // document is then reloaded through LoadDocument, which re-subscribes without
            // duplicating handlers. Any other state replaces the viewer's document model with a
            // new RDF model wrapping the sender.
            if (e.State is SectionState.Completed)
            {
                Send(_context.Context, () =>
                {
                    if (!(sender is SectionDocument document))
                    {
                        return;
                    }
                    _index = 0;
                    _maxPageSize = RdfDocumentReportBase.CalcMaxPageSize(document, document.Pages.Count, _maxPageSize, ref _index);
                    _viewerModel.Document.MaxPageSize = _maxPageSize;
                    LoadDocument(sender as SectionDocument);
                });
            }
            else
            {
                Send(_context.Context, () => _viewerModel.Document = new RdfDocumentModel(sender as SectionDocument) { TotalPageCount = 1000000 });
            }
        }

        private static void Send(System.Threading.SynchronizationContext context, Action action)
        {
            // SynchronizationContext.Send blocks the caller until the action has run on the
            // context.
            context.Send(_ => action(), null);
        }

        private void ResetExternalRunVariables()
        {
            _index = 0;
            _maxPageSize = Size.Empty;
        }

        /// <summary>
        /// Cached renderings in both panes, single and multi-page, are discarded so highlights
        /// redraw. This is skipped for non-RDF models, while the document is still generating, or
        /// when there is no document.
        /// </summary>
        private void InvalidateCachesOnSearch()
        {
            if (_viewerModel.Document is RdfDocumentModel)
            {
                var document = Document;
                if (document == null || document.InProgress)
                    return;
                _viewerViewModel.PrimaryReportPane.SinglePageViewModel.InvalidateCache();
                _viewerViewModel.PrimaryReportPane.MultiPageViewModel.InvalidateCache();
                _viewerViewModel.SecondaryReportPane.SinglePageViewModel.InvalidateCache();
                _viewerViewModel.SecondaryReportPane.MultiPageViewModel.InvalidateCache();
            }
        }
    }
}
