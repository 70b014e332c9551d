using System;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Configuration;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rdlx.Parser;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using SmartAssembly.Attributes;
using IRenderingExtension = GrapeCity.QuaveRen.Extensibility.Rendering.IRenderingExtension;
using LayoutHitTestInfo = GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo;
using ChangeResult = GrapeCity.Viewer.Common.Model.Interactivity.ChangeResult;
using ChangeType = GrapeCity.Viewer.Common.Model.Interactivity.ChangeType;
using RdfChangeResult = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult;
using RdfChangeType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
#if DEBUG
    [DoNotObfuscateType]
#endif
    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal partial class RdlxDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IExportableDocument, IDisposable
    {
        #region Classes

        public sealed class RdlxExportOptions : ExportOptions
        {
            private readonly PageDocument _pageDocument;
            private readonly StreamProvider _streamProvider;

            internal IDictionary<string, byte[]> Images;

            internal string PageCount;

            public RdlxExportOptions(ExportType type, PageDocument pageDocument, StreamProvider streamProvider) : base(type)
            {
                if (pageDocument == null) throw new ArgumentNullException("pageDocument");
                if (streamProvider == null) throw new ArgumentNullException("streamProvider");
                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public RdlxExportOptions(ExportType type, IDictionary<string, string> settings, PageDocument pageDocument, StreamProvider streamProvider) :base(type, settings)
            {
                if (pageDocument == null) throw new ArgumentNullException("pageDocument");
                if (streamProvider == null) throw new ArgumentNullException("streamProvider");
                _pageDocument = pageDocument;
                _streamProvider = streamProvider;
            }

            public PageDocument PageDocument { get { return _pageDocument; } }

            public StreamProvider StreamProvider { get { return _streamProvider; } }

            public ILayoutTree LayoutTree { get; set; }
        }
        #endregion Classes

        internal class HitTestInfo : HitTestInfoBase
        {
            public HitTestInfo(LayoutHitTestInfo hitTestInfo, PointFEx point)
            {
                DdrHitTestInfo = hitTestInfo;
                AcceptsEvents = hitTestInfo.AcceptsEvents;
                Point = point;
                ShowTooltip = hitTestInfo.HitTestResult == HitTestResult.Anchor || hitTestInfo.HitTestResult == HitTestResult.Tooltip;
            }

            public LayoutHitTestInfo DdrHitTestInfo { get; private set; }

            public PointFEx Point { get; private set; }
        }

        private class EmptyPage : IPage
        {
            public static readonly EmptyPage Instance = new EmptyPage();

            private static readonly IPageItem[] EmptyArray = new IPageItem[0];

            private EmptyPage()
            { }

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

        private const string BookmarksMap = ".Bookmarks";
        private ExtAnnoDocument _externalAnnotationsDocument;

        public RdlxDocumentModel(PageDocument document, IRenderingExtensionInternal renderer)
        {
            Document = document;
            Renderer = renderer;
        }

        public IRenderingExtensionInternal Renderer { get; private set; }
        public Margin Margins { get; set; }
        private ILayoutTree LayoutTree
        {
            get
            {
                return GetLayoutTreeForTests() ?? Renderer.LayoutTree;
            }
        }
        internal PageDocument Document { get; private set; }

        public virtual ILayoutTree GetLayoutTreeForTests()
        {
            return null;
        }

        public override Size PaperSize
        {
            get
            {
                return Size.Empty;
            }
        }
        #region Interactivity

        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            if (LayoutTree == null)
            {
                return HitTestInfoBase.Empty;
            }
            if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
            {
                throw new ArgumentException();
            }
            var point = new PointFEx(x * 1440, y * 1440);
            var hitTestInfo = LayoutTree[pageIndex].HitTest(point);
            return new HitTestInfo(hitTestInfo, point);
        }

        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            if (errorHandler == null) throw new ArgumentNullException("errorHandler");
            var ddrHitTest = hitTest as HitTestInfo;
            if (ddrHitTest != null)
            {
                var ddrHitTestInfo = ddrHitTest;
                var reportItem = ddrHitTestInfo.DdrHitTestInfo.ReportItem;
                var changeResult = reportItem.OnClick(reportItem, (int)ddrHitTest.Point.X, (int)ddrHitTest.Point.Y,
                    ddrHitTest.DdrHitTestInfo.InteractiveAreaId, MouseButton.Left);
                return ConvertChangeResult(changeResult, errorHandler);
            }
            return ChangeResult.Empty;
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            var ddrHitTest = hitTest as HitTestInfo;
            if (ddrHitTest != null)
            {
                return ddrHitTest.DdrHitTestInfo.Data;
            }
            return null;
        }

        private ChangeResult ConvertChangeResult(RdfChangeResult changeResult, IErrorHandler errorHandler)
        {
            var changeType = ChangeType.None;
            switch (changeResult.ChangeType)
            {
                case RdfChangeType.Page:
                    changeType = ChangeType.Relayout;
                    break;
                case RdfChangeType.Control:
                    changeType = ChangeType.Repaint;
                    break;
                case RdfChangeType.Action:
                    changeType = ChangeType.Action;
                    break;
                case RdfChangeType.None:
                default:
                    break;
            }
            if (changeType == ChangeType.Action)
            {
                IAction action = null;
                switch (changeResult.Action.ActionType)
                {
                    case ActionType.Bookmark:
                        action = CreateBookmarkAction(changeResult.Action.BookmarkLink, errorHandler);
                        break;
                    case ActionType.Hyperlink:
                        action = new HyperlinkAction(changeResult.Action.HyperLink);
                        break;
                    case ActionType.Drillthrough:
                        action = CreateDrillthroughAction(changeResult.Action.Drillthrough, errorHandler);
                        break;
                    case ActionType.None:
                    default:
                        break;
                }
                return action != null ? new ChangeResult(changeType, action) : ChangeResult.Empty;
            }
            return new ChangeResult(changeType, null);
        }
        #endregion

        #region Export

        public bool Export(ExportOptions options, Stream stream)
        {
            var renderer = CreateRenderer(options.Type);
            if (renderer == null) return false;
            var settings = new NameValueCollection();
            foreach (var pair in options.Settings)
            {
                settings.Add(pair.Key, pair.Value);
            }
            if (Renderer != null && LayoutTree != null)
            {
                var sp = new SingleStreamStreamProvider(stream);
                renderer.Render(LayoutTree.MasterReport, sp, settings);
            }
            else if (options is RdlxExportOptions && ((RdlxExportOptions)options).PageDocument != null)
            {
                var sp = ((RdlxExportOptions)options).StreamProvider;
                ((RdlxExportOptions)options).PageDocument.Render(renderer, sp, settings);
                using (var rdlxStream = (MemoryStream)sp.GetPrimaryStream().OpenStream())
                {
                    var buffer = rdlxStream.GetBuffer();
                    stream.Write(buffer, 0, (int)rdlxStream.Length);
                }
                ((RdlxExportOptions)options).Images = GetResourcesFromStreamProvider(sp);

                ((RdlxExportOptions)options).PageCount = ((IConfigurable)renderer).GetSupportedSettings().GetSettings()["PageCount"];

                var renderingExtension = renderer as IRenderingExtensionInternal;
                if (renderingExtension != null)
                    ((RdlxExportOptions)options).LayoutTree = renderingExtension.LayoutTree;
            }
            return true;
        }

        internal static Dictionary<string, byte[]> GetResourcesFromStreamProvider(StreamProvider streamProvider)
        {
            var res = new Dictionary<string, byte[]>();
            foreach (var i in streamProvider.GetSecondaryStreams())
            {
                var ms = (MemoryStream)i.OpenStream();
                var bt = ms.ToArray();
                res.Add(i.Uri.OriginalString, bt);
            }
            return res;
        }

        #endregion
        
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
            {
                return EmptyPage.Instance;
            }
            if (pageIndex < 0 || pageIndex >= PageCount)
            {
                throw new ArgumentException();
            }
            var pageLayout = LayoutTree[pageIndex];
            return new RdlxPage(pageLayout) {Margins = Margins};
        }

        private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
        {
            var layoutTree = LayoutTree;
            if (layoutTree == null)
            {
                return null;
            }
            var dict = layoutTree.MetadataDictionary[BookmarksMap] as IMetadataDictionary;
            if (dict != null)
            {
                var bookmark = dict[bookmarkLink];
                if (bookmark != null && bookmark.LayoutArea != null)
                {
                    int pageIndex = (int)(bookmark.LayoutArea.Page.PageNumber - 1);
                    var area = new Rect(bookmark.LayoutArea.Left, bookmark.LayoutArea.Top, bookmark.LayoutArea.Width, bookmark.LayoutArea.Height);
                    var scale = 1.0/1440;
                    return new BookmarkAction(pageIndex, area.Scale(scale));
                }
            }
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + bookmarkLink + "' was not found!"));
            return null;
        }

        private static DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null) throw new ArgumentNullException("drillthrough");
            var reportToRun = drillthrough.CreatePageDocument() as PageDocument;
            Exception exception = null;
            if (reportToRun == null)
            {
                try
                { 
                    reportToRun = LoadReportFromFile(drillthrough.ReportName);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            }
            if (reportToRun != null)
            {
                for (var i = 0; i < reportToRun.Parameters.Count; i++)
                {
                    var param = reportToRun.Parameters[i];
                    for (var j = 0; j < drillthrough.NumberOfParameters; j++)
                    {
                        var drprm = drillthrough.Parameters[j];
                        if (param.Name.Equals(drprm.Name, StringComparison.Ordinal) && drprm.Value != null)
                        {
                            param.CurrentValue = drprm.Value;
                            break;
                        }
                    }
                }
                var report = new RdlReport(reportToRun, true);
                return new DrillthroughAction(report);
            }
            var ex2 = new Exception("Report to execute not found or failed: " + drillthrough.ReportName, exception);
            errorHandler.HandleError(new ErrorInfo(ex2));
            return null;
        }

        private static PageDocument LoadReportFromFile(string reportName)
        {
            var file = new[] { null, "rdl", "rdlx" }
                .Select(ext => ext == null ? reportName : Path.ChangeExtension(reportName, ext))
                .FirstOrDefault(File.Exists);
            if (string.IsNullOrEmpty(file))
            {
                return null;
            }
            var reportSource = new PageReport(new FileInfo(file));
            return new PageDocument(reportSource);
        }

        #region ExternalAnnotations

        public override DocumentModel AnnotationsDocument
        {
            get
            {
                if (_externalAnnotationsDocument == null)
                {
                    _externalAnnotationsDocument = new ExtAnnoDocument(this);
                }
                return _externalAnnotationsDocument.Document;
            }
        }

        private class AnnoDocumentModel : RdfDocumentModel
        {
            private readonly Func<int, Page[]> _generatePages;
            public AnnoDocumentModel(SectionDocument document, Func<int, Page[]> generatePages) : base(document)
            {
                this._generatePages = generatePages;
            }

            public override Page GetSectionPage(int index)
            {
                var missing = index - Document.Pages.Count + 1;
                if (missing > 0)
                {
                    Document.Pages.AddRange(_generatePages(missing));
                    PageCount = Document.Pages.Count;
                }
                return Document.Pages[index];
            }
        }

        internal sealed class ExtAnnoDocument : IDisposable
        {

            private readonly DisposablesCollection _disposables;

            private readonly AnnoDocumentModel _doc;

            public ExtAnnoDocument(DocumentModel hostDocument)
            {
                if (hostDocument == null) throw new ArgumentNullException("hostDocument");
                _disposables = new DisposablesCollection();
                var rdfDoc = new SectionDocument();
                Func<int, Page[]> generatePages = (count) => Enumerable.Range(1, count).Select(i => new Page()).ToArray();
                rdfDoc.Pages.AddRange(generatePages(1 + (hostDocument.PageCount ?? 0)));
                _doc = new AnnoDocumentModel(rdfDoc, generatePages);
                Action onPageCountChanged = () =>
                    {
                        if (hostDocument.TotalPageCount == null || hostDocument.TotalPageCount >= 1000000)
                        {
                            return;
                        }
                        var missing = hostDocument.TotalPageCount.Value - rdfDoc.Pages.Count;
                        if (missing <= 0)
                        {
                            return;
                        }
                        rdfDoc.Pages.AddRange(generatePages(missing));
                        _doc.PageCount = hostDocument.PageCount;
                    };                
                onPageCountChanged();
                _disposables.Add(hostDocument.Listen(d => d.TotalPageCount, onPageCountChanged), rdfDoc);
            }

            public DocumentModel Document
            {
                get { return _doc; }
            }

            public void Dispose()
            {
                _disposables.Dispose();
            }
        }
        #endregion
    }
}
