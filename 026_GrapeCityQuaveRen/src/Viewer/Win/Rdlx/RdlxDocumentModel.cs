/*
 * Wraps a laid-out page report as an interactive viewer document. Pages come from an optional
 * layout tree, export goes through a rendering extension chosen by export type, and drillthrough
 * opens target reports from disk. When both a renderer and a tree are set, Export renders the
 * tree's master report. Otherwise it renders the page document carried in RdlxExportOptions and
 * hands back the output, the secondary resources and the tree. GetPage wraps layout pages in
 * RdlxPage, or returns a shared empty page while no tree is set. The annotation document is built
 * on first access and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Documents.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal partial class RdlxDocumentModel : InteractiveDocumentModel, IExportableDocument, IDisposable, IRendererProvider
    {
        /// <summary>
        /// Carries the page document and stream provider for the fallback export path. Export
        /// writes the collected secondary resources and the layout tree back into it, so callers
        /// can read them after the call.
        /// </summary>
        public sealed class RdlxExportOptions : ExportOptions
        {
            public RdlxExportOptions(ExportType type, PageDocument pageDocument, StreamProvider streamProvider) : base(type)
            {
                // Both constructors reject a null document or provider, so every instance holds
                // both.
                if (pageDocument == null) throw new ArgumentNullException("pageDocument");
                if (streamProvider == null) throw new ArgumentNullException("streamProvider");

                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public RdlxExportOptions(ExportType type, IDictionary<string, string> settings, PageDocument pageDocument, StreamProvider streamProvider) : base(type, settings)
            {
                if (pageDocument == null) throw new ArgumentNullException("pageDocument");
                if (streamProvider == null) throw new ArgumentNullException("streamProvider");

                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public PageDocument PageDocument
            {
                get { return _pageDocument; }
            }

            public StreamProvider StreamProvider
            {
                get { return _streamProvider; }
            }

            private readonly PageDocument _pageDocument;
            private readonly StreamProvider _streamProvider;

            /// <summary>
            /// Keyed by each secondary stream's original URI string, and filled only by the
            /// fallback branch of Export.
            /// </summary>
            internal IDictionary<string, byte[]> Images;
            public ILayoutTree LayoutTree { get; set; }
        }

        /// <summary>
        /// The renderer may be null. In that case Export never takes the layout-tree branch, and
        /// IRendererProvider.Renderer is null.
        /// </summary>
        public RdlxDocumentModel(PageDocument document, IRenderingExtension renderer)
        {
            if (document == null) throw new ArgumentNullException("document");

            Document = document;
            _renderer = renderer;
        }

        /// <summary>
        /// Report page margins
        /// </summary>
        public Margin Margins { get; set; }

        private readonly IRenderingExtension _renderer;
        private ILayoutTree _layoutTree;
        private ExternalAnnotationDocument _externalAnnotationsDocument;

        /// <summary>
        /// Falls back to the virtual hook, which returns null by default, so without SetLayoutTree
        /// the document has no pages to show.
        /// </summary>
        public override ILayoutTree LayoutTree => _layoutTree ?? GetLayoutTreeForTests();

        public void SetLayoutTree(ILayoutTree layoutTree)
        {
            _layoutTree = layoutTree;
        }

        public virtual ILayoutTree GetLayoutTreeForTests()
        {
            return null;
        }

        internal PageDocument Document { get; private set; }
        public override Size PaperSize => Size.Empty;

        public bool Export(ExportOptions options, Stream stream)
        {
            // Returns false only when no rendering extension exists for the requested export type;
            // otherwise the method returns true whichever branch runs.
            IRenderingExtension renderer = CreateRenderer(options.Type);
            if (renderer == null)
                return false;

            NameValueCollection settings = new NameValueCollection();
            foreach (var pair in options.Settings)
            {
                settings.Add(pair.Key, pair.Value);
            }
            // The layout-tree branch writes straight into the caller's stream through a
            // single-stream provider. The check reads the property, so a tree from the test hook
            // counts too.
            if (_renderer != null && LayoutTree != null)
            {
                SingleStreamStreamProvider sprovider = new SingleStreamStreamProvider(stream);
                renderer.Render(LayoutTree.MasterReport, sprovider, settings);
            }
            else if (options is RdlxExportOptions && ((RdlxExportOptions)options).PageDocument != null)
            {
                // Output lands in the provider's streams first. The primary stream is then copied
                // to the caller's stream, writing only Length bytes of its buffer.
                StreamProvider provider = ((RdlxExportOptions)options).StreamProvider;
                ((RdlxExportOptions)options).PageDocument.Render(renderer, provider, settings);
                using (MemoryStream s = (MemoryStream)provider.GetPrimaryStream().OpenStream())
                {
                    stream.Write(s.GetBuffer(), 0, (int)s.Length);
                }
                ((RdlxExportOptions)options).Images = GetResourcesFromStreamProvider(provider);
                // Only a tree set by SetLayoutTree is handed over; the test hook is not consulted
                // here.
                if (_layoutTree != null)
                {
                    ((RdlxExportOptions) options).LayoutTree = _layoutTree;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every secondary stream fully into a byte array. A repeated URI makes
        /// Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<string, byte[]> GetResourcesFromStreamProvider(StreamProvider streamProvider)
        {
            Dictionary<string, byte[]> resourseDico = new Dictionary<string, byte[]>();
            foreach (StreamInfo info in streamProvider.GetSecondaryStreams())
            {
                byte[] bytes = ((MemoryStream)info.OpenStream()).ToArray();
                resourseDico.Add(info.Uri.OriginalString, bytes);
            }
            return resourseDico;
        }

        /// <summary>
        /// Null when no renderer was given or when it is not an image rendering extension.
        /// RdlxDocumentRenderer's factory passes this value on to its page views.
        /// </summary>
        IImageRenderingExtension IRendererProvider.Renderer => _renderer as IImageRenderingExtension;

        /// <summary>
        /// Only the annotation document is released. The field is cleared so that a later
        /// AnnotationsDocument access builds a new one.
        /// </summary>
        public void Dispose()
        {
            if (_externalAnnotationsDocument != null)
            {
                _externalAnnotationsDocument.Dispose();
                _externalAnnotationsDocument = null;
            }
        }

        public override IPage GetPage(int pageIndex)
        {
            if (LayoutTree == null)
                return EmptyPage.Instance;
            // Valid indices run from 0 to PageCount - 1. Each call builds a fresh RdlxPage
            // carrying the current Margins.
            if (pageIndex < 0 || pageIndex >= PageCount)
                throw new ArgumentException();

            return new RdlxPage(LayoutTree[pageIndex])
                {
                    Margins = Margins
                };
        }
        protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null)
                throw new ArgumentNullException("drillthrough");

            // Load failures are already reported to the error handler there, so null is returned
            // without a second report.
            var targetDoc = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (targetDoc == null)
                return null;

            try
            {
                // Each target parameter takes the first drillthrough parameter with the same name,
                // compared case-sensitively. A null value leaves the target parameter untouched.
                for (int i = 0; i < targetDoc.Parameters.Count; i++)
                {
                    var sdp = targetDoc.Parameters[i];
                    for (int j = 0; j < drillthrough.NumberOfParameters; j++)
                    {
                        var parameter = drillthrough.Parameters[j];
                        if (sdp.Name.Equals(parameter.Name, StringComparison.Ordinal) && parameter.Value != null)
                        {
                            if (parameter.Value is Array)
                            {
                                // Array values are appended one by one to Values; any other value
                                // replaces CurrentValue.
                                var arrayValue = (object[])parameter.Value;
                                foreach (var value in arrayValue)
                                {
                                    sdp.Values.Add(new ParameterValue { Value = value });
                                }
                            }
                            else
                            {
                                sdp.CurrentValue = parameter.Value;
                            }
                            break;
                        }
                    }

                }

                var result = new GrapeCity.QuaveRen.Viewer.Win.Rdlx.RdlReport(targetDoc, true);
                // The new report's handlers are initialised from this model's page document.
                result.Document.InitializeReportHandlers(Document);
                return new DrillthroughAction(result);
            }
            catch (Exception ex)
            {
                // Any failure while applying parameters or building the report is wrapped with a
                // resource message and reported. The caller then gets null instead of an action.
                errorHandler.HandleError(new Exception(Resources.DrillthroughReportParametersFailed, ex));
                return null;
            }
        }

        /// <summary>
        /// Virtual so that the target can be supplied another way. The default loads the file with
        /// this report's resource locator and configuration provider.
        /// </summary>
        internal virtual PageDocument GetDrillThroughPageDocument(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            try
            {
                var targetDoc = LoadReportFromFile(drillthrough.ReportName, Document.PageReport.ResourceLocator, Document.PageReport.ConfigurationProvider);

                return targetDoc;
            }
            catch (Exception ex)
            {
                errorHandler.HandleError(new Exception(string.Format(Resources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), ex));
                return null;
            }
        }

        static PageDocument LoadReportFromFile(string reportName, ResourceLocator resourceLocator, GrapeCity.QuaveRen.Configuration.IConfigurationProvider configurationProvider)
        {
            // Tries the name as given, then the name with an rdl extension, then with an rdlx
            // extension, both under the locator's base path; the first file that exists wins.
            // Example: "Sales" with base folder B checks Sales, then B\Sales.rdl, then
            // B\Sales.rdlx.
            var path = new[] { null, "rdl", "rdlx" }
                .Select(ext => ext == null
                    ? reportName
                    : Path.Combine(
                        resourceLocator.BaseUri.LocalPath,
                        Path.ChangeExtension(reportName, ext)))
                .FirstOrDefault(File.Exists);
            // If no candidate exists, FileNotFoundException is thrown, and the caller turns it
            // into an error report.
            if (string.IsNullOrEmpty(path))
                throw new FileNotFoundException();

            // The loaded report shares the host's resource locator and configuration, so its
            // relative resources resolve the same way.
            var report = new PageReport(new FileInfo(path))
            {
                ResourceLocator = resourceLocator,
                ConfigurationProvider = configurationProvider
            };
            return new PageDocument(report);
        }

        /// <summary>
        /// External annotations document.
        /// </summary>
        public override DocumentModel AnnotationsDocument
        {
            get
            {
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new ExternalAnnotationDocument(this);
                }
                return _externalAnnotationsDocument.Document;
            }
        }

        /// <summary>
        /// Annotation model whose page list grows on demand, so any requested index past the end is
        /// filled with blank pages.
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
                // Pads the list until index is valid. With 3 pages and index 5, count is 3 and the
                // list grows to 6 pages; PageCount follows the new size.
                int count = index - Document.Pages.Count + 1;
                if (count > 0)
                {
                    Document.Pages.AddRange(_generatePages(count));
                    PageCount = Document.Pages.Count;
                }
                return Document.Pages[index];
            }
        }

        /// <summary>
        /// Builds a blank-page annotation document that tracks the host's page count. It owns the
        /// subscription and the section document it creates.
        /// </summary>
        internal sealed class ExtAnnoDocument : IDisposable
        {
            private readonly DisposablesCollection _disposables;
            private readonly AnnoDocumentModel _doc;

            public ExtAnnoDocument(DocumentModel hostDocument)
            {
                if (hostDocument == null) throw new ArgumentNullException("hostDocument");

                _disposables = new DisposablesCollection();

                var rdfDoc = new SectionDocument();

                Func<int, Page[]> generatePages = count => Enumerable.Range(1, count)
                    .Select(i => new Page()).ToArray();
                // Starts with one page more than the host currently reports, or with a single page
                // when the host count is unknown.
                rdfDoc.Pages.AddRange(
                    generatePages(1 + hostDocument.PageCount.GetValueOrDefault()));
                _doc = new AnnoDocumentModel(rdfDoc, generatePages);

                Action passTotalPageCount = () =>
                {
                    // Pads only to a known total below 1000000; an unknown or larger total leaves
                    // the list as is.
                    if (!hostDocument.TotalPageCount.HasValue || hostDocument.TotalPageCount.Value >= 1000000)
                    {
                        return;
                    }
                    // Adds just the missing pages. A total of 10 with 4 pages present adds 6, and
                    // a total at or below the current count adds none.
                    int count = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
                    if (count <= 0)
                        return;
                    rdfDoc.Pages.AddRange(generatePages(count));
                    _doc.PageCount = hostDocument.PageCount;
                };

                // Runs once now, and then again on each TotalPageCount change of the host.
                passTotalPageCount();
                _disposables.Add(
                    hostDocument.Listen(d => d.TotalPageCount, passTotalPageCount),
                    rdfDoc);
            }

            public DocumentModel Document
            {
                get { return _doc; }
            }

            public void Dispose()
            {
                // The subscription and section document are released first, then the annotation
                // model itself.
                _disposables.Dispose();
                _doc.Dispose();
            }
        }

        /// <summary>
        /// Shared placeholder while there is no layout tree. It has no items and an empty paper
        /// size, so any GetItem call throws.
        /// </summary>
        private class EmptyPage : IPage
        {
            public static readonly EmptyPage Instance = new EmptyPage();

            private static readonly IPageItem[] EmptyArray = new IPageItem[0];

            private EmptyPage()
            {
            }

            public PaperInfo PaperInfo
            {
                get { return PaperInfo.Empty; }
            }

            public IList<IPageItem> GetItems()
            {
                return EmptyArray;
            }

            public IPageItem GetItem(int itemIndex)
            {
                throw new IndexOutOfRangeException();
            }
        }
    }

}
