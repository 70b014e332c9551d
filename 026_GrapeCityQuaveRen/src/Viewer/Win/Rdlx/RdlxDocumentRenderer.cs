/*
 * Turns pages of a viewer document into page views that draw through the document's image
 * rendering extension. The factory requires the document to be both an IPageDocument and an
 * IRendererProvider, throws otherwise, and defaults to the screen device. RenderPage then builds a
 * view sized by the page's paper size in inches.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using static GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed class RdlxDocumentRenderer : IDocumentRenderer
    {
        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                return Create(context, document, DeviceKind.Screen);
            }

            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                // A null document is rejected first. Each required interface is then checked in
                // turn, with its own message.
                if (document == null)
                    throw new ArgumentNullException("document");

                var pageDocument = document as IPageDocument;
                if (pageDocument == null)
                    throw new ArgumentException("Expected IPageDocument");


                var rendererProvider = document as IRendererProvider;
                if (rendererProvider == null)
                    throw new ArgumentException("Expected IRendererProvider");

                return new RdlxDocumentRenderer(pageDocument, rendererProvider.Renderer, device);
            }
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

        /// <summary>
        /// A new view is built on every call. The page is fetched only for its paper size, and
        /// drawing is left to the view and the rendering extension.
        /// </summary>
        public PageView RenderPage(int index)
        {
            IPage page = _documentModel.GetPage(index);
            PageView result = new RdlxPageView(_renderExt, index, page.PaperInfo.SizeIn, _device);
            return result;
        }
    }
}
