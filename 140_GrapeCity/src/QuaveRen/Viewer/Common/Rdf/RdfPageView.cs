/*
 * Wraps a report page as a screen page view that the viewer can size, draw and ask for its
 * orientation. Two factories pick how it draws. One draws full details with a compatibility mode,
 * line breaking and fonts factory; the other draws annotations only, with defaults and no fonts
 * factory. Render either goes through the cross-platform canvas renderer or lets the page draw
 * itself through GDI+. Orientation maps Auto to null, Landscape to Landscape and any other value
 * to Portrait.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.GcGdi;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using PageSize = System.Drawing.Size;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView
  {
    private readonly Page _page;
    private readonly CompatibilityModes _compatibilityMode;
    private readonly LineBreakingAlgorithm _lineBreaking;
    private readonly DrawOptions _options;
    private readonly IDocumentFontsFactory _fontsFactory;

    public static GraphicsPageView Create(Page page, CompatibilityModes compatibilityMode, LineBreakingAlgorithm lineBreaking, IDocumentFontsFactory fontsFactory)
    {
      return new RdfPageView(page, compatibilityMode, lineBreaking, DrawOptions.Details, fontsFactory);
    }
    
    /// <summary>
    /// Compatibility mode and line breaking take their default values and no fonts factory is
    /// given; the annotation draw option selects what is drawn.
    /// </summary>
    public static GraphicsPageView CreateAnno(Page page)
    {
      return new RdfPageView(page, default, default, DrawOptions.Annotation, null);
    }

    private RdfPageView(Page page,
      CompatibilityModes compatibilityMode,
      LineBreakingAlgorithm lineBreaking,
      DrawOptions options,
      IDocumentFontsFactory fontsFactory)
      : base(DeviceKind.Screen)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      _page = page;
      _compatibilityMode = compatibilityMode;
      _lineBreaking = lineBreaking;
      _options = options;
      _fontsFactory = fontsFactory;
    }
    
    #region Overrides of GraphicsPageView
    /// <inheritdoc />
    public override Size Size => new Size(_page.Size.Width, _page.Size.Height);

    /// <inheritdoc />
    public override void Render(Graphics graphics)
    {
      // In cross-platform mode the renderer gathers disposable drawing resources into this
      // dictionary by integer key, and they are disposed once the whole page has been rendered.
      if (_compatibilityMode == CompatibilityModes.CrossPlatform)
      {
        var resources = new Dictionary<int, IDisposable>();
        var renderer = new GcGdiCanvasItemRenderer(graphics, _fontsFactory,
          new GcCanvasItemRenderer.RendererSettings
          {
            Resources = resources,
            LineBreaking = _lineBreaking
          });
        _page.Render(renderer);
        foreach (var disposable in resources.Values)
        {
          disposable.Dispose();
        }
      }
      else
      {
        // Otherwise the page draws itself into a rectangle at the origin with its own size, using
        // the system default text hint and the options chosen by the factory.
        _page.Draw(graphics, new RectangleF(PointF.Empty, _page.Size), TextRenderingHint.SystemDefault, 1, 1, _options);
      }
    }

    #endregion

    #region IOrientedPageView

    /// <inheritdoc />
    public Orientation? Orientation =>
      _page.Orientation != GrapeCity.QuaveRen.Document.Section.PageOrientation.Auto
        ? _page.Orientation == GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape
          ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape
          : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait
        : (Orientation?) null;

    #endregion
  }
}
