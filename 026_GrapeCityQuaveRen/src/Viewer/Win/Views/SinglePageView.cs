/*
 * Draws one document page inside a scrollable control, with margins, a drop shadow, annotations
 * and search highlights, and keeps it in step with a view model. The constructor subscribes to
 * view-model changes. Zoom-mode, page and margin changes go through RecalcLayout, which first
 * tries to compute a fit zoom; a changed Zoom then reaches RecalcBounds through its own listener.
 * The computed _pageBounds and _viewAreaSize feed scrolling, hit testing, page-to-screen
 * translation and painting. Mouse and touch input is handled by a stack of behaviors whose enable
 * predicates read the view model's mouse mode and annotation kind on each call. All subscriptions
 * are held in _listeners and released in Dispose.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;
using JetBrains.Annotations;
using Action = System.Action;
using Color = System.Drawing.Color;
using Margin = GrapeCity.Viewer.Common.Margin;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;
using Rect = GrapeCity.Viewer.Common.Rect;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    internal sealed class SinglePageView : BehavioralView
    {
        /// <summary>
        /// Source of the page, zoom, margins, colors, mouse mode and annotations; the view also
        /// writes ViewType, ZoomMode, Zoom and CurrentPageIndex back to it.
        /// </summary>
        [NotNull]private readonly SinglePageViewModel _viewModel;
        /// <summary>
        /// Black at alpha 64 of 255, so the shadow strips darken the background beneath them rather
        /// than cover it.
        /// </summary>
        private static readonly Color ShadowColor = Color.FromArgb(64, 0, 0, 0);
        private static readonly Color PageBorderColor = Color.Black;
        /// <summary>
        /// Drawn under the zoom transform, so the shadow width grows and shrinks with the zoom.
        /// </summary>
        private const float ShadowWidth = 4.0f;
        /// <summary>
        /// Page rectangle in control pixels before scrolling: margin offset plus any centering, set
        /// by RecalcBounds. Readers add ScrollPosition to get its current on-screen place.
        /// </summary>
        private RectangleF _pageBounds = RectangleF.Empty;
        /// <summary>
        /// Zoomed page size in pixels plus margins; ScrollableArea returns it, so it sets the
        /// scroll range.
        /// </summary>
        private System.Drawing.Size _viewAreaSize = System.Drawing.Size.Empty;
        /// <summary>
        /// Annotation layer view for the current page; stays null when there is no renderer, no
        /// current page or no graphics page view, and then painting skips annotations.
        /// </summary>
        private IGraphicsRenderer _annotationsView;
        [NotNull] private readonly DisposablesCollection _listeners = new DisposablesCollection();
        private IDocumentRenderer _annoRender;

        public SinglePageView([NotNull] IApplicationContext context, [NotNull] SinglePageViewModel viewModel)
        {
            // Only context is null-checked; viewModel is stored as given.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            SetStyle(ControlStyles.Selectable, true);

            _viewModel = viewModel;

            // All subscriptions are combined into one disposable, so Dispose tears them down
            // together.
            _listeners.Add(
                Many(
                    viewModel.Listen(m => m.ViewType, () =>
                    {
                        // Only the single-page view type shows this control, and Visible in turn
                        // gates NeedToRecalcZoom and NeedToRecalcBounds.
                        Visible = _viewModel.ViewType == ViewType.SinglePage;
                        Invalidate();
                    }),
                    viewModel.Listen(m => m.ZoomMode, () => { RecalcZoom(); }),

                    viewModel.Listen(m => m.PageView, () =>
                    {
                        RecalcLayout();


                        // The scroll offset is reset to the top-left only when the view model asks
                        // for it; otherwise the offset carries over to the new page.
                        if (viewModel.RepositionPage)
                        {
                            ResetScroll();
                        }
                    }),
                    viewModel.Listen(m => m.Margin, RecalcLayout),
                    viewModel.Listen(m => m.Zoom, RecalcBounds),
                    viewModel.Listen(m => m.Document, () =>
                    {
                        // A new renderer is made for each document; the layer view built from it
                        // is rebuilt only when AnnotationLayer next changes.
                        _annoRender = _viewModel.Document.AnnotationsDocument.CreateAnnotationsRenderer();
                    }),
                    viewModel.Listen(m => m.MouseMode, () => { Cursor = GetModeCursor(viewModel.MouseMode); }),

                    viewModel.Listen(m => m.AnnotationLayer, () =>
                    {
                        _annotationsView = null;
                        // A negative CurrentPageIndex means no current page, so the layer view
                        // stays null.
                        if (_annoRender != null && viewModel.CurrentPageIndex >= 0)
                        {
                            var pageView = _annoRender.RenderPage(viewModel.CurrentPageIndex) as GraphicsPageView;
                            if (pageView != null)
                            {
                                _annotationsView = new AnnotationsLayerView(viewModel.AnnotationLayer, pageView, true);
                            }
                        }

                        Invalidate();
                    }),
                    viewModel.Listen(_ => Invalidate()),
                    viewModel.ListenCollection(m => m.Highlight, args => Invalidate()),

                    viewModel.Observe(m => m.ScrollArea, null, ScrollTo),

                    ObservePageChanges(viewModel),

                    viewModel.Listen(m => m.PagesBackColor, SetBackColor),

                    viewModel.Listen(m => m.ScrollbarEnabled,
                        () => { ScrollsVisible = viewModel.ScrollbarEnabled; })
                    ));

            SetBackColor();

            // The view model works with positive scroll offsets, while ScrollPosition holds them
            // negated, so both accessors flip the sign: a ScrollPosition of (-120, -40) is
            // reported as (120, 40). The setter truncates fractions toward zero.
            _viewModel.SetScrollPositionGetter(() => new Point(-ScrollPosition.X, -ScrollPosition.Y));
            _viewModel.SetScrollPositionSetter(point => ScrollPosition = new System.Drawing.Point((int)-point.X, (int)-point.Y));

            Cursor = Cursors.Arrow;
            // Initial visibility follows the same rule as the ViewType listener.
            Visible = _viewModel.ViewType == ViewType.SinglePage;

            // Each behavior gets predicates or callbacks that read the view model when invoked, so
            // mode changes take effect without registering behaviors again.
            Behavior.Add(
            new ChangeViewTypeBehavior(
                () =>
                {
                    // Going to the multi-page view is ignored while behaviors are disabled.
                    if (_viewModel.AreBehaviorsEnabled)
                        ChangeViewType();
                }));

            Behavior.Add(new DocumentBehavior(this, _viewModel.ActionHandler, _viewModel.PickModels, Behavior));

            Behavior.Add(
                new ZoomBehavior(
                    () => Zoom,
                    (zoom, center) =>
                    {
                        // Zoom gestures apply only while the view is active and behaviors are
                        // enabled.
                        if (_viewModel.AreBehaviorsEnabled && _viewModel.IsActive)
                            ZoomAtCenter(zoom, center);
                    }));

            // Navigation sees the scroll position and the scrollable size as one rectangle and
            // moves by setting ScrollPosition directly.
            Behavior.Add(
                new NavigationBehavior(
                    () => new Rectangle(ScrollPosition, ScrollableArea),
                    point =>
                    {
                        ScrollPosition = point;
                    }));

            Behavior.Add(new WinAnnotationsActionsBehavior(this, _viewModel.PickModels, () => _viewModel.MouseMode == MouseMode.Pan || _viewModel.MouseMode == MouseMode.CopySelect, viewModel, Behavior));

            Behavior.Add(new AnnotationsResizeBehavior(
                () =>
                {
                    // Resize handles work only in Pan or CopySelect mode, with no annotation kind
                    // chosen for creation, and only while the selection is non-empty.
                    if ((_viewModel.MouseMode == MouseMode.Pan || _viewModel.MouseMode == MouseMode.CopySelect) &&
                        _viewModel.Annotations != null && _viewModel.Annotations.Book != null &&
                        _viewModel.AnnotationKind == AnnotationKind.None)
                        return !_viewModel.Annotations.Book.Selection.IsEmpty;
                    return false;
                },
                () => _viewModel.AnnotationLayer,
                _viewModel.PickModels,
                this, Behavior));

            Behavior.Add(new AnnotationsMoveBehavior(
                () =>
                {
                    // Same mode conditions as resizing, but moving is enabled whenever any
                    // annotation exists.
                    if ((_viewModel.MouseMode == MouseMode.Pan || _viewModel.MouseMode == MouseMode.CopySelect) &&
                        _viewModel.Annotations != null && _viewModel.Annotations.Book != null &&
                        _viewModel.AnnotationKind == AnnotationKind.None)
                        return _viewModel.Annotations.Count > 0;
                    return false;
                },
                () => _viewModel.AnnotationLayer, () => _viewModel.Annotations.Book.Selection.Items, this, _viewModel.PickModels, Behavior, _viewModel));

            // Creation needs a chosen annotation kind in Pan, CopySelect or Snapshot mode; the
            // last predicate is false in Snapshot mode.
            Behavior.Add(new AnnotationCreationBehavior(
                () => (_viewModel.MouseMode == MouseMode.Pan || _viewModel.MouseMode == MouseMode.CopySelect ||
                       _viewModel.MouseMode == MouseMode.Snapshot) &&
                      _viewModel.AnnotationKind != AnnotationKind.None, this, _viewModel.PickModels, Behavior, () => _viewModel.MouseMode != MouseMode.Snapshot));

            Behavior.Add(new AnnotationSingleSelectionBehavior(
                () => (_viewModel.MouseMode == MouseMode.Pan || _viewModel.MouseMode == MouseMode.CopySelect)
                 && _viewModel.AnnotationKind == AnnotationKind.None, this, _viewModel.PickModels, _viewModel));

            Behavior.Add(new CopySelectBehavior(() => _viewModel.MouseMode == MouseMode.CopySelect, this, _viewModel.PickModels, Behavior));

            Behavior.Add(new SnapshotModeBehavior(() => _viewModel.MouseMode == MouseMode.Snapshot, this, Behavior));

            Behavior.Add(new PanModeBehavior(() => _viewModel.MouseMode == MouseMode.Pan, this, Behavior) { Cursor = Hand2 });

            // Swipes turn pages: previous stops at index 0, next stops at PageCount - 1, and both
            // need the view to be active. Swiping is enabled only with scrollbars on in Pan mode.
            Behavior.Add(new PageTurningTouchBehavior(() =>
            {
                if (_viewModel.CurrentPageIndex > 0 && _viewModel.IsActive)
                    _viewModel.CurrentPageIndex--;
            }, ()=>
            {
                if (_viewModel.CurrentPageIndex < _viewModel.Document.PageCount - 1 && _viewModel.IsActive)
                    _viewModel.CurrentPageIndex++;
            }, ()=>
            {
                return _viewModel.ScrollbarEnabled && _viewModel.MouseMode == MouseMode.Pan;
            }, this, Behavior));
        }

        private void SetBackColor()
        {
            // Any alpha below 255, even 254, falls back to the system AppWorkspace color instead
            // of a partly transparent back color.
            var transparent = _viewModel.PagesBackColor.A < 255;
            BackColor = transparent ? SystemColors.AppWorkspace : _viewModel.PagesBackColor.ToSystem();
            // The pad area gets the same color, so the region around the page looks seamless.
            PadBackColor = BackColor;
            Invalidate();
        }
        private void ScrollTo(Rect rc)
        {
            // The page's current on-screen rectangle: _pageBounds shifted by the negative scroll
            // offset.
            var scrollOrigin = _pageBounds.ToRect().Offset(ScrollPosition.ToPoint());
            // The target is converted to screen pixels and then made relative to the page origin,
            // which ScrollIntoView adds back.
            var rectToView = TranslatePageToScreen(rc).ToRect().Offset(-scrollOrigin.Location);
            ScrollIntoView(this, scrollOrigin, rectToView);
        }

        private void ResetScroll()
        {
            ScrollPosition = System.Drawing.Point.Empty;
        }

        internal static void ScrollIntoView(ScrollableView view, Rect pageRect, Rect itemRect)
        {
            // The item is moved into viewport coordinates and clipped to the page, so scrolling
            // never aims at area outside the page.
            var pageTarget = itemRect
                .Offset(pageRect.Location)
                .Intersect(pageRect);

            var screenViewPort = new System.Drawing.Rectangle(System.Drawing.Point.Empty, view.DisplayRectangle.Size).ToRect();

            // Nothing moves if the target is already fully visible or lies wholly outside the
            // page.
            if (!screenViewPort.Contains(pageTarget) && !pageTarget.IsEmpty)
            {
                var top = 0.0;
                var left = 0.0;
                // The left edge is aligned when the target starts left of the viewport or is too
                // wide to fit; otherwise the right edge is brought in. Example: viewport width
                // 800, target 700..900 gives left = 100.
                if (screenViewPort.Left > pageTarget.Left || pageTarget.Width >= screenViewPort.Width)
                {
                    left = pageTarget.Left - screenViewPort.Left;
                }
                else if (pageTarget.Right > screenViewPort.Right)
                {
                    left = pageTarget.Right - screenViewPort.Right;
                }

                if (screenViewPort.Top > pageTarget.Top || pageTarget.Height >= screenViewPort.Height)
                {
                    top = pageTarget.Top - screenViewPort.Top;
                }
                else if (pageTarget.Bottom > screenViewPort.Bottom)
                {
                    top = pageTarget.Bottom - screenViewPort.Bottom;
                }

                // Subtracting from the negative ScrollPosition scrolls content by that amount:
                // left = 100 moves the page 100 pixels to the left. Fractions are truncated.
                view.ScrollPosition -= new System.Drawing.Size((int)left, (int)top);
            }
        }

        [NotNull]
        private IDisposable ObservePageChanges([NotNull] SinglePageViewModel model)
        {
            // Starts latched, so any callbacks raised while observers are attached do not
            // invalidate; the latch opens once Observe returns.
            var invalidateLatched = true;
            Action<Rect> latchedInvalidate = rect =>
            {
                if (invalidateLatched) return;

                var paintBounds = TranslatePageToScreen(rect);

                // Grows the repaint region by ceil(zoom) + 2 pixels per side to take in pixels
                // just outside the reported bounds; zoom 1.5 gives 4 pixels.
                paintBounds = Rectangle.Inflate(paintBounds,
                    (int) Math.Ceiling(Zoom) + 2,
                    (int) Math.Ceiling(Zoom) + 2);

                Invalidate(paintBounds);
            };

            // Adorner bounds are widened by 0.5/6, about 0.083 page units, per side before
            // translation.
            Action<Rect> latchedInvalidateWithInflate = r => latchedInvalidate(r.Inflate(0.5 / 6, 0.5 / 6));

            // Re-subscribes whenever the layer changes. Each adorner's InnerBounds and each item's
            // PaintBounds invalidate their own region, and InternalsUpdate invalidates the item's
            // current PaintBounds.
            var result = model.Observe(m => m.AnnotationLayer, layer => Many(
                layer.Observe(l => l.Adorners,
                    adorners => adorners.ObserveList(adorner =>
                        adorner.Observe(a => a.InnerBounds, latchedInvalidateWithInflate, latchedInvalidateWithInflate))),
                layer.Observe(l => l.Items,
                    items => items.ObserveList(adorner => Many(
                        adorner.Observe(a => a.PaintBounds, latchedInvalidate, latchedInvalidate),
                        adorner.Observe(a => a.InternalsUpdate, null,
                            _ => latchedInvalidate(adorner.PaintBounds))))))
            );
            invalidateLatched = false;
            return result;
        }

        private static IDisposable Many(params IDisposable[] disposables)
        {
            return DisposablesCollection.From(disposables);
        }

        protected override void Dispose(bool disposing)
        {
            // Subscriptions are released before base disposal, so no callback reaches a disposed
            // control.
            _listeners.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// With no page view, the size is empty rather than null.
        /// </summary>
        internal override Size PageSizeInInches => _viewModel.PageView?.Size ?? GrapeCity.Viewer.Common.Size.Empty;

        private void ChangeViewType()
        {
            // Switching to multi-page also selects FitGrid zoom.
            _viewModel.ViewType = ViewType.MultiPage;
            _viewModel.ZoomMode = ZoomMode.FitGrid;
        }

        public override HitTestInfo HitTest(int x, int y)
        {
            // Maps a control point to page pixels at zoom 1. With the page at x = 50 after
            // scrolling and zoom 2, x = 250 gives (250 - 50) / 2 = 100; Ceiling turns 100.4 into
            // 101.
            RectangleF rect = _pageBounds;
            rect.Offset(ScrollPosition);

            float zoom = (float)_viewModel.Zoom;

            var hittableX = (x - rect.X) / zoom;
            var hittableY = (y - rect.Y) / zoom;

            // The current page index is returned even when the point falls outside the page.
            return new HitTestInfo(_viewModel.CurrentPageIndex, System.Drawing.Point.Ceiling(new PointF(hittableX, hittableY)));
        }

        protected override void ResetMouseCursor()
        {
            Cursor = GetModeCursor(_viewModel.MouseMode);
        }

        internal override MouseMode MouseMode => _viewModel.MouseMode;

        protected override bool IsActive => _viewModel.IsActive;

        protected override System.Drawing.Size ScrollableArea => _viewAreaSize;

        private System.Drawing.Rectangle TranslatePageToScreen(Rect pageArea)
        {
            // Top-left of the page on screen, including scroll.
            var scrollPoint = (_pageBounds.Location + new System.Drawing.Size(ScrollPosition)).ToPoint();

            PointF resolution = GraphicsPageView.ScreenResolution;
            // Page units are scaled by the screen resolution, then by the zoom, then offset to the
            // page origin. At 96 dpi and zoom 1.5, x = 1 becomes 144 plus the page origin.
            Rect screenArea = pageArea.Scale(resolution.X, resolution.Y); // screen pixels
            screenArea = screenArea.Scale(Zoom);
            screenArea = screenArea.Offset(scrollPoint);

            // Inflating by 1 and taking the ceiling keeps rounding from trimming edge pixels.
            return System.Drawing.Rectangle.Ceiling(screenArea.Inflate(1, 1).ToSystem());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint exceptions go to the view model instead of escaping the paint handler.
            try
            {
                OnPaintImpl(e);
            }
            catch (Exception ex)
            {
                _viewModel.HandleError(ex);
            }
        }

        private void OnPaintImpl(PaintEventArgs e)
        {
            var viewModelPageView = _viewModel.PageView;

            // While the wait message shows, nothing is drawn here.
            if (_viewModel.ShowWaitMessage)
                return;

            // A hidden view or a missing page fills the clip area with the grayed color.
            if (!Visible || viewModelPageView == null)
            {
                RenderInactive(e);
                return;
            }

            Graphics g = e.Graphics;
            // The state is saved so the transform and clip can be undone before the inactive
            // overlay and the snapshot rectangle, which draw in control coordinates.
            System.Drawing.Drawing2D.GraphicsState gstate = g.Save();

            RectangleF rect = _pageBounds;
            rect.Offset(ScrollPosition);
            // Scales by zoom and moves to the page origin plus the display rectangle origin, so
            // later drawing uses page pixels at zoom 1.
            var matrix = new System.Drawing.Drawing2D.Matrix(Zoom, 0, 0, Zoom, rect.X + DisplayRectangle.X, rect.Y + DisplayRectangle.Y);
            g.Transform = matrix;

            PointF resolution = GraphicsPageView.ScreenResolution;

            // Page size in pixels at zoom 1, rounded to whole pixels for the page rectangle.
            var screenSize = viewModelPageView.Size.Scale(resolution.X, resolution.Y);
            Rectangle pageArea = new Rectangle(System.Drawing.Point.Empty, screenSize.ToSystemRound());
            using (SolidBrush brush = new SolidBrush(_viewModel.PaperColor.ToSystem()))
            using (SolidBrush shadowBrush = new SolidBrush(ShadowColor))
            using (Pen borderPen = new Pen(PageBorderColor))
            {
                // draw right shadow
                RectangleF shadowRect = new RectangleF(
                    pageArea.Right, pageArea.Y + ShadowWidth,
                    ShadowWidth, pageArea.Height - ShadowWidth);

                // The right strip starts ShadowWidth below the top and the bottom strip
                // ShadowWidth right of the left edge, which offsets the shadow down and right.
                g.FillRectangle(shadowBrush, shadowRect);

                // draw bottom shadow
                shadowRect = new RectangleF(
                    pageArea.X + ShadowWidth, pageArea.Bottom,
                    pageArea.Width, ShadowWidth);

                g.FillRectangle(shadowBrush, shadowRect);

                // The paper is filled after the shadows and the border is drawn on top.
                g.FillRectangle(brush, pageArea);
                g.DrawRectangle(borderPen, pageArea);
            }

            // clip should be screen size
            g.SetClip(pageArea);

            // A page render failure is handled here, so annotations, highlights and paper
            // boundaries are still drawn.
            try
            {
                ((IGraphicsRenderer)viewModelPageView).Render(g);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

            if (_annotationsView != null)
            {
                _annotationsView.Render(g);
            }

            // Highlights are looked up by the current page index.
            var highlightView = new HighlightView(_viewModel.Highlight[_viewModel.CurrentPageIndex], viewModelPageView.Size, _viewModel.SearchResultForeColor.ToSystem(), _viewModel.SearchResultBackColor.ToSystem());
            highlightView.Render(g);


            RenderImpl.RenderPaperBoundaries(g, resolution, viewModelPageView, _viewModel.PaperSize);

            // From here on, drawing is in untransformed control coordinates.
            g.Restore(gstate);

            // An inactive view is grayed over the finished page.
            if (!_viewModel.IsActive)
            {
                RenderInactive(e);
            }

            UpdateSnapshotRectangle(g);
        }

        private void HandleError(Exception ex)
        {
            // If building the error message itself throws, the raw exception is reported instead,
            // unless an error is already recorded.
            try
            {
                HandleErrorImpl(ex);
            }
            catch
            {
                if (!_viewModel.HasError)
                {
                    _viewModel.HandleError(ex);
                }
            }
        }

        private void HandleErrorImpl(Exception ex)
        {
            // Only the first error is passed on while the view model reports HasError.
            if (!_viewModel.HasError)
            {
                var resourceException = ex as DataVisualizerResourceException;
                if (resourceException != null)
                {
                    // Resource failures are reported with a formatted message naming type, source
                    // and resource, and the original exception is kept as the inner one.
                    _viewModel.HandleError(new Exception(String.Format(Resources.DataVisualizerResourceNotFound, resourceException.Type, resourceException.Source, resourceException.Resource), resourceException));
                    return;
                }
                _viewModel.HandleError(ex);
            }
        }

        private void RenderInactive(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(_viewModel.GrayedAreaColor.ToSystem()))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Layout is recomputed before the base handler runs, so fit modes follow the new
            // client size.
            RecalcLayout();
            base.OnResize(e);
        }

        private float Zoom
        {
            get { return (float)_viewModel.Zoom; }
            // Any explicit zoom switches to Free mode first, so a fit mode cannot recompute and
            // override the value just set.
            set
            {
                _viewModel.ZoomMode = ZoomMode.Free;
                _viewModel.Zoom = value;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Layout changes made while hidden are caught up when the view shows again, or while a
            // fit mode is on.
            if (NeedToRecalcBounds) RecalcLayout();
        }

        private void RecalcBounds()
        {
            // Skipped when hidden, unless a fit mode needs the bounds.
            if (!NeedToRecalcBounds)
            {
                return;
            }

            PointF resolution = GraphicsPageView.ScreenResolution;

            GrapeCity.Viewer.Common.PageView pageView = _viewModel.PageView;
            Size pageSize = pageView != null ? pageView.Size : GrapeCity.Viewer.Common.Size.Empty;
            Margin margin = _viewModel.Margin;
            // Example: an 8.5 x 11 page at zoom 1 and 96 dpi is 816 x 1056 pixels; with 20-pixel
            // margins per side the viewport is 856 x 1096.
            SizeF screenSize = (pageSize * Zoom).Scale(resolution.X, resolution.Y).ToSystem();
            SizeF viewPortSize = screenSize + new SizeF(margin.Horizontal, margin.Vertical);

            // Scrollbars are recalculated and the view repainted only when the scrollable size
            // changes.
            if (_viewAreaSize != viewPortSize)
            {
                _viewAreaSize = viewPortSize.ToSize();
                RecalcScrollBars();
                Invalidate();
            }

            RectangleF rect = new RectangleF(new PointF(margin.Left, margin.Top), screenSize);
            // Extra width over 1 pixel always centers the page horizontally; extra height centers
            // it only when VerticallyCentered is set. Width 1000 and viewport 856 give dx = 144,
            // so the page's left edge moves from 20 to 92.
            float dx = DisplayRectangle.Width - viewPortSize.Width;
            if (dx > 1)
            {
                rect.Offset(dx / 2, 0);
            }
            var dy = DisplayRectangle.Height - viewPortSize.Height;
            if (dy > 1 && _viewModel.VerticallyCentered)
            {
                rect.Offset(0, dy / 2);
            }
            _pageBounds = rect;
        }

        /// <summary>
        /// Fit modes need current bounds even while hidden.
        /// </summary>
        private bool NeedToRecalcBounds => Visible || _viewModel.ZoomMode == ZoomMode.FitPage || _viewModel.ZoomMode == ZoomMode.FitWidth;

        /// <summary>
        /// Fit zoom is computed only while visible, because it depends on ClientSize.
        /// </summary>
        private bool NeedToRecalcZoom => Visible && (_viewModel.ZoomMode == ZoomMode.FitPage || _viewModel.ZoomMode == ZoomMode.FitWidth);

        private bool RecalcZoom()
        {
            if (!NeedToRecalcZoom)
            {
                return false;
            }

            ZoomMode zm = _viewModel.ZoomMode;
            GrapeCity.Viewer.Common.PageView pageView = _viewModel.PageView;
            if (pageView == null)
            {
                return false;
            }

            PointF resolution = GraphicsPageView.ScreenResolution;
            Size pageSize = pageView.Size.Scale(resolution.X, resolution.Y);

            // Pages under 10 pixels on a side keep their current zoom.
            if (Math.Min(pageSize.Width, pageSize.Height) < 10)
            {
                return false;
            }

            double newZoom;
            // Margins plus one pixel per axis are taken from the client size.
            var size = ClientSize - new SizeF(_viewModel.Margin.Horizontal + 1, _viewModel.Margin.Vertical + 1);
            switch (zm)
            {
                case ZoomMode.FitWidth:
                    // FitWidth leaves room for a vertical scrollbar. Client width 1000 and margins
                    // 40 give 959, minus a 17-pixel bar gives 942; for an 816-pixel page that is
                    // about 1.154.
                    size.Width -= (int)SystemInformation.VerticalScrollBarWidth;
                    newZoom = size.Width / pageSize.Width;
                    break;
                case ZoomMode.FitPage:
                    newZoom = Math.Min(size.Width / pageSize.Width, size.Height / pageSize.Height);
                    break;
                default:
                    return false;
            }

            // The zoom is clamped to the range 0.1 to 8.
            newZoom = Math.Min(Math.Max(newZoom, 0.1), 8f);
            // True only when the zoom changed; the Zoom listener then recomputes bounds, so
            // RecalcLayout calls RecalcBounds only on false.
            if (_viewModel.Zoom != newZoom)
            {
                _viewModel.Zoom = newZoom;
                return true;
            }

            return false;
        }

        private void RecalcLayout()
        {
            if (!RecalcZoom())
            {
                RecalcBounds();
            }
        }

        internal void ZoomAtCenter(float zoom, System.Drawing.Point center)
        {
            // An empty (0, 0) center zooms without adjusting the scroll offset.
            if (center.IsEmpty)
            {
                Zoom = zoom;
                return;
            }

            // Keeps the page point under the center fixed: the page pixel is found before and
            // after the zoom, and the difference times the new zoom becomes a scroll shift.
            // Example: zoom 1 to 2 at x = 200 with the page at x = 0 gives 200, then 100; the
            // delta of -100 becomes -200, which moves ScrollPosition.X by -200.
            var hitBeforeZoom = HitTest(center.X, center.Y);
            Zoom = zoom;
            var hitAfterZoom = HitTest(center.X, center.Y);

            var deltaX = hitAfterZoom.Point.X - hitBeforeZoom.Point.X;
            var deltaY = hitAfterZoom.Point.Y - hitBeforeZoom.Point.Y;

            var offset = new System.Drawing.Point((int)(deltaX * zoom), (int)(deltaY * zoom));
            var pos = ScrollPosition;
            pos.Offset(offset);
            ScrollPosition = pos;
        }

        internal void SetZoom(float zoom)
        {
            Zoom = zoom;
        }

        /// <summary>
        /// Exposes the view model through its base view-model type.
        /// </summary>
        internal ViewTypeViewModel GetViewModel()
        {
            return _viewModel;
        }
    }
}
