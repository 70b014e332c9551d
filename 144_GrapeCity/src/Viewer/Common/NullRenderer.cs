/*
 * Provides a shared renderer whose every page is empty, and a factory that returns that same
 * instance whatever document or device it is asked for.
 */
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
  public sealed class NullRenderer : IDocumentRenderer
  {
    public static readonly IDocumentRenderer Instance = new NullRenderer();

    private NullRenderer()
    {
    }

    public PageView RenderPage(int index)
    {
      // A new empty page per call; the page has zero size and its Dispose does nothing.
      return new NullPage();
    }

    private class NullPage : CachedPageView
    {
      public NullPage() :
        base(DeviceKind.Screen)
      {
      }

      public override Size Size
      {
        get { return Size.Empty; }
      }

      public override CachedPageView AsCachable(CacheFormat format)
      {
        return this;
      }

      public override void Dispose()
      {
      }
    }

    public sealed class Factory : IDocumentRendererFactory
    {
      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
      {
        return Instance;
      }

      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
      {
        return Instance;
      }
    }
  }
}
