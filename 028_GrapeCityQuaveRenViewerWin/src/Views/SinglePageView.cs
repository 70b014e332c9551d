/*
 * Shows one document page at a time in a scrolling control. It computes a zoom from the fit mode
 * and client size, places the page inside the margins (centered when there is room), and paints
 * the paper, shadow, border, page content, annotation layer and search highlights through a single
 * zoom-and-translate transform. The constructor subscribes to view model changes and routes each
 * one to layout, cursor, background, scroll or repaint work. It also registers input behaviors,
 * each gated on the mouse mode and annotation state. Layout runs through RecalcLayout: when
 * RecalcZoom changes the zoom it stops there, leaving RecalcBounds to the Zoom subscription. All
 * subscriptions live in one collection that is disposed with the control.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;
using Cursor=System.Windows.Forms.Cursor;
using Cursors=System.Windows.Forms.Cursors;
using Image=System.Drawing.Image;
using Point=System.Drawing.Point;
using Size=System.Drawing.Size;
using Color=System.Drawing.Color;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  /// <summary>
  /// The single page control.
  /// </summary>
  internal sealed class SinglePageView : BehavioralView
  {
    #region Constant values.

    /// <summary>
    /// The page shadow width.
    /// </summary>
    private const float ShadowWidth = 4;

    /// <summary>
    /// The page shadow color.
    /// </summary>
    private static readonly Color ShadowColor = Color.FromArgb(64, 0, 0, 0);

    /// <summary>
    /// The page border color.
    /// </summary>
    private static readonly Color PageBorderColor = Color.Black;

    #endregion

    /// <summary>
    /// Source of page, zoom, margin, mode and color state; every listener, behavior and paint step
    /// reads from it.
    /// </summary>
    private readonly SinglePageViewModel _viewModel;
    
    /// <summary>
    /// Page rectangle in control pixels at the current zoom, with margins and centering applied but
    /// scroll not applied; only RecalcBounds writes it, and paint and hit testing add
    /// ScrollPosition afterwards.
    /// </summary>
    private RectangleF _pageBounds;
    /// <summary>
    /// Total scrollable extent, which is the zoomed page plus horizontal and vertical margins;
    /// ScrollableArea exposes it.
    /// </summary>
    private Size _viewAreaSize;
    /// <summary>
    /// Holds every subscription made in the constructor so that Dispose can end them together.
    /// </summary>
    private readonly DisposablesCollection _listeners = new DisposablesCollection();
    /// <summary>
    /// Overlay for the current page's annotation layer; it is rebuilt on each AnnotationLayer
    /// change, and while it is null no annotations are painted.
    /// </summary>
    private IGraphicsRenderer _annotationsView;
    /// <summary>
    /// Renderer for the document's annotations, replaced whenever Document changes; the
    /// AnnotationLayer handler uses it to get the current page view.
    /// </summary>
    private IDocumentRenderer _annoRender;

    public Rectangle PageBounds
    {
      // Each float is truncated, for example X 12.7 becomes 12 and Width 600.9 becomes 600; scroll
      // offset is not included.
      get { return new Rectangle((int)_pageBounds.X, (int)_pageBounds.Y, (int)_pageBounds.Width, (int)_pageBounds.Height); }
    }

    public SinglePageView(IApplicationContext context, SinglePageViewModel viewModel)
    {
      if (context == null)
        throw new ArgumentNullException(nameof(context));

      SetStyle(ControlStyles.Selectable, true);
      _viewModel = viewModel;

      // Each Listen/Observe call returns a disposable, and all of them go into _listeners so they
      // end with the control.
      _listeners.Add(
        viewModel.Listen(m => m.ViewType, () =>
        {
          // Hiding the control here leads to OnVisibleChanged, which redoes layout when the bounds
          // need it.
          Visible = (_viewModel).ViewType == ViewType.SinglePage;
          Invalidate();
        }),
        viewModel.Listen(m => m.ZoomMode, () => RecalcZoom()),
        viewModel.Listen(m => m.PageView, () =>
        {
          RecalcLayout();
          // Scroll returns to the origin only when the model asks for repositioning; otherwise a
          // page change keeps the current scroll offset.
          if (viewModel.RepositionPage)
            ResetScroll();
        }),
        viewModel.Listen(m => m.Margin, RecalcLayout),
        viewModel.Listen(m => m.Zoom, RecalcBounds),
        viewModel.Listen(m => m.Document, () =>
        {
          _annoRender = (_viewModel).Document.AnnotationsDocument.CreateAnnotationsRenderer();
        }),
        viewModel.Listen(m => m.MouseMode, () => base.Cursor = GetModeCursor((_viewModel).MouseMode)),
        viewModel.Listen(m => m.AnnotationLayer, () =>
        {
          // The old overlay is cleared first so that no stale annotations are painted when the
          // index is negative or the page cannot be rendered.
          _annotationsView = null;
          // The loop body runs at most once; the breaks serve only as early exits.
          while (_annoRender != null)
          {
            if (_viewModel.CurrentPageIndex < 0)
              break;
            var page = _annoRender.RenderPage(_viewModel.CurrentPageIndex) as GraphicsPageView;
            if (page != null)
            {
              _annotationsView = new AnnotationsLayerView(_viewModel.AnnotationLayer, page, true);
            }
            break;
          }

          base.Invalidate();
        }),
        viewModel.Listen(_ => this.Invalidate()),
        viewModel.ListenCollection(m => m.Highlight, (NotifyCollectionChangedEventArgs args) => this.Invalidate()),
        viewModel.Observe(m => m.ScrollArea, null, ScrollTo),
        ObservePageChanges(viewModel),
        viewModel.Listen(m => m.PagesBackColor, SetBackColor),
        viewModel.Listen(m => m.ScrollbarEnabled, () =>
        {
          ScrollsVisible = _viewModel.ScrollbarEnabled;
        })
     );

      SetBackColor();
      // The view model works with positive offsets while ScrollPosition holds their negation; for
      // example, ScrollPosition (0,-120) is reported as (0,120). The setter truncates the
      // fractional part.
      _viewModel.SetScrollPositionGetter(() => new GrapeCity.Viewer.Common.Point(-ScrollPosition.X, -ScrollPosition.Y));
      _viewModel.SetScrollPositionSetter(point => ScrollPosition = new Point((int)-point.X, (int)-point.Y));
      base.Cursor = Cursors.Arrow;
      // The ViewType listener reacts only to later changes, so the initial visibility is set
      // directly.
      Visible = _viewModel.ViewType == ViewType.SinglePage;

      this.Behavior.Add(new ChangeViewTypeBehavior(() =>
      {
        // Double-click style view switching is ignored while the model disables behaviors.
        if (_viewModel.AreBehaviorsEnabled)
          ChangeViewType();
      }));
      this.Behavior.Add(new DocumentBehavior(this, _viewModel.ActionHandler, _viewModel.PickModels, this.Behavior));
      this.Behavior.Add(new ZoomBehavior(() => Zoom, (zoom, center) =>
      {
        if (_viewModel.AreBehaviorsEnabled && _viewModel.IsActive)
          ZoomAtCenter(zoom, center);
      }));
      Behavior.Add(
        new NavigationBehavior(
                            () => new Rectangle(ScrollPosition, ScrollableArea),
                            point => ScrollPosition = point));

      // Annotation actions apply only in Pointer or Text mode.
      this.Behavior.Add(new WinAnnotationsActionsBehavior(this, _viewModel.PickModels,
                                                                () => _viewModel.MouseMode == MouseMode.Pointer || _viewModel.MouseMode == MouseMode.Text,
                                                                viewModel, this.Behavior));

      this.Behavior.Add(new AnnotationsResizeBehavior(() =>
                                                      {
                                                        // Resizing needs Pointer or Text mode, no annotation
                                                        // kind chosen for creation, and a non-empty
                                                        // selection.
                                                        return (_viewModel.MouseMode == MouseMode.Pointer || _viewModel.MouseMode == MouseMode.Text) && _viewModel.Annotations?.Book != null &&
                                                               _viewModel.AnnotationKind == AnnotationKind.None &&
                                                               !_viewModel.Annotations.Book.Selection.IsEmpty;
                                                      }, () => _viewModel.AnnotationLayer, 
                                                      _viewModel.PickModels, this, this.Behavior));

      this.Behavior.Add(new AnnotationsMoveBehavior(() =>
                                                    {
                                                      // Moving needs the same modes and no creation kind,
                                                      // plus at least one annotation; the selection getter
                                                      // is read lazily when a move starts.
                                                      return (_viewModel.MouseMode == MouseMode.Pointer ||
                                                              _viewModel.MouseMode == MouseMode.Text)
                                                             && _viewModel.Annotations != null &&
                                                             _viewModel.Annotations.Book != null &&
                                                             _viewModel.AnnotationKind == AnnotationKind.None &&
                                                             _viewModel.Annotations.Count > 0;
                                                    }, 
                                                    () => _viewModel.AnnotationLayer,
                                                    () => _viewModel.Annotations.Book.Selection.Items, this, _viewModel.PickModels, this.Behavior, _viewModel));

      Behavior.Add(
        new AnnotationCreationBehavior(() =>
                                       {
                                         // Creation is also allowed in Rotate mode; the last
                                         // delegate returns false in Rotate mode and true in the
                                         // other two.
                                         return (_viewModel.MouseMode == MouseMode.Pointer || _viewModel.MouseMode == MouseMode.Text || _viewModel.MouseMode == MouseMode.Rotate) &&
                                                _viewModel.AnnotationKind != AnnotationKind.None;
                                       }, this, _viewModel.PickModels, this.Behavior, () => _viewModel.MouseMode != MouseMode.Rotate));


      this.Behavior.Add(new AnnotationSingleSelectionBehavior(() =>
                                                              {
                                                                // Single selection works only when no creation kind
                                                                // is chosen, so clicks create annotations rather
                                                                // than select them while a kind is active.
                                                                if ((_viewModel.MouseMode == MouseMode.Pointer || _viewModel.MouseMode == MouseMode.Text) && _viewModel.AnnotationKind == AnnotationKind.None)
                                                                  return true;
                                                                return false;
                                                              }, this, _viewModel.PickModels, _viewModel));


      // Text mode selects text to copy, Rotate mode drives the snapshot rectangle, and Pointer
      // mode pans with the Hand2 cursor.
      this.Behavior.Add(new CopySelectBehavior(() => _viewModel.MouseMode == MouseMode.Text, this,
                                                     _viewModel.PickModels, this.Behavior));
      this.Behavior.Add(new SnapshotModeBehavior(() => _viewModel.MouseMode == MouseMode.Rotate, this, this.Behavior));
      this.Behavior.Add(new PanModeBehavior(() => _viewModel.MouseMode == MouseMode.Pointer, this, this.Behavior) { Cursor = Hand2 });

      Behavior.Add(new PageTurningTouchBehavior(
          () =>
          {
            // Stops at the first page: an index of 0 does not go below zero.
            if (_viewModel.CurrentPageIndex > 0 && _viewModel.IsActive)
              _viewModel.CurrentPageIndex--;
          },
          () =>
          {
            // Stops at the last page, which is PageCount - 1; both directions act only while the
            // view is active.
            if (_viewModel.CurrentPageIndex < _viewModel.Document.PageCount - 1 && _viewModel.IsActive)
              _viewModel.CurrentPageIndex++;
          },
          () => _viewModel.ScrollbarEnabled && (_viewModel.MouseMode == MouseMode.Pointer),
          this,
          this.Behavior
          ));

    }

    private void SetBackColor()
    {
      // Any alpha below 255, for example A = 0 or A = 128, selects the system AppWorkspace color;
      // only an opaque color is used as given. The pad color follows the same choice.
      var pagesColor = _viewModel.PagesBackColor;
      bool isWorkspace = pagesColor.A < 255;
      BackColor = isWorkspace ? SystemColors.AppWorkspace : _viewModel.PagesBackColor.ToSystem();
      PadBackColor = BackColor;
      Invalidate();
    }

    private void ScrollTo(Rect rc)
    {
      // oldScroll is the page's on-screen rectangle. TranslatePageToScreen already adds the page
      // origin and scroll, so subtracting oldScroll.Location turns the item into coordinates
      // relative to the page, which ScrollIntoView shifts back.
      var oldScroll = _pageBounds.ToRect().Offset(ScrollPosition.ToPoint());
      var itemInPage = TranslatePageToScreen(rc).ToRect();
      var itemInView = itemInPage.Offset(-oldScroll.Location);
      ScrollIntoView(this, oldScroll, itemInView);
    }

    private void ResetScroll()
    {
      ScrollPosition = Point.Empty;
    }

    /// <summary>
    /// Scrolls the item into view.
    /// </summary>
    /// <param name="view">The view.</param>
    /// <param name="pageRect">The page rect.</param>
    /// <param name="itemRect">The item rect.</param>
    internal static void ScrollIntoView(ScrollableView view, Rect pageRect, Rect itemRect)
    {
      // The item is moved to screen space and clipped to the page, and the safe area is the
      // display size at the origin. Nothing scrolls when the clipped item is fully visible or does
      // not overlap the page.
      Rect itemOnScreen = itemRect.Offset(pageRect.Location);

      //make sure item is visible
      Rect intersect = itemOnScreen.Intersect(pageRect);
      Rect currentArea = intersect;
      Rect safeArea = new Rectangle(Point.Empty, view.DisplayRectangle.Size).ToRect();

      if (safeArea.Contains(currentArea) || currentArea.IsEmpty)
        return;

      double offsetY = 0, offsetX = 0;

      // With a safe width of 800, an item spanning Left 100 to Right 900 (width 800 >= 800) aligns
      // its left edge, giving offsetX = 100; an item spanning 700 to 900 aligns its right edge,
      // giving 900 - 800 = 100.
      if (currentArea.Left < safeArea.Left || currentArea.Width >= safeArea.Width)
        offsetX = currentArea.Left - safeArea.Left;
      else if (currentArea.Right > safeArea.Right)
        offsetX = currentArea.Right - safeArea.Right;

      if (safeArea.Top > currentArea.Top || currentArea.Height >= safeArea.Height)
        offsetY = currentArea.Top - safeArea.Top;
      else if (currentArea.Bottom > safeArea.Bottom)
        offsetY = currentArea.Bottom - safeArea.Bottom;

      // Offsets are truncated to whole pixels before being subtracted from the scroll position.
      view.ScrollPosition -= new Size((int)offsetX, (int)offsetY);
    }

    private IDisposable ObservePageChanges(SinglePageViewModel model)
    {
      // The latch starts closed so that invalidations raised while the subscriptions are being set
      // up are ignored; it opens once Observe returns.
      bool invalidateLatched = true;
      var latchedInvalidate = new Action<Rect>((Rect rect) =>
      {
        if (invalidateLatched)
          return;
        // The repaint area is grown on every side by ceil(Zoom) + 2 pixels to cover strokes and
        // rounding; at Zoom 1.5 that is 2 + 2 = 4 pixels.
        var rectToInvalidate = System.Drawing.Rectangle.Inflate(TranslatePageToScreen(rect), 
                                                                (int)Math.Ceiling(1 * Zoom) + 2, 
                                                                (int)Math.Ceiling(1 * Zoom) + 2);
        this.Invalidate(rectToInvalidate);
      });
      var latchedInvalidateWithInflate = new Action<Rect>((Rect rect) =>
      {
        // Adorner bounds are widened by 0.5 / 6, about 0.083 page units per side, before
        // translation.
        const double adornerBorderWidth = 0.5;
        latchedInvalidate.Invoke(rect.Inflate(adornerBorderWidth / 6.0, adornerBorderWidth / 6.0));
      });

      // When the annotation layer changes, observers are attached to each adorner's InnerBounds
      // and to each item's PaintBounds, with the same handler passed in both callback positions.
      // An InternalsUpdate change repaints the item's current PaintBounds whatever the new value
      // is.
      var disposable = model.Observe(
        m => m.AnnotationLayer,
        layer => Many(
          layer.Observe(l => l.Adorners, adorners => adorners.ObserveList(adorner => adorner.Observe(a => a.InnerBounds, latchedInvalidateWithInflate, latchedInvalidateWithInflate))),
          layer.Observe(l => l.Items, items => items.ObserveList(adorner => Many(
            adorner.Observe(a => a.PaintBounds, latchedInvalidate, latchedInvalidate),
            adorner.Observe(a=>a.InternalsUpdate, null, (a)=>latchedInvalidate(adorner.PaintBounds)))))));

      invalidateLatched = false;

      return disposable;
    }
    
    private static IDisposable Many(params IDisposable[] disposables)
    {
      // Bundles several subscriptions so the nested observers can return a single disposable.
      return DisposablesCollection.From(disposables);
    }

    /// <summary>
    /// Called when dispose occurs.
    /// </summary>
    /// <param name="disposing">If this parameter is true, then managed resources should be disposed, otherwise only unmanaged ones.</param>
    protected override void Dispose(bool disposing)
    {
      // Subscriptions are disposed whatever the value of disposing, before the base control is
      // torn down.
      _listeners.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Gets the page size in inches.
    /// </summary>
    internal override GrapeCity.Viewer.Common.Size PageSizeInInches
    {
      // Returns an empty size when no page view is loaded.
      get { return (_viewModel.PageView?.Size ?? GrapeCity.Viewer.Common.Size.Empty); }
    }

    private void ChangeViewType()
    {
      // For ordinary documents this switches to the continuous view at fit-height. For dashboards
      // it toggles: from best fit to absolute zoom 1 (the Zoom setter switches the mode), and from
      // any other mode to best fit.
      if (!_viewModel.IsDashboard)
      {
        _viewModel.ViewType = ViewType.Continuous;
        _viewModel.ZoomMode = ZoomMode.FitHeight;
      }
      else if (_viewModel.ZoomMode == ZoomMode.FitBestFit)
      {
        Zoom = 1;
      }
      else
      {
        _viewModel.ZoomMode = ZoomMode.FitBestFit;
      }
    }

    public override HitTestInfo HitTest(int x, int y)
    {
      // Converts a control point to page pixels at zoom 1; with page X 50, no scroll and zoom 2, x
      // = 150 gives (150 - 50) / 2 = 50. Point.Ceiling rounds fractions up.
      var pageBounds = _pageBounds;
      pageBounds.Offset(ScrollPosition);
      float rationZoom = (float) (_viewModel.Zoom);
      float xcoord = (x - pageBounds.X) / rationZoom;
      float ycoord = (y - pageBounds.Y) / rationZoom;
      return new HitTestInfo(_viewModel.CurrentPageIndex, Point.Ceiling(new PointF(xcoord, ycoord)));
    }

    /// <summary>
    /// Resets the mouse cursor.
    /// </summary>
    protected override void ResetMouseCursor()
    {
      // The cursor always follows the current mouse mode.
      Cursor = GetModeCursor(_viewModel.MouseMode);
    }

    internal override MouseMode MouseMode
    {
      get { return _viewModel.MouseMode; }
    }

    protected override bool IsActive
    {
      get { return _viewModel.IsActive; }
    }

    protected override Size ScrollableArea
    {
      get { return _viewAreaSize; }
    }

    internal override bool IsPagedScrolling => false;

    /// <summary>
    /// Translates the page to screen.
    /// </summary>
    /// <param name="pageArea">The page area.</param>
    /// <returns>The area on screen.</returns>
    private Rectangle TranslatePageToScreen(Rect pageArea)
    {
      // Page units are multiplied by the screen resolution and then by Zoom, and offset by the
      // page origin plus scroll. For example, a rectangle at (1,1) of size 2×1 at 96 dpi and zoom
      // 2 becomes (192,192) of size 384×192 before the offset. The result is inflated by 1 and
      // rounded outward.
      var translation = (_pageBounds.Location + new Size(ScrollPosition)).ToPoint(); //scroll position not included in page bounds
      var resolution = GraphicsPageView.ScreenResolution;
      var scaledRect = pageArea.Scale(resolution.X, resolution.Y);
      var zoomedRect = scaledRect.Scale(Zoom).Offset(translation);
      return Rectangle.Ceiling(zoomedRect.Inflate(1, 1).ToSystem());
    }

    /// <summary>
    /// Handles paint event (overridden).
    /// </summary>
    /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        // Any exception thrown during painting goes to the view model instead of escaping the
        // paint handler.
        OnPaintImpl(e);
      }
      catch (Exception ex)
      {
        _viewModel.HandleError(ex);
      }
    }

    /// <summary>
    /// Called when paint event occurs.
    /// </summary>
    /// <param name="e">Event data.</param>
    private void OnPaintImpl(PaintEventArgs e)
    {
      var pageView = _viewModel.PageView;
      // While the wait message is shown nothing is painted here at all.
      if (_viewModel.ShowWaitMessage)
        return;

      // When hidden or when no page is loaded, the whole clip area is filled with the grayed
      // color.
      if (!this.Visible || pageView == null)
      {
        RenderInactive(e);
        return;
      }

      Graphics graphics = e.Graphics;
      // The state is saved so that the transform and clip can be undone before the inactive
      // overlay and snapshot drawing, which use control coordinates.
      GraphicsState state = graphics.Save();
      RectangleF bounds = _pageBounds;
      bounds.Offset(ScrollPosition);
      // Scales by Zoom and translates to the scrolled page origin plus the display rectangle
      // offset, so everything below draws in page pixels at zoom 1.
      Matrix matrix = new Matrix(Zoom, 0, 0, Zoom,
        bounds.X + this.DisplayRectangle.X, bounds.Y + this.DisplayRectangle.Y);
      graphics.Transform = matrix;

      var screenResolution = GraphicsPageView.ScreenResolution;
      var pageSize = pageView.Size.Scale(screenResolution.X, screenResolution.Y);
      var pageArea = CalculatePageArea(pageSize);
      using (SolidBrush paperBrush = new SolidBrush(_viewModel.PaperColor.ToSystem()))
      {
        using (SolidBrush shadowBrush = new SolidBrush(ShadowColor))
        {
          using (Pen borderPen = new Pen(PageBorderColor))
          {
            // The shadow is drawn first, then the paper, then the border on top; the dashboard
            // flag suppresses shadow and border.
            DrawPageShadows(_viewModel.IsDashboard, graphics, shadowBrush, pageArea);
            DrawPaperArea(graphics, paperBrush, pageArea);
            DrawPageBorders(_viewModel.IsDashboard, graphics, borderPen, pageArea);
          }
        }
      }

      // The clip is set after the shadow and border so they stay visible, while content,
      // annotations and highlights cannot spill past the page.
      graphics.IntersectClip(pageArea);
      try
      {
        ((IGraphicsRenderer)pageView).Render(graphics);
      }
      catch (Exception ex)
      {
        // A failure in page content is reported here, and annotations and highlights are still
        // painted.
        HandleError(ex);
      }

      if (_annotationsView != null)
      {
        _annotationsView.Render(graphics);
      }

      // Highlights are looked up by the current page index and sized to the page in page units.
      var hlView = new HighlightView(_viewModel.Highlight[_viewModel.CurrentPageIndex], pageView.Size, _viewModel.SearchResultForeColor.ToSystem(), _viewModel.SearchResultBackColor.ToSystem());

      hlView.Render(graphics);
      RenderImpl.RenderPaperBoundaries(graphics, screenResolution, pageView, _viewModel.PaperSize);
      // The state is restored before RenderInactive so that the gray fill uses untransformed clip
      // coordinates.
      graphics.Restore(state);

      if (!_viewModel.IsActive)
        RenderInactive(e);

      // The snapshot rectangle is drawn last, over the page and any inactive fill.
      UpdateSnapshotRectangle(graphics);
    }

    /// <summary>
    /// Calculates the page area based on its size.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <returns>The area.</returns>
    private Rectangle CalculatePageArea(GrapeCity.Viewer.Common.Size size)
    {
      // Both dimensions are floored, so 816.7 × 1056.4 becomes 816 × 1056 at origin (0,0).
      return new Rectangle(Point.Empty,
        new Size(Convert.ToInt32(Math.Floor(size.Width)), Convert.ToInt32(Math.Floor(size.Height))));
    }


    /// <summary>
    /// Draws the shadows.
    /// </summary>
    /// <param name="isDasboard">If dashboard is rendering and no shadows should appear.</param>
    /// <param name="graphics">The graphics.</param>
    /// <param name="shadowBrush">The shadow brush.</param>
    /// <param name="pageArea">The page area.</param>
    private void DrawPageShadows(bool isDasboard, Graphics graphics, SolidBrush shadowBrush, Rectangle pageArea)
    {
      if (isDasboard)
        return;

      // For an 800 × 1000 page the right strip is (800, 4, 4, 996) and the bottom strip is (4,
      // 1000, 800, 4); starting each one 4 pixels in offsets the shadow down and right.
      graphics.FillRectangle(
        shadowBrush,
        new RectangleF(pageArea.Right, pageArea.Y + ShadowWidth, ShadowWidth, pageArea.Height - ShadowWidth));
      graphics.FillRectangle(
        shadowBrush,
        new RectangleF(pageArea.X + ShadowWidth, pageArea.Bottom, pageArea.Width, ShadowWidth));
    }

    /// <summary>
    /// Draws the borders.
    /// </summary>
    /// <param name="isDasboard">If dashboard is rendering and page borders should not appear.</param>
    /// <param name="graphics">The graphics.</param>
    /// <param name="borderPen">The border pen.</param>
    /// <param name="pageArea">The page area.</param>
    private void DrawPageBorders(bool isDasboard, Graphics graphics, Pen borderPen, Rectangle pageArea)
    {
      if (isDasboard)
        return;

      // DrawRectangle with a one-pixel pen covers the pixels on the Right and Bottom edges as
      // well.
      graphics.DrawRectangle(borderPen, pageArea);
    }

    private void DrawPaperArea(Graphics graphics, SolidBrush paperBrush, Rectangle pageArea)
    {
      graphics.FillRectangle(paperBrush, pageArea);
    }

    /// <summary>
    /// Handles the Exception.
    /// </summary>
    /// <param name="ex">The Exception.</param>
    private void HandleError(Exception ex)
    {
      // If HandleErrorImpl itself throws, the original exception is still passed on, again only if
      // no error has been recorded yet.
      try
      {
        HandleErrorImpl(ex);
      }
      catch
      {
        if (!_viewModel.HasError)
          _viewModel.HandleError(ex);
      }
    }

    /// <summary>
    /// Passes the Exception to the view model, describing a DataVisualizerResourceException in more detail.
    /// </summary>
    /// <param name="ex">The Exception.</param>
    private void HandleErrorImpl(Exception ex)
    {
      // Only the first error is reported while the model already holds one.
      if (!_viewModel.HasError)
      {
        var dataVizResEx = ex as DataVisualizerResourceException;
        // A missing data visualizer resource is wrapped with a formatted message naming its type,
        // source and resource, and the original is kept as the inner exception.
        if (dataVizResEx != null)
          _viewModel.HandleError(new Exception(string.Format(Properties.Resources.DataVisualizerResourceNotFound, dataVizResEx.Type, dataVizResEx.Source, dataVizResEx.Resource), dataVizResEx));
        else
          _viewModel.HandleError(ex);
      }
    }

    /// <summary>
    /// Fills the painted area with the grayed area color.
    /// </summary>
    /// <param name="e">Event data.</param>
    private void RenderInactive(PaintEventArgs e)
    {
      using (SolidBrush brush = new SolidBrush(_viewModel.GrayedAreaColor.ToSystem()))
      {
        // Fills only the region being repainted.
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
      }
    }

    /// <summary>
    /// Called when resize occurs.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected override void OnResize(EventArgs e)
    {
      // Client size affects both the fit zoom and the centering, so layout is redone before the
      // base handling runs.
      RecalcLayout();

      base.OnResize(e);
    }

    /// <summary>
    /// Gets or sets the zoom.
    /// </summary>
    private float Zoom
    {
      get { return (float)(_viewModel.Zoom); }
      set
      {
        // The mode is switched to Absolute before the zoom is set so that the ZoomMode listener's
        // RecalcZoom returns early and does not override the value; the Zoom listener then
        // recalculates the bounds.
        _viewModel.ZoomMode = ZoomMode.Absolute;
        _viewModel.Zoom = value;
      }
    }

    /// <summary>
    /// Called when visible occurs.
    /// </summary>
    /// <param name="e">Event data.</param>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      // Layout changes that were skipped while the control was hidden are applied when it shows.
      if (this.NeedToRecalcBounds)
        RecalcLayout();
    }

    /// <summary>
    /// Recalculates the page control bounds (depending on its zoom) on the screen.
    /// </summary>
    private void RecalcBounds()
    {
      if (!NeedToRecalcBounds)
        return;

      var resolution = GraphicsPageView.ScreenResolution;
      var pageView = _viewModel.PageView;
      var pageSize = pageView == null ? GrapeCity.Viewer.Common.Size.Empty : pageView.Size;
      var margin = _viewModel.Margin;
      // An 8.5 × 11 inch page at zoom 1 and 96 dpi gives 816 × 1056; with 20-pixel margins on
      // every side the scrolling size is 856 × 1096.
      var pageAreaSize = (pageSize * Zoom).Scale(resolution.X, resolution.Y).ToSystem();
      var scrollingSize = (pageAreaSize + new SizeF((float)(margin.Horizontal), (float)(margin.Vertical))); //should include both borders (page border + screen border (top - right - bottom - left))

      // Scrollbars are recalculated and the control repainted only when the scrollable extent
      // actually changes.
      if (_viewAreaSize != scrollingSize)
      {
        _viewAreaSize = scrollingSize.ToSize();
        RecalcScrollBars();

        Invalidate();
      }

      var bounds = new RectangleF(new PointF((float)margin.Left, (float)(margin.Top)), pageAreaSize);
      var space = this.DisplayRectangle.Width - scrollingSize.Width;
      // Horizontal centering applies when more than one pixel is spare; a display 1000 wide with a
      // scrolling width of 856 leaves 144, so the page shifts right by 72.
      if (space > 1)
        bounds.Offset(space / 2f, 0);

      var verticalSpace = this.DisplayRectangle.Height - scrollingSize.Height;
      // Vertical centering also requires the model's VerticallyCentered flag.
      var isVerticallyCentered = _viewModel.VerticallyCentered && verticalSpace > 1;
      if (isVerticallyCentered)
        bounds.Offset(0, verticalSpace / 2f);

      _pageBounds = bounds;
    }


    /// <summary>
    /// Gets a value indicating whether need to recalculate bounds.
    /// </summary>
    private bool NeedToRecalcBounds
    {
      get
      {
        // A visible view always recalculates, while a hidden one does so only in the fit modes.
        if (Visible)
          return true;
        return _viewModel.ZoomMode == ZoomMode.FitWidth || _viewModel.ZoomMode == ZoomMode.FitBestFit;
      }
    }

    /// <summary>
    /// Gets a value indicating whether need to recalculate zoom.
    /// </summary>
    private bool NeedToRecalcZoom
    {
      get
      {
        // Zoom is derived only for a visible view in FitWidth or FitBestFit; other modes keep the
        // stored zoom.
        if (!Visible)
          return false;
        return _viewModel.ZoomMode == ZoomMode.FitWidth || _viewModel.ZoomMode == ZoomMode.FitBestFit;
      }
    }

    /// <summary>
    /// Recalcs the zoom.
    /// </summary>
    private bool RecalcZoom()
    {
      if (!NeedToRecalcZoom)
        return false;

      ZoomMode zoomMode = _viewModel.ZoomMode;

      var pageView = _viewModel.PageView;
      if (pageView == null)
        return false;

      var screenResolution = GraphicsPageView.ScreenResolution;
      var pageSize = pageView.Size.Scale(screenResolution.X, screenResolution.Y);
      // Pages under 10 pixels on either side at zoom 1 are skipped to avoid huge ratios.
      if (Math.Min(pageSize.Width, pageSize.Height) < 10)
        return false;

      // One extra pixel is taken off each axis beyond the margins.
      SizeF displaySize = (SizeF)ClientSize - new SizeF((float)(_viewModel.Margin.Horizontal + 1), (float)(_viewModel.Margin.Vertical + 1));
      double zoom;
      switch (zoomMode)
      {
        case ZoomMode.FitWidth:
          // Fit-width reserves room for a vertical scrollbar. With a client width of 1000,
          // horizontal margins of 40 and a 17-pixel scrollbar, 1000 - 41 - 17 = 942, and an
          // 816-pixel page gives a zoom of about 1.154.
          displaySize.Width -= SystemInformation.VerticalScrollBarWidth;
          zoom = displaySize.Width/pageSize.Width;
          break;
        case ZoomMode.FitBestFit:
          zoom = Math.Min(displaySize.Width/pageSize.Width, displaySize.Height/pageSize.Height);
          break;
        default:
          return false;
      }

      // The zoom is clamped to the range 0.1 to 8, and the method returns true only when the
      // stored zoom actually changes.
      zoom = Math.Min(Math.Max(zoom, 0.1), 8);
      if (_viewModel.Zoom != zoom)
      {
        _viewModel.Zoom = zoom;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Recalculates layout.
    /// </summary>
    private void RecalcLayout()
    {
      // A changed zoom triggers RecalcBounds through the Zoom subscription, so it is not called a
      // second time here.
      if (RecalcZoom()) return;

      RecalcBounds();
    }

    /// <summary>
    /// Zooms at the specified center point.
    /// </summary>
    /// <param name="zoom">The zoom.</param>
    /// <param name="center">The center.</param>
    internal void ZoomAtCenter(float zoom, Point center)
    {
      // An empty center, meaning (0,0), zooms without adjusting scroll.
      if (center.IsEmpty)
      {
        Zoom = zoom;
        return;
      }

      // The page point under the center is sampled before and after zooming. If it moves from
      // (100,100) to (60,60) at zoom 2, the scroll position shifts by (-40 × 2, -40 × 2) =
      // (-80,-80) to bring it back under the cursor.
      var before = HitTest(center.X, center.Y);

      Zoom = zoom;

      var after = HitTest(center.X, center.Y);
      var deltaX = after.Point.X - before.Point.X;
      var deltaY = after.Point.Y - before.Point.Y;
      var delta = new Point((int)(deltaX * zoom), (int)(deltaY * zoom));
      Point position = ScrollPosition;
      position.Offset(delta);
      ScrollPosition = position;
    }

    internal void SetZoom(float zoom)
    {
      // Like the Zoom setter, this switches the model to absolute zoom.
      Zoom = zoom;
    }

    internal ViewTypeViewModel GetViewModel()
    {
      return _viewModel;
    }
  }
}
