/*
 * Builds page views for an RdlxDocumentModel. The nested factory accepts only that model type and
 * wraps it in a renderer. For each requested index, the renderer reads the page's paper size from
 * the model and passes that size and the model's rendering extension to a new RdlxPageView.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    [DoNotObfuscateType]
    internal sealed class RdlxDocumentRenderer : IDocumentRenderer
    {
        private readonly RdlxDocumentModel _documentModel;

        private RdlxDocumentRenderer(RdlxDocumentModel document)
        {
            _documentModel = document;
        }

        public PageView RenderPage(int index)
        {
            // When the model has no layout tree, this returns a shared empty page, so its paper
            // size comes from PaperInfo.Empty. An index outside the page range throws
            // ArgumentException.
            var page = _documentModel.GetPage(index);
            return new RdlxPageView(_documentModel.Renderer, index, page.PaperInfo.SizeIn);
        }
		
        public sealed class Factory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                if (document == null) throw new ArgumentNullException("document");
                if (!(document is RdlxDocumentModel))
                {
                    throw new ArgumentException("Expected RdfDocumentModel document");
                }
                return new RdlxDocumentRenderer((RdlxDocumentModel)document);
            }
        }
    }
}
