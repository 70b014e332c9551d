/*
 * Exposes a rendered page report to the viewer. Pages come from the renderer's layout tree.
 * Exports either render that tree again or render the page document afresh. Drillthroughs load the
 * target report locally and fill in its parameters. Annotations live in an external document
 * created on first use. GetPage and Export both read the tree through LayoutTree, which a test
 * hook can override. Dispose releases only the annotation document.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win.Dom;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal partial class RdlxDocumentModel : InteractiveDocumentModel, IExportableDocument, IDisposable, IRendererProvider
    {
        /// <summary>
        /// Created on the first read of AnnotationsDocument and released in Dispose.
        /// </summary>
        private ExternalAnnotationDocument _externalAnnotationsDocument;

        /// <summary>
        /// Carries the page document and stream provider that Export uses when no layout tree
        /// exists. After such an export, it also holds the produced images and the exporter's
        /// layout tree.
        /// </summary>
        public sealed class RdlxExportOptions : ExportOptions
        {
            private readonly PageDocument _pageDocument;
            private readonly StreamProvider _streamProvider;

            /// <summary>
            /// Filled by Export with each secondary stream's bytes, keyed by its original URI.
            /// </summary>
            internal IDictionary<string, byte[]> Images;

            public RdlxExportOptions(ExportType type, PageDocument pageDocument, StreamProvider streamProvider)
                : base(type)
            {
                if (pageDocument == null)
                    throw new ArgumentNullException("pageDocument");
                if (streamProvider == null)
                    throw new ArgumentNullException("streamProvider");
                
                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public RdlxExportOptions(ExportType type, IDictionary<string, string> settings, PageDocument pageDocument, StreamProvider streamProvider)
                : base(type, settings)
            {
                if (pageDocument == null)
                    throw new ArgumentNullException("pageDocument");
                if (streamProvider == null)
                    throw new ArgumentNullException("streamProvider");

                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public PageDocument PageDocument { get { return _pageDocument; } }

            public StreamProvider StreamProvider { get { return _streamProvider; } }

            /// <summary>
            /// Set by Export only when the chosen renderer exposes a layout tree.
            /// </summary>
            public ILayoutTree LayoutTree { get; set; }
        }

        /// <summary>
        /// Both the document and the renderer are required.
        /// </summary>
        public RdlxDocumentModel(PageDocument document, IRenderingExtensionInternal renderer)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (renderer == null)
                throw new ArgumentNullException("renderer");

            Document = document;
            Renderer = renderer;
        }

        public IRenderingExtensionInternal Renderer { get; private set; }

        /// <summary>
        /// Copied onto every page that GetPage returns.
        /// </summary>
        public Margin Margins { get; set; }

        public override ILayoutTree LayoutTree
        {
            // A non-null test tree takes priority over the renderer's tree.
            get { return GetLayoutTreeForTests() ?? Renderer.LayoutTree; }
        }

        internal PageDocument Document { get; private set; }

        public virtual ILayoutTree GetLayoutTreeForTests()
        {
            return null;
        }


        /// <summary>
        /// The model reports no fixed paper size.
        /// </summary>
        public override Size PaperSize
        {
            get
            {
                return Size.Empty;
            }
        }

        /// <summary>
        /// Returns false only when CreateRenderer gives nothing for the type. Otherwise it returns
        /// true, including when neither export branch applies.
        /// </summary>
        public bool Export(ExportOptions options, Stream stream)
        {
            var renderer = CreateRenderer(options.Type);
            if (renderer == null)
                return false;

            // Copies the settings into the NameValueCollection that the renderers take.
            var settings = new NameValueCollection();
            foreach (var pair in options.Settings)
                settings.Add(pair.Key, pair.Value);

            // With a layout tree, the master report is rendered straight into the caller's stream
            // through a single-stream provider.
            if (Renderer != null && LayoutTree != null)
            {
                using (var single = new SingleStreamStreamProvider(stream))
                    renderer.Render(LayoutTree.MasterReport, single, settings);
            }
            else if (options is RdlxExportOptions && ((RdlxExportOptions) options).PageDocument != null)
            {
                // Otherwise the document is rendered into the options' provider, whose primary
                // stream must be a MemoryStream. GetBuffer can be longer than the content, so only
                // Length bytes are copied.
                var streamProvider = ((RdlxExportOptions) options).StreamProvider;
                (((RdlxExportOptions)options).PageDocument as IPageDocumentExtern).Render(renderer, streamProvider, settings);
                using (var mstream = (MemoryStream)streamProvider.GetPrimaryStream()?.OpenStream())
                {
                    var buffer = mstream.GetBuffer();
                    stream.Write(buffer, 0, (int)mstream.Length);
                }
                ((RdlxExportOptions) options).Images = GetResourcesFromStreamProvider(streamProvider);

                var rendererInternal = (renderer as IRenderingExtensionInternal);
                if (rendererInternal != null)
                {
                    ((RdlxExportOptions) options).LayoutTree = rendererInternal.LayoutTree;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every secondary stream in full. Each must be a MemoryStream, and a repeated URI
        /// makes Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<string, byte[]> GetResourcesFromStreamProvider(StreamProvider streamProvider)
        {
            var result = new Dictionary<string, byte[]>();
            var secondaryStreams = streamProvider.GetSecondaryStreams();
            foreach (var secondaryStream in secondaryStreams)
            {
                var memoryStream = (MemoryStream) secondaryStream.OpenStream();
                var buffer = memoryStream.ToArray();
                result.Add(secondaryStream.Uri.OriginalString, buffer);
            }

            return result;
        }

        #region IRendererProvider

        /// <summary>
        /// The cast throws InvalidCastException when the renderer is not an
        /// IImageRenderingExtension.
        /// </summary>
        IImageRenderingExtension IRendererProvider.Renderer
        {
            get { return (IImageRenderingExtension)Renderer; }
        }

        #endregion

        /// <summary>
        /// Returned by GetPage before a layout exists. It has no items and no paper info, so
        /// GetItem throws for any index.
        /// </summary>
        private class EmptyPage : IPage
        {
            private EmptyPage()
            {
            }

            public static readonly EmptyPage Instance = new EmptyPage();

            private static readonly IPageItem[] EmptyArray = new IPageItem[0];

            public PaperInfo PaperInfo { get { return PaperInfo.Empty; } }
            public IList<IPageItem> GetItems() { return EmptyArray; }
            public IPageItem GetItem(int itemIndex) { throw new IndexOutOfRangeException(); }
        }

        #region IDisposable

        /// <summary>
        /// Only the annotation document is disposed; Renderer and Document are left alone.
        /// </summary>
        public void Dispose()
        {
            if (_externalAnnotationsDocument != null)
            {
                _externalAnnotationsDocument.Dispose();
                _externalAnnotationsDocument = null;
            }
        }

        #endregion

        /// <summary>
        /// Before a layout exists, any index gets the empty page without a range check. Afterwards,
        /// indices outside 0 to PageCount − 1 throw, and each call wraps the page in a new
        /// RdlxPage.
        /// </summary>
        public override IPage GetPage(int pageIndex)
        {
            if (LayoutTree == null)
                return EmptyPage.Instance;

            if (pageIndex < 0 || pageIndex >= PageCount)
                throw new ArgumentException();

            var page = LayoutTree[pageIndex];
            return new RdlxPage(page) { Margins = Margins };
        }
        
        /// <summary>
        /// Loads the target report, copies matching drillthrough parameter values into it, and
        /// wraps it in an RdlReport. Failures while loading or copying go to the error handler and
        /// return null, but a null drillthrough throws.
        /// </summary>
        protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null)
            {
                throw new ArgumentNullException("drillthrough");
            }

            PageDocument drillthroughReport = GetDrillThroughPageDocument(drillthrough, errorHandler);
            if (drillthroughReport == null)
            {
                return null;
            }

            try
            {
                // Each report parameter takes the first drillthrough parameter with the same name
                // (case-sensitive) and a non-null value. Arrays are appended as multiple values,
                // and any other value sets the current value. For example, Region =
                // {"East","West"} adds two values.
                for (int i = 0; i < drillthroughReport.Parameters.Count; i++)
                {
                    var parameter = drillthroughReport.Parameters[i];

                    for (int j = 0; j < drillthrough.NumberOfParameters; j++)
                    {
                        var drillthroughParameter = drillthrough.Parameters[j];
                        if (!parameter.Name.Equals(drillthroughParameter.Name, StringComparison.Ordinal) || drillthroughParameter.Value == null)
                            continue;
                        if (drillthroughParameter.Value is Array)
                        {
                            var values = (object[])drillthroughParameter.Value;
                            foreach (var value in values)
                                parameter.Values.Add(new GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue() { Value = value });
                        }
                        else
                            parameter.CurrentValue = drillthroughParameter.Value;
                        // Stops at the first match, so later parameters with the same name are
                        // ignored.
                        break;
                    }
                }

                var result = new RdlReport(drillthroughReport, true);
                return new DrillthroughAction(result);
            }
            catch (Exception e)
            {
                errorHandler.HandleError(new Exception(Wpf.WpfResources.DrillthroughReportParametersFailed, e));
                return null;
            }
        }

        private static PageDocument GetDrillThroughPageDocument(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            // A document supplied by the drillthrough takes priority, and a file is looked up only
            // when it gives none.
            var drillthroughReport = drillthrough.CreatePageDocument() as PageDocument;

            if (drillthroughReport == null)
            {
                try
                {
                    drillthroughReport = LoadReportFromFile(drillthrough.ReportName);
                }
                catch (Exception e)
                {
                    errorHandler.HandleError(new Exception(string.Format(Wpf.WpfResources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), e));
                    return null;
                }
            }

            return drillthroughReport;
        }

        private static PageDocument LoadReportFromFile(string reportName)
        {
            // Tries the name as given, then with .rdl, then with .rdlx, and the first existing
            // file wins. For example, "Sales" checks Sales, Sales.rdl and Sales.rdlx. A null name
            // matches nothing and throws FileNotFoundException.
            var fileName = new[] { null, "rdl", "rdlx" }
                .Select(ext => ext == null ? reportName : Path.ChangeExtension(reportName, ext))
                .FirstOrDefault(File.Exists);
            if (string.IsNullOrEmpty(fileName))
                throw new FileNotFoundException();

            var report = new PageReport(new FileInfo(fileName));

            return new PageDocument(report);
        }

        /// <summary>
        /// Creates the annotation document on the first read and keeps it until Dispose.
        /// </summary>
        public override DocumentModel AnnotationsDocument
            => _externalAnnotationsDocument == null
                ? (_externalAnnotationsDocument = new ExternalAnnotationDocument(this)).Document
                : _externalAnnotationsDocument.Document;
    }
}
