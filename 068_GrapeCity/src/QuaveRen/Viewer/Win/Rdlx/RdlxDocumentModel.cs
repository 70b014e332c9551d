/*
 * Adapts a paginated report document to a desktop viewer's document model, covering page access,
 * export, drillthrough and an annotations layer. Pages come from a layout tree that is injected
 * through SetLayoutTree. Export renders either that tree in one pass or the report document passed
 * in through RdlxExportOptions, and copies the result into the caller's stream. Drillthrough loads
 * a target report file, maps matching parameter values onto it and wraps it in a new action. The
 * nested annotation document keeps a blank page list at least as long as the host's page count.
 * The attribute links the model to RdlxDocumentRenderer, which turns page indexes into page views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Pagination;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using Properties = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
using Page = GrapeCity.QuaveRen.Document.Section.Page;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base;
using GrapeCity.QuaveRen.Rdlx.Utils;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal partial class RdlxDocumentModel : InteractiveDocumentModel, IExportableDocument, IDisposable, IRendererProvider
    {
        /// <summary>
        /// Carries the report document and stream provider for the non-single-pass path of Export;
        /// that path also writes Images and LayoutTree back onto it as results.
        /// </summary>
        public sealed class RdlxExportOptions : ExportOptions
        {
            private readonly PageDocument _pageDocument;
            private readonly StreamProvider _streamProvider;

            /// <summary>
            /// An interface for accessing internal image dictionary. The dictionary contains all images 
            /// that were used when Rdlx.Rendering is performed.
            /// </summary>
            internal IDictionary<string, byte[]> Images;

            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="type">Type</param>
            /// <param name="pageDocument">PageDocument</param>
            /// <param name="streamProvider">File, HTTP or memory stream provider.</param>
            public RdlxExportOptions(ExportType type, PageDocument pageDocument, StreamProvider streamProvider)
                : base(type)
            {
                // Both constructors reject a null document or provider, so Export can read
                // PageDocument and StreamProvider without further checks.
                if (pageDocument == null)
                {
                    throw new ArgumentNullException(nameof(pageDocument));
                }
                if (streamProvider == null)
                {
                    throw new ArgumentNullException(nameof(streamProvider));
                }
                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            /// <summary>
            /// Ctor
            /// </summary>
            /// <param name="type">Type</param>
            /// <param name="settings">Settings</param>
            /// <param name="pageDocument">PageDocument</param>
            /// <param name="streamProvider">File, HTTP or memory stream provider.</param>
            public RdlxExportOptions(ExportType type, IDictionary<string, string> settings, PageDocument pageDocument, StreamProvider streamProvider)
                : base(type, settings)
            {
                if (pageDocument == null)
                {
                    throw new ArgumentNullException(nameof(pageDocument));
                }
                if (streamProvider == null)
                {
                    throw new ArgumentNullException(nameof(streamProvider));
                }
                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            /// <summary>
            /// Gets PageDocument
            /// </summary>
            public PageDocument PageDocument { get { return _pageDocument; } }

            public StreamProvider StreamProvider { get { return _streamProvider; } }

            /// <summary>
            /// Gets ILayoutTree if it was set during the Export method, otherwise null is returned.
            /// </summary>
            public ILayoutTree LayoutTree { get; set; }
        }

        /// <summary>
        /// Copied onto every RdlxPage that GetPage creates.
        /// </summary>
        public Margin Margins { get; set; }

        /// <summary>
        /// May be null; it decides whether Export can take the single-pass path, and it backs
        /// IRendererProvider.Renderer.
        /// </summary>
        private readonly IRenderingExtension _renderer;

        public RdlxDocumentModel(PageDocument document, IRenderingExtension renderer)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            Document = document;
            _renderer = renderer;
        }

        private ILayoutTree _layoutTree;

        /// <summary>
        /// Falls back to GetLayoutTreeForTests, which returns null here unless a subclass overrides
        /// it, so with no tree set GetPage returns the empty page.
        /// </summary>
        public override ILayoutTree LayoutTree { get { return _layoutTree ?? GetLayoutTreeForTests(); } }

        public void SetLayoutTree(ILayoutTree layoutTree)
        {
            _layoutTree = layoutTree;
        }

        public virtual ILayoutTree GetLayoutTreeForTests()
        {
            return null;
        }

        internal PageDocument Document { get; private set; }

        /// <summary>
        /// Gets the paper size.
        /// </summary>
        public override Size PaperSize
        {
            // The model reports no single paper size; RenderPage reads each page's own PaperInfo
            // instead.
            get
            {
                return Size.Empty;
            }
        }

        /// <summary>
        /// Exports this document. The current version does not export annotations yet.
        /// </summary>
        /// <param name="options">Export options.</param>
        /// <param name="stream">Stream accepting the exported data.</param>
        /// <returns>Whether export has been done successfully</returns>
        public bool Export(ExportOptions options, Stream stream)
        {
            // An export type with no renderer gives false before any settings are copied or
            // anything is written.
            var renderer = CreateRenderer(options.Type);
            if (renderer == null)
            {
                return false;
            }

            // The renderers take settings as a NameValueCollection, so the option pairs are copied
            // over one by one.
            var settings = new System.Collections.Specialized.NameValueCollection();
            foreach (var s in options.Settings)
            {
                settings.Add(s.Key, s.Value);
            }

            // With both an extension and a layout tree present, the existing tree is rendered
            // straight into the caller's stream, and the export options are neither read nor
            // updated.
            if (_renderer != null && LayoutTree != null)
            {
                // single pass rendering
                var streamProvider = new SingleStreamStreamProvider(stream);
                renderer.Render(LayoutTree.MasterReport, streamProvider, settings);
            }
            else if (options is RdlxExportOptions rdlxOption && rdlxOption.PageDocument != null)
            {
                // The report is rendered into the options' own provider, and its primary output is
                // copied into the caller's stream afterwards.
                var streamProvider = ((RdlxExportOptions)options).StreamProvider;
                ((RdlxExportOptions)options).PageDocument.Render(renderer, streamProvider, settings);

                // The primary stream is cast to MemoryStream, so the provider must hold its output
                // in memory. Only Length bytes are written, because GetBuffer can return a larger
                // array than the data it holds.
                using (MemoryStream srcStream = (MemoryStream)streamProvider.GetPrimaryStream().OpenStream())
                {
                    stream.Write(srcStream.GetBuffer(), 0, (int)srcStream.Length);
                }

                ((RdlxExportOptions)options).Images = GetResourcesFromStreamProvider(streamProvider);

                //as it is single pass
                if (_layoutTree != null)
                {
                    ((RdlxExportOptions)options).LayoutTree = _layoutTree;
                }
            }
            // Also reached when neither branch applies, in which case nothing is written to the
            // stream.
            return true;
        }

        /// <summary>
        /// Collects every secondary stream (for example images rendered beside the main output)
        /// into a map keyed by each stream's original URI string. Each stream must be a
        /// MemoryStream, and a repeated URI makes Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<string, byte[]> GetResourcesFromStreamProvider(StreamProvider streamProvider)
        {
            var resources = new Dictionary<string, byte[]>();
            var streams = streamProvider.GetSecondaryStreams();
            for (int i = 0; i < streams.Length; i++)
            {
                var item = streams[i];
                byte[] bytes = ((MemoryStream)item.OpenStream()).ToArray();
                resources.Add(item.Uri.OriginalString, bytes);
            }
            return resources;
        }

        #region IRendererProvider
        /// <summary>
        /// Yields null when the extension is absent or does not implement the image rendering
        /// interface.
        /// </summary>
        IImageRenderingExtension IRendererProvider.Renderer { get { return _renderer as IImageRenderingExtension; } }
        #endregion

        /// <summary>
        /// The annotation document is disposed only if it was ever created by the
        /// AnnotationsDocument getter; clearing the field lets a later access build a fresh one.
        /// </summary>
        public void Dispose()
        {
            var annoDoc = _externalAnnotationsDocument;
            if (annoDoc != null)
            {
                _externalAnnotationsDocument.Dispose();
            }
            _externalAnnotationsDocument = null;
        }

        /// <summary>
        /// Returns the shared empty page when no layout tree exists, and checks the range only when
        /// a tree is present. For example, with PageCount 5, index 4 is valid and index 5 throws.
        /// </summary>
        public override IPage GetPage(int pageIndex)
        {
            var layTree = LayoutTree;
            if (layTree == null)
            {
                return EmptyPage.Instance;
            }

            if (pageIndex < 0 || pageIndex >= PageCount)
            {
                throw new ArgumentException();
            }

            return new RdlxPage(LayoutTree[pageIndex], null) { Margins = Margins };
        }

        #region Drillthrough
        /// <summary>
        /// Returns null, rather than throwing, when the target report cannot be loaded or its
        /// parameters cannot be set; either failure is reported through errorHandler.
        /// </summary>
        protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null)
            {
                throw new ArgumentNullException(nameof(drillthrough));
            }

            var drillReport = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (drillReport == null)
            {
                return null;
            }

            try
            {
                // For each parameter of the target report, the first source parameter with the
                // same ordinal-compared name and a non-null value is used, and the inner loop then
                // stops. A source value of an array such as {3, 7} appends two entries to Values;
                // a scalar replaces CurrentValue.
                for (int i = 0; i < drillReport.Parameters.Count; i++)
                {
                    //value from drillthrough passed in here
                    //do mapping
                    GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter destParam = drillReport.Parameters[i];
                    for (int sourceIndex = 0; sourceIndex < drillthrough.NumberOfParameters; sourceIndex++)
                    {
                        GrapeCity.QuaveRen.Extensibility.Rendering.Components.DrillthroughParameter drillParam =
                                    drillthrough.Parameters[sourceIndex];

                        if (destParam.Name.Equals(drillParam.Name, StringComparison.Ordinal)
                            && drillParam.Value != null)
                        {
                            if (drillParam.Value is Array valueAsArray)
                            {
                                foreach (var value in (object[])valueAsArray)
                                {
                                    destParam.Values.Add(
                                        new ParameterValue()
                                        {
                                            Value = value
                                        });
                                }
                            }
                            else
                            {
                                destParam.CurrentValue = drillParam.Value;
                            }
                            break;
                        }
                    }
                }

                // The target report is wrapped and given the current document's report handlers
                // before the action is created.
                var report = new RdlReport(drillReport, true);
                report.Document.InitializeReportHandlers(Document);
                return new DrillthroughAction(report);
            }
            catch (Exception ex)
            {
                errorHandler.HandleError(new Exception(Properties.DrillthroughReportParametersFailed, ex));
                return null;
            }
        }

        /// <summary>
        /// Virtual, so the way a target report is located can be replaced; load failures are
        /// reported with the report name and turned into null.
        /// </summary>
        internal virtual PageDocument GetDrillThroughPageDocument(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                return LoadReportFromFile(drillthrough.ReportName, Document.PageReport.ResourceLocator, Document.PageReport.ConfigurationProvider);
            }
            catch (Exception ex)
            {
                errorHandler.HandleError(new Exception(string.Format(Properties.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), ex));
                return null;
            }
        }

        /// <summary>
        /// Candidate paths are tried in order: the name exactly as given, then the name under the
        /// base folder with its extension changed to rdl, then to rdlx. For "Sales", that is
        /// "Sales", then base\Sales.rdl, then base\Sales.rdlx; the first one that exists wins.
        /// </summary>
        private static PageDocument LoadReportFromFile(string reportName, ResourceLocator resourceLocator, GrapeCity.QuaveRen.Configuration.IConfigurationProvider configurationProvider)
        {
            var supportedReportFileExts = new[] { null, "rdl", "rdlx" };
            var foundReportPath = supportedReportFileExts
                .Select(ext => ext == null
                    ? reportName
                    : Path.Combine(resourceLocator.BaseUri.LocalPath, Path.ChangeExtension(reportName, ext)))
                .FirstOrDefault(File.Exists);
            // None of the candidates exists, so the caller's catch turns this into an error report
            // and a null result.
            if (string.IsNullOrEmpty(foundReportPath))
            {
                throw new FileNotFoundException();
            }

            // The target report reuses this report's resource locator and configuration provider,
            // so relative resources and parameter configuration resolve as they do for the current
            // report.
            var drillReport = new PageReport(new FileInfo(foundReportPath))
            {
                //use the same resource locator for styles in dependent report
                ResourceLocator = resourceLocator,
                //workaround to make parameters available in dependent report configuration provider
                ConfigurationProvider = configurationProvider
            };
            return new PageDocument(drillReport);
        }
        #endregion

        #region AnnotationsDocument

        /// <summary>
        /// Gets a DocumentModel that provides the annotations of this document.
        /// </summary>
        public override DocumentModel AnnotationsDocument
        {
            // Created on first access and kept until Dispose; every later access returns the same
            // instance's document.
            get
            {
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new ExternalAnnotationDocument(this);
                }
                return _externalAnnotationsDocument.Document;
            }
        }

        private ExternalAnnotationDocument _externalAnnotationsDocument;

        /// <summary>
        /// Holds a document of blank section pages that annotations can be placed on, kept at least
        /// as long as the host document.
        /// </summary>
        internal sealed class ExtAnnoDocument : IDisposable
        {
            private readonly DisposablesCollection _disposables;
            private readonly AnnoDocumentModel _doc;

            public ExtAnnoDocument(DocumentModel hostDocument)
            {
                if (hostDocument == null)
                {
                    throw new ArgumentNullException(nameof(hostDocument));
                }

                _disposables = new DisposablesCollection();

                // Starts with one more page than the host's current page count, or a single page
                // when that count is null.
                var rdfDoc = new SectionDocument();
                Func<int, Page[]> generatePages = count => Enumerable.Range(1, count).Select(i => new Page()).ToArray();
                rdfDoc.Pages.AddRange(generatePages(1 + (hostDocument.PageCount ?? 0)));
                _doc = new AnnoDocumentModel(rdfDoc, generatePages);

                // Adds pages only when the host's total is known, below one million, and larger
                // than the current list. For example, with 3 pages and a total of 10, 7 pages are
                // added; a total of 2 adds none.
                Action updatePagesCount = () =>
                {
                    if (!hostDocument.TotalPageCount.HasValue)
                    {
                        return;
                    }
                    if (hostDocument.TotalPageCount.Value >= 1000000)            // limitation ...
                    {
                        return;
                    }
                    var count = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
                    if (count <= 0)
                    {
                        return;
                    }
                    rdfDoc.Pages.AddRange(generatePages(count));

                    _doc.PageCount = hostDocument.PageCount;
                };
                // Runs once at once, so a total that is already known is applied before any change
                // notification arrives.
                updatePagesCount();

                // Registering the listener and the section document in the collection ties both to
                // Dispose, so the subscription is ended and the document disposed together.
                _disposables.Add(hostDocument.Listen(d => d.TotalPageCount, updatePagesCount), rdfDoc);
            }

            public DocumentModel Document
            { get { return _doc; } }

            #region Implementation of IDisposable
            /// <summary>
            /// The listener and section document go first, then the wrapping model.
            /// </summary>
            public void Dispose()
            {
                _disposables.Dispose();
                _doc.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Section model that creates blank pages on demand, so any non-negative index can be read
        /// even before the host's page count catches up.
        /// </summary>
        private class AnnoDocumentModel : RdfDocumentModel
        {
            private readonly Func<int, Page[]> _generatePages;
            public AnnoDocumentModel(SectionDocument document, Func<int, Page[]> generatePages) : base(document)
            {
                _generatePages = generatePages;
            }

            public override Page GetSectionPage(int index)
            {
                // Pages missing up to the requested index are added first: with 3 pages, index 4
                // gives a count of 2, leaving 5 pages. A negative index adds nothing and fails on
                // the indexer.
                var count = index - Document.Pages.Count + 1;
                if (count > 0)
                {               // additional guard for the external document updating
                    Document.Pages.AddRange(_generatePages(count));
                    PageCount = Document.Pages.Count;
                }

                return Document.Pages[index];
            }
        }
        #endregion

        #region EmptyPage
        /// <summary>
        /// Represents an empty page in the shared EmptyDocument. 
        /// </summary>
        private class EmptyPage : IPage
        {
            /// <summary>
            /// Shared single instance with no items; asking for any item index throws.
            /// </summary>
            private static readonly IPageItem[] EmptyArray = new IPageItem[0];
            public static readonly EmptyPage Instance = new EmptyPage();
            private EmptyPage() { }

            public PaperInfo PaperInfo { get { return PaperInfo.Empty; } }
            public IList<IPageItem> GetItems() => EmptyArray;
            public IPageItem GetItem(int itemIndex) => throw new IndexOutOfRangeException();
        }
        #endregion
    }

    internal sealed class RdlxDocumentRenderer : IDocumentRenderer
    {
        /// <summary>
        /// Builds renderers for this model. The two-argument overload uses the screen device, and
        /// the document must implement both IPageDocument and IRendererProvider or an
        /// ArgumentException is thrown.
        /// </summary>
        sealed public class Factory : IDocumentRendererFactory
        {
            #region Implementation of IDocumentRendererFactory
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                return Create(context, document, DeviceKind.Screen);
            }

            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                if (document == null)
                {
                    throw new ArgumentNullException(nameof(document));
                }
                if (!(document is IPageDocument pageDocumentModel))
                {
                    throw new ArgumentException("Expected IPageDocument");
                }
                if (!(document is IRendererProvider rendererProvider))
                {
                    throw new ArgumentException("Expected IRendererProvider");
                }

                // The renderer from the provider can be null when the model has no image rendering
                // extension.
                return new RdlxDocumentRenderer(pageDocumentModel, rendererProvider.Renderer, device);
            }
            #endregion
        }

        private readonly IPageDocument _documentModel;
        private readonly IImageRenderingExtension _renderExt;
        private readonly DeviceKind _device;

        private RdlxDocumentRenderer(IPageDocument document, IImageRenderingExtension renderer, DeviceKind device)
        {
            _documentModel = document;
            _renderExt = renderer;
            _device = device;
        }

        #region IDocumentRenderer Members
        /// <summary>
        /// The page is read only for its paper size; the view receives the index and renders the
        /// page content through the extension.
        /// </summary>
        public PageView RenderPage(int index)
        {
            var  page  = _documentModel.GetPage(index);
            return new RdlxPageView(_renderExt, index, page.PaperInfo.SizeIn, _device);
        }
        #endregion IDocumentRenderer Members
    }
}
