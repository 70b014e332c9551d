/*
 * Draws a report's laid-out pages onto canvases that a generator supplies, one canvas per output
 * page. Render first adjusts the page settings and builds a target device that carries the page
 * size and margins. It then takes a layout tree, either cached in a LayoutTreeKeeper or freshly
 * built, and walks its pages. Non-paginated output draws each layout page at its own size, clipped
 * and watermarked. Paginated output sends each page through PageController.CombinePages and draws
 * every combined page in one fixed page area. Canvases are wrapped so that delayed content and
 * interactive links are collected while drawing and emitted after the last page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Rendering.Components.Interactivity;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Rendering.Export
{
  /// <summary>
  /// Renders layout tree into IDrawingCanvases using IGenerator.
  /// </summary>
  public sealed class DocumentRenderer
  {
    private readonly IReport _report;
    private readonly IGenerator _generator;

    /// <summary>
    /// Left as the default token by the two-argument constructor, and a default token is never
    /// cancelled, so the per-page check then never throws.
    /// </summary>
    private readonly System.Threading.CancellationToken _cancel;
    /// <summary>
    /// Set only by the progress overload and kept afterwards, so later calls on the same instance
    /// through the other overload still report to it.
    /// </summary>
    private IProgress<ProgressInfo> _progress;

    public DocumentRenderer(IReport report, IGenerator generator)
    {
      _report = report;
      _generator = generator;
    }

    /// <summary>
    /// A renderer that stops at the next page once <paramref name="cancel"/> is cancelled. Layout runs
    /// as the pages are drawn here, so <paramref name="forceLayoutInBackground"/> changes nothing.
    /// </summary>
    public DocumentRenderer(IReport report, IGenerator generator, System.Threading.CancellationToken cancel, bool forceLayoutInBackground = false)
      : this(report, generator)
    {
      _cancel = cancel;
    }

    /// <summary>
    /// Renders as <see cref="Render(TargetDeviceKind, bool, PageControllerSettings, WatermarkSettings, EvalPosition, LayoutTreeKeeper)"/>
    /// and reports each page to <paramref name="progress"/> as it is drawn.
    /// </summary>
    public void Render(TargetDeviceKind target, bool includePageMargins, PageControllerSettings pageSettings, IProgress<ProgressInfo> progress, WatermarkSettings watermark, EvalPosition evalPosition, LayoutTreeKeeper keeper)
    {
      _progress = progress;
      Render(target, includePageMargins, pageSettings, watermark, evalPosition, keeper);
    }

    public void Render(TargetDeviceKind target, bool includePageMargins, PageControllerSettings pageSettings, WatermarkSettings watermark = null, EvalPosition evalPosition = EvalPosition.Bottom, LayoutTreeKeeper keeper = null)
    {
      // A fixed-page report forces pagination. The caller's settings object is changed in place,
      // including the reset of PrintLayoutMode for non-paginated output.
      pageSettings.IsPaginated = pageSettings.IsPaginated || _report.IsFixedPage();
      if (!pageSettings.IsPaginated)
        pageSettings.PrintLayoutMode = default(PrintLayoutMode);

      var pageController = new PageController(pageSettings);
      var targetDevice = CreateTargetDevice(pageSettings, target, includePageMargins);
      // Delayed content is collected only outside booklet mode and only when the generator
      // supports it.
      DelayedContentRenderer delayedContentRenderer =
        pageSettings.PrintLayoutMode != PrintLayoutMode.BookletMode && _generator.IsDelayedContentSupported
          ? new DelayedContentRenderer()
          : null;
      InteractiveLinkRenderer actionRenderer = _generator.InteractivitySupport != InteractivityType.None
          ? new InteractiveLinkRenderer(_generator, pageController)
          : null;

      if (keeper != null)
      {
        // A cached tree is dropped when it was built for the other pagination mode or for an older
        // report version. GetLayoutTree then rebuilds it and stores the new one.
        if (keeper.IsPaginated != pageSettings.IsPaginated || keeper.Version != _report.Version)
        {
          keeper.LayoutTree = null;
          keeper.IsPaginated = pageSettings.IsPaginated;
        }
      }

      // Starts from the target device's page size in twips. SizeToFit replaces it with the
      // override or report page width and height.
      var pageAreaSize = targetDevice.PageInfo == null ? SizeF.Empty : new SizeF((float)targetDevice.PageInfo.Width, (float)targetDevice.PageInfo.Height);
      if (pageSettings.SizeToFit)
      {
        var w = GetPageSizeValue(pageSettings.PageWidth, _report.PageWidth.ToTwips());
        var h = GetPageSizeValue(pageSettings.PageHeight, _report.PageHeight.ToTwips());
        pageAreaSize = new SizeF(w, h);
      }

      // pageNumber is advanced by CombinePages through ref. renderPageNumber counts the
      // combined-page canvases actually created, from 1.
      var pageNumber = 0;
      var renderPageNumber = 1;

      _generator.Init(_report);

      var tree = GetLayoutTree(keeper, targetDevice);

      // With delayed content the pages stay lazy. Otherwise ToList enumerates every page before
      // the first one is drawn.
      var pages = delayedContentRenderer != null ? tree.Pages : tree.Pages.ToList();

      var pageIndex = 0;
      foreach (var page in pages)
      {
        pageIndex++;
        // Cancellation is checked once per layout page and throws. Progress reports the 1-based
        // page index. Keeper cancellation ends the loop without an exception.
        _cancel.ThrowIfCancellationRequested();
        _progress?.Report(new ProgressInfo(pageIndex, false));
        if (keeper != null && keeper.IsCancelled(pageIndex))
          break;

        if (pageSettings.PrintLayoutMode == PrintLayoutMode.BookletMode)
          actionRenderer?.SetBookletPagesCount(pageIndex);
        // A new bookmark service is built for every page, and only when the tree has a metadata
        // dictionary.
        var bkmksvc = tree.MetadataDictionary != null ? new BookmarkService(tree.MetadataDictionary, _report.StartPageNumber) : null;
        var evalMessageInfo = new EvalMessageInfo(tree.EvaluationMessage, includePageMargins, evalPosition);
        if (!pageSettings.IsPaginated)
        {
          // In the non-paginated path, a page before StartPage is skipped.
          if (pageSettings.StartPage > 0 && pageIndex < pageSettings.StartPage)
          {
            continue;
          }

          // Both bounds are inclusive and disabled at zero or below. For example, StartPage 2 and
          // EndPage 3 draw layout pages 2 and 3, then stop at page 4.
          if (pageSettings.EndPage > 0 && pageIndex > pageSettings.EndPage)
          {
            break;
          }

          // A page with no positive width or height ends rendering rather than being skipped.
          if (page.Width <= 0)
          {
            break;
          }

          if (page.Height <= 0)
          {
            break;
          }

          var pageSize = new SizeF(page.Width, page.Height);
          // Canvases here are numbered by layout index, so pages skipped before StartPage still
          // use up numbers.
          var pageCanvas = CreatePageCanvas(pageIndex, pageSize, delayedContentRenderer, actionRenderer);
          using ((IDisposable)pageCanvas)
          {
            // The push/pop pair keeps the clip active while the watermark draws and restores
            // canvas state before the canvas is disposed.
            pageCanvas.PushState();
            pageCanvas.IntersectClip(new RectangleF(PointF.Empty, pageSize));
            Renderer.RenderPage(new GraphicsRenderContext(targetDevice, pageCanvas, _generator.MetricsProvider, _generator.RenderersFactory, bkmksvc, evalMessageInfo, true, true, true), page);
            if (watermark != null)
            {
              watermark.Draw(pageCanvas, new RectangleF(PointF.Empty, pageSize));
            }
            pageCanvas.PopState();
          }
          continue;
        }

        // The flag passed is true once EndPage is reached or the page is the document's last. The
        // full tree.Pages sequence goes along with the current index.
        foreach (PageController.Page p in pageController.CombinePages(_report, pageAreaSize, tree.Pages, pageSettings.EndPage > 0 && pageIndex >= pageSettings.EndPage || page.IsLastInDocument, pageIndex, ref pageNumber))
        {
          var pageCanvas = CreatePageCanvas(renderPageNumber++, pageAreaSize, delayedContentRenderer, actionRenderer);
          using ((IDisposable)pageCanvas)
            Renderer.RenderPages(new GraphicsRenderContext(targetDevice, pageCanvas, _generator.MetricsProvider, _generator.RenderersFactory, bkmksvc, evalMessageInfo, true, true, true), pageAreaSize, p, watermark);
        }
      }
      // Runs after the loop, so delayed content and bookmarks see every drawn page.
      delayedContentRenderer?.RenderDelayedContent(new BookmarkService(tree.MetadataDictionary, _report.StartPageNumber));
      actionRenderer?.RenderBookmarks(tree.MetadataDictionary);
    }

    private TargetDevice CreateTargetDevice(PageControllerSettings pageSettings, TargetDeviceKind target, bool includePageMargins)
    {
      var pageInfo = CreateSupportedPageInfo(pageSettings.SizeToFit, includePageMargins, pageSettings);
      return new TargetDevice(target, _generator.InteractivitySupport, pageInfo, pageSettings.IsPaginated, _generator.ProfessionalEdition);
    }

    private SupportedPageInfo CreateSupportedPageInfo(bool sizeToFit, bool includePageMargins, PageControllerSettings pageSettings)
    {
      // Page sizes are rounded up to whole twips, while margins are truncated.
      var width = (int)Math.Ceiling(GetPageSizeValue(pageSettings.PageWidth, _report.PageWidth.ToTwips()));
      var height = (int)Math.Ceiling(GetPageSizeValue(pageSettings.PageHeight, _report.PageHeight.ToTwips()));
      var leftMargin = (int)GetMarginValue(pageSettings.MarginLeft, _report.LeftMargin.ToTwips());
      var rightMargin = (int)GetMarginValue(pageSettings.MarginRight, _report.RightMargin.ToTwips());
      var topMargin = (int)GetMarginValue(pageSettings.MarginTop, _report.TopMargin.ToTwips());
      var bottomMargin = (int)GetMarginValue(pageSettings.MarginBottom, _report.BottomMargin.ToTwips());

      // Size-to-fit uses the report body width with the page height, keeping only the top and
      // bottom margins.
      if (sizeToFit)
        return new SupportedPageInfo((int)Math.Ceiling(_report.Width.ToTwips()), (int)Math.Ceiling(_report.PageHeight.ToTwips()), 0, topMargin, 0, bottomMargin);

      // Without margins only the content area remains. For example, a 12240-twip page with
      // 1440-twip side margins yields a width of 9360 and zero margins.
      if (!includePageMargins)
        return new SupportedPageInfo(width - leftMargin - rightMargin, height - topMargin - bottomMargin, 0, 0, 0, 0);

      return new SupportedPageInfo(width, height, leftMargin, topMargin, rightMargin, bottomMargin);
    }

    /// <summary>
    /// An override wins only if it converts to a valid, strictly positive Length. For example,
    /// "0in" falls back to the report value.
    /// </summary>
    private static float GetPageSizeValue(string overloadValue, float reportValue)
    {
      if (overloadValue != null)
      {
        var lengthValue = (Length)overloadValue;
        if (lengthValue.IsValid && lengthValue > Length.Zero)
        {
          return lengthValue.ToTwips();
        }
      }

      return reportValue;
    }

    /// <summary>
    /// Unlike page sizes, zero is accepted, so "0in" really removes a margin.
    /// </summary>
    private static float GetMarginValue(string overloadValue, float reportValue)
    {
      if (overloadValue != null)
      {
        var lengthValue = (Length)overloadValue;
        if (lengthValue.IsValid && lengthValue >= Length.Zero)
        {
          return lengthValue.ToTwips();
        }
      }

      return reportValue;
    }

    private ILayoutTree GetLayoutTree(LayoutTreeKeeper keeper, TargetDevice targetDevice)
    {
      // A cached tree is returned without rebuilding or checking it; Render has already cleared
      // stale ones.
      var tree = keeper?.LayoutTree;

      if (tree != null)
        return tree;

      // The callback keeps layout going until the keeper reports the last laid-out page as
      // cancelled. Without a keeper it always continues.
      var reportLayout = ((ILayoutEngineFactory)_report.GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine()
        .BuildReportLayout(new LayoutInfo(_report, targetDevice, _generator.MetricsProvider,
            s => keeper == null || !keeper.IsCancelled(s.LastPage)));
      // Pages are forced in the background with no cancellation token and memoized, so enumerating
      // tree.Pages again, as both the loop and CombinePages do, reuses the laid-out pages.
      var memoizedPages = reportLayout.Pages.ForceInBackground(System.Threading.CancellationToken.None).Memoize();

      tree = new LayoutTree(reportLayout, memoizedPages);

      if (keeper != null)
      {
        keeper.LayoutTree = tree;
        // The version is recorded so that Render can detect a stale cached tree on the next call.
        keeper.Version = _report.Version;
      }

      return tree;
    }

    private IDrawingCanvas CreatePageCanvas(int pageNumber,
      SizeF pageArea,
      DelayedContentRenderer delayedContentRenderer,
      InteractiveLinkRenderer actionRenderer)
    {
      // The generator's page canvas is wrapped together with the two renderers, either of which
      // may be null.
      return new ActionTrackingCanvas(
        _generator.NewPage(pageNumber, new SizeF(pageArea.Width, pageArea.Height)),
        delayedContentRenderer, actionRenderer);
    }

    /// <summary>
    /// Layout tree keeps pages layout.
    /// </summary>
    private class LayoutTree : ILayoutTree, IDisposable
    {
      /// <summary>
      /// Only Pages, MetadataDictionary and EvaluationMessage are usable. The indexer, PageCount
      /// and MasterReport throw InvalidOperationException.
      /// </summary>
      private readonly IReportLayout _reportLayout;

      public LayoutTree(IReportLayout reportLayout, IEnumerable<ILayoutPage> pages)
      {
        _reportLayout = reportLayout;
        Pages = pages;
      }

      public void Dispose()
      {
        // Disposing the tree disposes the report layout it wraps. Render itself does not call
        // this, since the tree may stay cached in the keeper.
        _reportLayout.Dispose();
      }

      public IEnumerable<ILayoutPage> Pages { get; }

      public IMetadataDictionary MetadataDictionary => _reportLayout.MetadataDictionary;

      public IReport MasterReport => throw new InvalidOperationException();

      public ILayoutPage this[int index] => throw new InvalidOperationException();

      public int PageCount => throw new InvalidOperationException();

      public string EvaluationMessage => _reportLayout.EvaluationMessage;
    }
  }
}
