/*
 * Creates renderers for documents that are both page documents and renderer providers. The nested
 * Factory checks the document and takes its renderer once. RenderPage then asks that renderer for
 * the page's size in twips, converts it to inches, and returns a view. The view keeps only the
 * renderer and index, and fetches the page again when it is drawn. The page count comes from the
 * document model and may be null.
 */
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    internal sealed class RdlxDocumentRenderer : IDocumentRenderer
    {
        private readonly IPageDocument _documentModel;
        private readonly IRenderedReport _renderExt;
        private readonly DeviceKind _device;

        /// <inheritdoc />
        public int? PageCount => _documentModel.PageCount;

        /// <inheritdoc />
        public PageView RenderPage(int index)
        {
            var page = _renderExt.GetPage(index);
            // Divides by 1440 twips per inch: 11906 x 16838 twips give about 8.27 x 11.69 inches.
            var size = new Size(page.Size.Width, page.Size.Height) * (1 / 1440f);
            return new RenderedPageView(_renderExt, index, size, _device);
        }

        /// <summary>
        /// Private, so instances come only from Factory, which has already checked both interfaces.
        /// </summary>
        private RdlxDocumentRenderer(IPageDocument document, IRenderedReport renderer, DeviceKind device)
        {
            _documentModel = document;
            _renderExt = renderer;
            _device = device;
        }

        /// <summary>
        /// Represents a factory for a <see cref="RdlxDocumentRenderer" />.
        /// </summary>
        public sealed class Factory : IDocumentRendererFactory
        {
            /// <inheritdoc />
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                // Without an explicit device, rendering targets the screen.
                return Create(context, document, DeviceKind.Screen);
            }

            /// <inheritdoc />
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                // A null document fails here before either type check, with ArgumentNullException
                // rather than ArgumentException.
                if (document == null)
                {
                    throw new ArgumentNullException(nameof(document));
                }

                if (!(document is IPageDocument pageDocument))
                {
                    throw new ArgumentException("Expected IPageDocument");
                }

                // A page document that provides no renderer is rejected here with the second
                // message.
                if (!(document is IRendererProvider rendererProvider))
                {
                    throw new ArgumentException("Expected IRendererProvider");
                }
                
                // The renderer is read once and shared by every page view this instance later
                // creates.
                return new RdlxDocumentRenderer(pageDocument, rendererProvider.Renderer, device);
            }
        }
    }
}
