/*
 * Renders pages of an RdfDocumentModel by handing each page index to a stored function. The
 * factory builds a renderer that draws full page views straight from the section document's pages.
 * CreateAnnoRenderer builds one that draws annotation views through the model's GetSectionPage.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
  [DoNotObfuscateType]
  internal sealed class RdfDocumentRenderer : IDocumentRenderer
  {
    /// <summary>
    /// Делегат, который рисует страницу по индексу.
    /// </summary>
    private readonly Func<int, PageView> _render;

    public static IDocumentRenderer CreateAnnoRenderer(RdfDocumentModel model)
    {
      if (model == null)
        throw new ArgumentNullException("model");
      // Pages are read through the model at render time, so overrides of GetSectionPage apply.
      return new RdfDocumentRenderer(index => RdfPageView.CreateAnno(model.GetSectionPage(index)));
    }

    private RdfDocumentRenderer(Func<int, PageView> render)
    {
      this._render = render;
    }

    public PageView RenderPage(int index)
    {
      return _render(index);
    }
    /// <summary>
    /// Фабрика создания рендерера.
    /// </summary>
    public sealed class Factory : IDocumentRendererFactory
    {
      public IDocumentRenderer Create(IApplicationContext context,
        DocumentModel document)
      {
        if (document == null)
          throw new ArgumentNullException("document");
        // Any other model type is rejected because the renderer needs the section document.
        if (!(document is RdfDocumentModel))
          throw new ArgumentException("Expected RdfDocumentModel document");
        var model = (RdfDocumentModel)document;
        var doc = model.Document;
        return new RdfDocumentRenderer(index => RdfPageView.Create(doc.Pages[index]));
      }

      public IDocumentRenderer Create(IApplicationContext context,
        DocumentModel document, DeviceKind device)
      {
        // The device kind is ignored, so every device gets the same renderer.
        return Create(context, document);
      }
    }
  }
}
