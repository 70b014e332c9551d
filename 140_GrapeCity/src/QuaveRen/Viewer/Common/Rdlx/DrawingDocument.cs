/*
 * Creates drawing pages for a rendered page report in two forms. A recording page records drawing
 * into an in-memory meta stream and replays it later. A callback page calls a supplied render
 * delegate directly. Recording pages share the document's bookmark service, image collection,
 * fonts and text metrics. For a recording page, CreateCanvas must be called and drawn on before
 * Render; Render then replays the recorded bytes onto the target canvas for the given device kind.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Serialization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Represents a rendered page report document.
    /// </summary>
    internal class DrawingDocument
    {
        private readonly BookmarkService _bookmarkService;
        /// <summary>
        /// One image collection is shared by every recording page of this document, and it is
        /// passed both when recording a canvas and when replaying it.
        /// </summary>
        private readonly ViewReportMetaCanvas.Images _images;
        private readonly ITextMetricsProvider _metrics;

        public DrawingDocument(BookmarkService bookmarkService, IFontsFactory fonts, ITextMetricsProvider metricsProvider)
        {
            _bookmarkService = bookmarkService;
            _images = new ViewReportMetaCanvas.Images();
            Fonts = fonts;
            _metrics = metricsProvider;
        }

        private IFontsFactory Fonts { get; }

        public IDrawingPage AddPage()
        {
            return new MetaDrawingPage(this, _metrics);
        }

        /// <summary>
        /// The returned page draws only by invoking renderPage on each Render call; its
        /// CreateCanvas and Interactivity both return null.
        /// </summary>
        public IDrawingPage AddPage(Action<IDrawingCanvas, TargetDeviceKind> renderPage)
        {
            return new LayoutDrawingPage(renderPage);
        }

        private class LayoutDrawingPage : IDrawingPage
        {
            private readonly Action<IDrawingCanvas, TargetDeviceKind> _renderPage;

            public LayoutDrawingPage(Action<IDrawingCanvas, TargetDeviceKind> renderPage)
            {
                _renderPage = renderPage;
            }

            public IDrawingCanvas CreateCanvas()
            {
                return null;
            }

            public IPageInteractivity Interactivity => null;

            public void Render(IDrawingCanvas canvas, TargetDeviceKind deviceKind)
            {
                _renderPage(canvas, deviceKind);
            }
        }

        private class MetaDrawingPage : IDrawingPage
        {
            private readonly DrawingDocument _document;
            private readonly ITextMetricsProvider _metrics;
            private readonly PageInteractivity _pageInteractivity;
            private Action<IDrawingCanvas, TargetDeviceKind> _draw;

            public MetaDrawingPage(DrawingDocument document, ITextMetricsProvider metricsProvider)
            {
                _pageInteractivity = new PageInteractivity();
                _document = document;
                _metrics = metricsProvider;
            }

            public IDrawingCanvas CreateCanvas()
            {
                // A fresh delayed-content object is made per canvas and bound to the document's
                // bookmark service. The same instance is handed to the replay below, so content
                // filled in after recording is available when the page is rendered.
                var delayedContent = new ReportMetaCanvas.DelayedContent(_document._bookmarkService);
                var pageMemoryStream = new MemoryStream();
                var textCanvas = ViewReportMetaCanvas.Create(
                    pageMemoryStream,
                    delayedContent,
                    _document._images,
                    _pageInteractivity, _document.Fonts);
                // The closure captures the recording stream. Each Render copies its current bytes
                // into a new stream, so replay can run any number of times and always starts at
                // position zero. Calling CreateCanvas again replaces this closure with one for the
                // new stream, so only the last recording is drawn.
                _draw = (canvas, deviceKind) =>
                        {
                            using (var memoryStream = new MemoryStream(pageMemoryStream.ToArray()))
                                canvas.DrawMetaStream(memoryStream, delayedContent, _document._images, deviceKind, _metrics);
                        };
                return textCanvas;
            }

            public IPageInteractivity Interactivity => _pageInteractivity;

            public void Render(IDrawingCanvas canvas, TargetDeviceKind deviceKind)
            {
                // If CreateCanvas was never called, _draw is null and Render draws nothing.
                _draw?.Invoke(canvas, deviceKind);
            }
        }
    }
}
