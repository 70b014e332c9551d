/*
 * Adapts a page-based document model into an IDocumentRenderer. The nested Factory checks that the
 * incoming DocumentModel also implements IPageDocument and IRendererProvider. It then builds a
 * renderer that holds the page document, the provider's image-rendering extension and a device
 * kind. RenderPage creates one RdlxPageView per requested index, sized from that page's paper
 * info, and every view draws through the same shared extension.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using SmartAssembly.Attributes;
using DocumentModel = GrapeCity.Viewer.Common.Model.DocumentModel;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
  [DoNotObfuscateType]
  internal sealed class RdlxDocumentRenderer : IDocumentRenderer
  {
    private readonly IPageDocument _documentModel;
    private readonly GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderingExtension _renderExt;
    private readonly DeviceKind _device;
    private RdlxDocumentRenderer(IPageDocument document, GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderingExtension renderer, DeviceKind device)
    {
      _documentModel = document;
      _renderExt = renderer;
      _device = device;
    }
    public PageView RenderPage(int index)
    {
      var pageModel = _documentModel.GetPage(index);
      // The page model is read only for its paper size in inches; the drawing itself is left to
      // the rendering extension when the view is rendered.
      return new RdlxPageView(_renderExt, index, pageModel.PaperInfo.SizeIn, _device);
    }
    public sealed class Factory : IDocumentRendererFactory
    {
      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
      {
        // Screen is the device used when the caller does not choose one.
        return Create(context, document, DeviceKind.Screen);
      }
      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
      {
        if (document == null)
        {
          throw new ArgumentNullException(nameof(document));
        }
        // One object must satisfy both interfaces; the casts are tried in turn, and a document
        // lacking either one is rejected with ArgumentException before any renderer is built.
        var documentModel = document as IPageDocument;
        if (documentModel == null)
        {
          throw new ArgumentException(@"Expected IPageDocument");
        }
        var renderExt = document as IRendererProvider;
        if (renderExt == null)
        {
          throw new ArgumentException(@"Expected IRendererProvider");
        }
        return new RdlxDocumentRenderer(documentModel, renderExt.Renderer, device);
      }
    }
  }
}
