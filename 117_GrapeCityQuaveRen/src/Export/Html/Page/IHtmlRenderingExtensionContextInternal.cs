/*
 * Declares the services and per-area lookups that HTML page renderers draw on during export. The
 * shared services are settings, drill-through context, bookmark, image and style managers, link
 * provider, text metrics and deferred contents. Lookups keyed by an ILayoutArea return that area's
 * renderer, image renderer, table-of-contents bookmark or document-map names. Style output is
 * exposed as a URI, a writer and a close call.
 */
using System;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Core.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Export.Html.Page.Tools.HtmlUtils;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    /// <summary>
    /// Interface containing members that are planned to be part of the IHtmlRenderingExtensionContext.
    /// </summary>
    internal interface IHtmlRenderingExtensionContextInternal
    {
        HtmlSettings HtmlSettings { get; }
        ReportDrillthroughContext ReportDrillthroughContext { get; }
        string GetImageName(string name, IPageRenderingContext pageContext);
        IBookmarkService BookmarkService { get; }
        IImageManager ImageManager { get; }
        /// <summary>
        /// The delegate takes two strings and returns an HtmlStream; what each string means is
        /// fixed by whoever supplies it.
        /// </summary>
        Func<string, string, HtmlStream> GetImageStream { get; }
        IStyleManager StyleManager { get; }
        ILinkProvider LinkProvider { get; }
        IMetadataDictionary BookmarkDictionary { get; }
        string GetTocBookmark(ILayoutArea area);
        Length.Unit Units { get; }
        /// <summary>
        /// Both lookups take a layout area: GetRenderer returns the general ReportItemRendererBase,
        /// GetImageRenderer the narrower IImageRenderer.
        /// </summary>
        ReportItemRendererBase GetRenderer(ILayoutArea area);
        IImageRenderer GetImageRenderer(ILayoutArea area);
        bool IncludeQueryString { get; }
        GrapeCity.QuaveRen.Drawing.ITextMetricsProvider MetricsProvider { get; }
        bool IsMailMessageMode { get; }
        string[] GetDocumentMapName(ILayoutArea layoutArea);
        IDeferredContents DeferredContents { get; }
        bool ContainsDocumentMap { get; }
        /// <summary>
        /// The entry name refers to an IMetadataDictionary entry, the same type as
        /// BookmarkDictionary.
        /// </summary>
        void AddDocumentMapArea(ILayoutArea layoutArea, string metadataDictionaryEntryName);
        DocumentMapHtmlRenderer DocumentMapRenderer { get; }
        ReportItemRendererBase EmailPageRenderer { get; }
        Uri StyleUri { get; }
        void CloseStyleWriter();
        XhtmlTextWriter StyleWriter { get; }
    }
}
