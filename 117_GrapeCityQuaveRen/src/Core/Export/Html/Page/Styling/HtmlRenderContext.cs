/*
 * Holds the state shared while rendering one HTML document: the stream selector, the style manager
 * with its lazily opened style stream, image naming, renderer selection by target, bookmarks,
 * document map areas and deferred content. CreatePage gives each page its own stream, named after
 * the page number. Styles go to a single text/css stream that is opened on first use and closed by
 * CloseStyleWriter or Dispose. ApplyMetadata sets the document map flag and bookmarks from report
 * metadata.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal class HtmlRenderContext : GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IMainRenderContext, System.IDisposable
    {
        private bool disposed;
        /// <summary>
        /// Wraps the caller's selector so that the rest of the code asks for streams by name and
        /// MIME type.
        /// </summary>
        private readonly System.Func<string, string, HtmlStream> getStream;
        private PageStream styleStream;
        private GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleRenderer styleRenderer;
        private HtmlImageHandler imageHandler;
        /// <summary>
        /// Incremented on each GetImageName call, so image names differ within this context.
        /// </summary>
        private int imageCounter;
        /// <summary>
        /// Handed to every HtmlPage as its doNotWriteHeaderFooter flag.
        /// </summary>
        private readonly bool addStyle;
        private readonly System.Text.Encoding encoding;
        private GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.RendererSelector rendererSelector;
        /// <summary>
        /// Maps a layout area to the metadata entry names recorded for it, using the area's own
        /// equality for keys.
        /// </summary>
        private readonly System.Collections.Specialized.HybridDictionary documentMapAreas;
        private readonly GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind target;
        private GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.TableOfContentsRenderer documentMapRenderer;
        private readonly GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlSettings htmlSettings;
        private GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC.IBookmarkService bookmarkService;
        private readonly bool isMailMessageMode;
        private readonly DeferredContentStore deferredContents;
        private AreaRendererBase emailPageRenderer;
        private readonly ILinkProvider linkProvider;
        private IMetadataDictionary bookmarkDictionary;
        private readonly GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider;
        private bool containsDocumentMap;
        private readonly DrillthroughPath drillthroughContext;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.AreaRendererBase EmailPageRenderer => emailPageRenderer ?? (emailPageRenderer = new TableRenderer2());

        /// <summary>
        /// The style stream flag needs settings with StyleStream on and MhtOutput off; null
        /// settings give the Viewer target and no style stream. Output is UTF-8. The Printer target
        /// also adds the prefix "printing-", after any configured StylePrefix is added.
        /// </summary>
        internal HtmlRenderContext(System.Func<GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> selector, ITextMetricsProvider textMetricsProvider, GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory renderersFactory, GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlSettings settings, ILinkProvider linkProvider, bool isMailMessageMode)
            : this(selector, settings?.Target ?? TargetDeviceKind.Viewer, settings != null && settings.StyleStream && !settings.MhtOutput, System.Text.Encoding.UTF8, GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.RendererSelector.Create(renderersFactory, isMailMessageMode), textMetricsProvider, linkProvider)
        {
            documentMapRenderer = new TableOfContentsRenderer(this);
            htmlSettings = settings;
            deferredContents = new DeferredContentStore();
            this.isMailMessageMode = isMailMessageMode;
            if (!string.IsNullOrEmpty(settings?.StylePrefix))
            {
                this.StyleManager?.AddStylesPrefix(settings?.StylePrefix);
            }

            if (settings?.Target == TargetDeviceKind.Printer)
            {
                this.StyleManager?.AddStylesPrefix("printing-");
            }
        }

        private HtmlRenderContext(System.Func<GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> getStream, TargetDeviceKind target, bool addStyle, System.Text.Encoding encoding, GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.RendererSelector rendererSelector, ITextMetricsProvider textMetricsProvider, ILinkProvider linkProvider)
        {
            this.getStream = ((name, mimeType) => getStream(new GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo(name, mimeType)));
            this.addStyle = addStyle;
            this.encoding = encoding;
            this.rendererSelector = rendererSelector;
            // A null linkProvider falls back to a default LinkProvider.
            this.linkProvider = linkProvider ?? new GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.LinkProvider();
            this.imageHandler = new HtmlImageHandler();
            this.metricsProvider = textMetricsProvider;
            this.documentMapAreas = new System.Collections.Specialized.HybridDictionary();
            this.styleRenderer = new HtmlStyleRenderer();
            this.target = target;
            this.drillthroughContext = new DrillthroughPath();
        }

        /// <summary>
        /// Does nothing when there is no metadata, no settings or mail-message mode. The document
        /// map flag needs OutputTOC and a ".TOC" entry. Bookmarks are taken only when ".Bookmarks"
        /// is itself a metadata dictionary; otherwise the previous value stays.
        /// </summary>
        internal void ApplyMetadata(IMetadataDictionary metadata)
        {
            if (metadata == null || this.HtmlSettings == null || this.isMailMessageMode)
                return;

            this.ContainsDocumentMap = this.HtmlSettings.OutputTOC && metadata[".TOC"] != null;

            if (!(metadata[".Bookmarks"] is IMetadataDictionary))
                return;

            this.BookmarkDictionary = (IMetadataDictionary)metadata[".Bookmarks"];
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IDeferredContents DeferredContents
        {
            get
            {
                return (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IDeferredContents)this.deferredContents;
            }
        }

        /// <summary>
        /// Requests a text/html stream named "_page" plus the number, for example "_page3" for page
        /// 3, and wraps it with the shared encoding.
        /// </summary>
        internal GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlPage CreatePage(
          int pageNumber,
          bool isLastInDocument)
        {
            GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream htmlStream = this.getStream("_page" + pageNumber.ToString(), "text/html");
            return new GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlPage(new GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.PageStream(this.encoding, htmlStream.Stream, htmlStream.Uri), this, this.addStyle, pageNumber, isLastInDocument, this.encoding);
        }

        /// <summary>
        /// Concatenates counter, page suffix, name and mode; for example, counter 4, web viewer
        /// page 2, name "img" and mode Paginated give "ReportItemImage4_2imgPaginated". Without
        /// settings, the mode part is empty.
        /// </summary>
        public string GetImageName(string name, GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IPageContext pageContext)
        {
            string str = string.Format("ReportItemImage{0}{1}{2}{3}", (object)this.imageCounter, (object)this.GetPageSuffix(pageContext), (object)name, this.HtmlSettings != null ? (object)this.HtmlSettings.Mode.ToString() : (object)string.Empty);
            ++this.imageCounter;
            return str;
        }

        /// <summary>
        /// Only web viewer pages after the first get a suffix, so page 1 and pages outside the web
        /// viewer get none.
        /// </summary>
        private string GetPageSuffix(
          GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IPageContext pageContext)
        {
            if (this.HtmlSettings != null && this.HtmlSettings.PreviewSettings.WebViewer && pageContext.PageNumber > 1)
                return string.Format("_{0}", (object)pageContext.PageNumber);
            return string.Empty;
        }

        public void SetBookmarkService(IBookmarkService service)
        {
            this.bookmarkService = service;
        }

        public IBookmarkService BookmarkService
        {
            get
            {
                return this.bookmarkService;
            }
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IImageManager ImageManager
        {
            get
            {
                return (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IImageManager)this.imageHandler;
            }
        }

        /// <summary>
        /// Exposes the same name-and-MIME-type stream function that pages and styles use.
        /// </summary>
        public Func<string, string, GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> GetImageStream
        {
            get
            {
                return this.getStream;
            }
        }

        /// <summary>
        /// Reading the URI opens the style stream if it is not yet open, so this requests a stream
        /// even when no style is written.
        /// </summary>
        public System.Uri StyleUri
        {
            get
            {
                if (this.styleStream == null)
                    this.EnsureStyleStream();
                return this.styleStream.StreamUri;
            }
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IStyleManager StyleManager
        {
            get
            {
                return (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IStyleManager)this.styleRenderer;
            }
        }

        /// <summary>
        /// The style stream is requested with an empty name and the text/css MIME type.
        /// </summary>
        private void EnsureStyleStream()
        {
            if (this.styleStream != null)
                return;
            HtmlStream htmlStream = this.getStream("", "text/css");
            this.styleStream = new PageStream(this.encoding, htmlStream.Stream, htmlStream.Uri);
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlWriter StyleWriter
        {
            get
            {
                // Also reopens after CloseStyleWriter, which nulls the stream; reopening requests
                // a new stream from the selector.
                if (this.styleStream?.Writer == null)
                    this.EnsureStyleStream();
                return this.styleStream.Writer;
            }
        }


        public void CloseStyleWriter()
        {
            if (this.styleStream != null)
            {
                this.styleStream.Close();
                this.styleStream = (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.PageStream)null;
            }
        }
        /// <inheritdoc />
        public bool IsMailMessageMode => isMailMessageMode;

        public ILinkProvider LinkProvider => linkProvider;

        public IMetadataDictionary BookmarkDictionary { get => bookmarkDictionary; set => bookmarkDictionary = value; }

        public string GetTocBookmark(ILayoutArea area)
        {
            // An area whose report item is not a ToC anchored item yields an empty string.
            return area.ReportItem is ITocAnchoredItem tocAnchoredItem ? tocAnchoredItem.Anchor : string.Empty;
        }

        /// <summary>
        /// Lengths are always translated in points.
        /// </summary>
        public Length.Unit Units
        {
            get { return Length.Unit.Points; }
        }

        /// <summary>
        /// The renderer depends on the area and on the target device fixed at construction.
        /// </summary>
        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.AreaRendererBase GetRenderer(ILayoutArea area)
        {
            return rendererSelector.GetRenderer(area, target);
        }

        public GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer GetImageRenderer(ILayoutArea area)
        {
            return rendererSelector.GetImageRenderer(area);
        }

        /// <inheritdoc />
        public bool IncludeQueryString => HtmlSettings?.PreviewSettings.WebViewer ?? false;

        public GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlSettings HtmlSettings
        {
            get { return htmlSettings; }
        }

        public ITextMetricsProvider MetricsProvider
        {
            get { return metricsProvider; }
        }

        /// <summary>Indicates if document contains Document Map</summary>
        public bool ContainsDocumentMap
        {
            get { return containsDocumentMap; }
            set { containsDocumentMap = value; }
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.TableOfContentsRenderer DocumentMapRenderer
        {
            get { return documentMapRenderer; }
        }

        public DrillthroughPath ReportDrillthroughContext
        {
            get { return drillthroughContext; }
        }

        /// <summary>
        /// Appends the name to the area's array by copying into one a slot longer; for example,
        /// calls with "A" and then "B" leave ["A","B"]. Duplicates are kept, and a null area is
        /// ignored.
        /// </summary>
        public void AddDocumentMapArea(ILayoutArea layoutArea, string metadataDictionaryEntryName)
        {
            if (layoutArea == null)
                return;
            string[] strArray;
            if (this.documentMapAreas.Contains((object)layoutArea))
            {
                string[] document = (string[])this.documentMapAreas[(object)layoutArea];
                strArray = new string[document.Length + 1];
                document.CopyTo((System.Array)strArray, 0);
                strArray.SetValue((object)metadataDictionaryEntryName, strArray.GetUpperBound(0));
                this.documentMapAreas[(object)layoutArea] = (object)strArray;
            }
            else
            {
                string[] source = new string[1] { metadataDictionaryEntryName };
                this.documentMapAreas[(object)layoutArea] = (object)source;
            }
        }

        /// <summary>
        /// Returns an empty array for an area that was never added.
        /// </summary>
        public string[] GetDocumentMapName(ILayoutArea layoutArea)
        {
            string[] document = (string[])this.documentMapAreas[(object)layoutArea];
            return document != null ? document : new string[0];
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize((object)this);
        }
        /// <summary>
        /// Runs only once. It closes the style stream and drops references to the helpers; page
        /// streams are left to each HtmlPage.
        /// </summary>
        private void Dispose(
          bool disposing)
        {
            if (this.disposed)
                return;
            if (disposing)
            {
                if (this.documentMapRenderer != null)
                    this.documentMapRenderer = (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.TableOfContentsRenderer)null;
                if (this.styleStream != null)
                    this.styleStream.Close();
                this.imageHandler = (HtmlImageHandler)null;
                this.styleRenderer = (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleRenderer)null;
                this.rendererSelector = (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.RendererSelector)null;
            }
            this.disposed = true;
        }
    }
}
