/*
 * Holds the state shared by a whole HTML export run, which every page context reads. Output
 * streams come from the caller's callback. Each page gets its own stream, named "_page" plus its
 * number, as text/html. There is also one stylesheet stream with an empty name, as text/css,
 * created lazily. The context owns the style and image managers and the renderer factory, which
 * picks a renderer for each layout area and target device. It also owns the document-map and
 * bookmark lookups, the deferred contents and a running counter that keeps image names unique.
 * Dispose closes the style stream and releases the managers and the factory.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal class RenderingExtensionContext : IHtmlRenderingExtensionContextInternal, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Adapts the caller's callback to name and MIME type pairs. Page streams, the stylesheet
        /// stream and image streams all come through it.
        /// </summary>
        private readonly Func<string, string, HtmlStream> _getStream;
        private StreamWrapper _style;
        private HtmlRenderingExtensionStyleManager _styleManager;
        private HtmlRenderingExtensionImageManager _imageManager;
        /// <summary>
        /// Incremented on every GetImageName call and never reset, so names stay distinct across
        /// all pages of this context.
        /// </summary>
        private int _reportItemImageCount;
        /// <summary>
        /// True only when settings exist, StyleStream is on and MhtOutput is off. It is passed
        /// unchanged to every page context.
        /// </summary>
        private readonly bool _doNotWriteHeaderFooter;
        private readonly Encoding _encoding;
        private HtmlRendererFactory _rendererFactory;
        /// <summary>
        /// Maps a layout area to the array of document-map entry names recorded for it.
        /// </summary>
        private readonly HybridDictionary _documentMapAreaLookup;
        private readonly PageReportModel.TargetDeviceKind _target;
        private DocumentMapHtmlRenderer _docMapRenderer;
        private readonly HtmlSettings _settings;
        private IBookmarkService _bookmarkService;
        private readonly bool _isMailMessageMode;
        private readonly DeferredContents _deferredContents;
        private ReportItemRendererBase _emailPageRenderer;
        
        /// <summary>
        /// Chains to the private constructor first. With no settings the target falls back to
        /// WebViewer, and the output always uses UTF-8.
        /// </summary>
        internal RenderingExtensionContext(
            Func<HtmlStreamInfo, HtmlStream> getStream, 
            ITextMetricsProvider metricsProvider, 
            IRenderersFactory renderersFactory, 
            HtmlSettings settings, 
            ILinkProvider linkProvider,
            bool isMailMessageMode
            ) : this(
                getStream,
                settings?.Target ?? PageReportModel.TargetDeviceKind.WebViewer,
                settings != null
                && settings.StyleStream
                && !settings.MhtOutput,
                Encoding.UTF8,
                HtmlRendererFactory.CreateHtmlRenderers(renderersFactory, isMailMessageMode),
                metricsProvider,
                linkProvider
                )
        {
            this._docMapRenderer = new DocumentMapHtmlRenderer(this);
            this._settings = settings;
            _deferredContents = new DeferredContents();
            _isMailMessageMode = isMailMessageMode;
            if (!string.IsNullOrEmpty(settings?.StylePrefix))
            {
                StyleManager?.AddStylesPrefix(settings?.StylePrefix);
            }

            // For the Paper target a "printing-" prefix is added after any configured prefix.
            if (settings != null && settings.Target == PageReportModel.TargetDeviceKind.Paper)
            {
                StyleManager?.AddStylesPrefix("printing-");
            }
        }

        private RenderingExtensionContext(
            Func<HtmlStreamInfo, HtmlStream> getStream,
            PageReportModel.TargetDeviceKind target,
            bool doNotWriteHeaderFooter,
            Encoding encoding,
            HtmlRendererFactory rendererFactory,
            ITextMetricsProvider metricsProvider,
            ILinkProvider linkProvider
            )
        {
            _doNotWriteHeaderFooter = doNotWriteHeaderFooter;
            _encoding = encoding;
            _rendererFactory = rendererFactory;
            _getStream = (name, mimeType) => getStream.Invoke(new HtmlStreamInfo(name, mimeType));
            // Falls back to a default provider, so LinkProvider is never null after construction.
            LinkProvider = linkProvider ?? new DefaultLinkProvider();
            _imageManager = new HtmlRenderingExtensionImageManager();
            MetricsProvider = metricsProvider;
            _documentMapAreaLookup = new HybridDictionary();
            _styleManager = new HtmlRenderingExtensionStyleManager();
            _target = target;
            ReportDrillthroughContext = new ReportDrillthroughContext();
        }

        /// <summary>
        /// Does nothing when there is no metadata or settings, or in mail message mode.
        /// ContainsDocumentMap becomes true only if OutputTOC is on and a ".TOC" entry exists.
        /// BookmarkDictionary stays unchanged when ".Bookmarks" is missing or is not a dictionary.
        /// </summary>
        internal void SetupBookmarks(IMetadataDictionary metadataRoot)
        {
            if (metadataRoot == null || HtmlSettings == null || _isMailMessageMode) return;
            ContainsDocumentMap = HtmlSettings.OutputTOC && metadataRoot[".TOC"] != null;

            var bookmarks = metadataRoot[".Bookmarks"] as IMetadataDictionary;
            if (bookmarks == null) return;
            
            BookmarkDictionary = bookmarks;
        }

        public IDeferredContents DeferredContents => _deferredContents;

        /// <summary>
        /// Each call requests a new stream from the callback. For example, page 3 asks for "_page3"
        /// as text/html.
        /// </summary>
        internal PageRenderingContext NewPageContext(int pageNumber, bool isLastInDocument)
        {
            var stream = _getStream("_page" + pageNumber, "text/html");
            return new PageRenderingContext(new StreamWrapper(_encoding, stream.Stream, stream.Uri), this, _doNotWriteHeaderFooter, pageNumber, isLastInDocument, _encoding);
        }

        /// <summary>
        /// Builds the name as the counter, page id, given name and settings mode text, in that
        /// order. With the counter at 5, web viewer preview, page 2 and the name "Logo", it starts
        /// "ReportItemImage5_2Logo" and then adds the mode name.
        /// </summary>
        public string GetImageName(string name, IPageRenderingContext pageContext)
        {
            var result = string.Format("ReportItemImage{0}{1}{2}{3}",
                _reportItemImageCount,
                GetPageId(pageContext),
                name,
                HtmlSettings != null ? HtmlSettings.Mode.ToString() : string.Empty);
            _reportItemImageCount++;
            return result;
        }

        private string GetPageId(IPageRenderingContext pageContext)
        {
            // A page id is added only in web viewer preview and only for pages after the first.
            // Otherwise the segment is empty.
            if (HtmlSettings != null && HtmlSettings.PreviewSettings.WebViewer && pageContext.PageNumber > 1)
            {
                return string.Format("_{0}", pageContext.PageNumber);
            }

            return string.Empty;
        }
        
        public void SetBookmarkService(IBookmarkService service)
        {
            _bookmarkService = service;
        }

        public IBookmarkService BookmarkService => _bookmarkService;
        public IImageManager ImageManager => _imageManager;
        public Func<string, string, HtmlStream> GetImageStream => _getStream;

        /// <summary>
        /// Reading the URI opens the stylesheet stream on first access.
        /// </summary>
        public Uri StyleUri
        {
            get
            {
                if (_style == null) CreateStyleStream();
                return _style.StreamUri;
            }
        }

        public IStyleManager StyleManager => _styleManager;

        /// <summary>
        /// The early return means only one stylesheet stream is requested until CloseStyleWriter
        /// clears it. After that, the next access requests a new one.
        /// </summary>
        private void CreateStyleStream()
        {
            if (_style != null)
            {
                return;
            }

            var stream = _getStream("", "text/css");
            _style = new StreamWrapper(_encoding, stream.Stream, stream.Uri);
        }

        public XhtmlTextWriter StyleWriter
        {
            get
            {
                if (_style?.Writer == null) CreateStyleStream();
                return _style.Writer;
            }
        }

        public void CloseStyleWriter()
        {
            _style?.Close();
            _style = null;
        }

        public bool IsMailMessageMode => _isMailMessageMode;
        public ILinkProvider LinkProvider { get; }

        public IMetadataDictionary BookmarkDictionary { get; set; }

        /// <summary>
        /// Returns the anchor of a table-of-contents-anchored report item, and an empty string for
        /// any other item.
        /// </summary>
        public string GetTocBookmark(ILayoutArea area)
        {
            if (area.ReportItem is ITocAnchoredItem layoutBookmark)
                return layoutBookmark.Anchor;
            return string.Empty;
        }

        /// <summary>
        /// Fixed to points, so every length translated through this context is expressed in points.
        /// </summary>
        public PageReportModel.Length.Unit Units => PageReportModel.Length.Unit.Point;

        public ReportItemRendererBase GetRenderer(ILayoutArea area)
        {
            return _rendererFactory.GetRenderer(area, _target);
        }

        public ReportItemRendererBase EmailPageRenderer
        {
            get
            {
                // Created on first use and then reused for every later call.
                return _emailPageRenderer ?? (_emailPageRenderer = new ReportItemContainerEmailRenderer());
            }
        }

        public IImageRenderer GetImageRenderer(ILayoutArea area)
        {
            return _rendererFactory.GetImageRenderer(area);
        }

        /// <summary>
        /// False when no settings exist.
        /// </summary>
        public bool IncludeQueryString => HtmlSettings?.PreviewSettings.WebViewer ?? false;

        public HtmlSettings HtmlSettings => _settings;

        public ITextMetricsProvider MetricsProvider { get; }

        public bool ContainsDocumentMap { get; set; }

        public DocumentMapHtmlRenderer DocumentMapRenderer => _docMapRenderer;

        public ReportDrillthroughContext ReportDrillthroughContext { get; }

        /// <summary>
        /// Null areas are ignored. A repeat area gets a new array one element longer with the name
        /// appended, and duplicates are kept. For example, ["A"] plus "B" becomes ["A","B"].
        /// </summary>
        public void AddDocumentMapArea(ILayoutArea layoutArea, string metadataDictionaryEntryName)
        {
            if (layoutArea == null)
                return;

            string[] theList;

            if (_documentMapAreaLookup.Contains(layoutArea))
            {
                var existingList = (string[])_documentMapAreaLookup[layoutArea];
                theList = new string[existingList.Length + 1];
                existingList.CopyTo(theList, 0);
                theList.SetValue(metadataDictionaryEntryName,theList.GetUpperBound(0));
                _documentMapAreaLookup[layoutArea] = theList;
                return;
            }

            theList = new[] { metadataDictionaryEntryName };
            _documentMapAreaLookup[layoutArea] = theList;
        }

        /// <summary>
        /// An area with no recorded entries yields an empty array instead of null.
        /// </summary>
        public string[] GetDocumentMapName(ILayoutArea layoutArea)
        {
            var bookmarkName = (string[])_documentMapAreaLookup[layoutArea];
            if (bookmarkName == null)
            {
                return new string[0];
            }

            return bookmarkName;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes later calls do nothing. Only the managed cleanup runs, and only
        /// on the explicit Dispose path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (this._docMapRenderer != null)
                    {
                        this._docMapRenderer = null;
                    }

                    _style?.Close();
                    _imageManager = null;
                    _styleManager = null;
                    _rendererFactory = null;
                }
            }

            _disposed = true;
        }
    }
}
