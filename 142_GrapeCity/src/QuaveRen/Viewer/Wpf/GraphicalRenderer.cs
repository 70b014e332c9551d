/*
 * Wraps a base document renderer and turns its vector pages into viewer content in one of two
 * ways. BitmapPageView rasterizes a page through GDI into a PNG-backed BitmapSource shown in a WPF
 * Image. MetafilePageView records the page into an EMF+ metafile drawn by a WinForms control,
 * hosted in a WindowsFormsHost that clips its window to the enclosing ScrollViewer's viewport and
 * forwards wheel, click and double-click input to the WPF viewer. Both views return an empty
 * placeholder at once and fill it on a later Background dispatcher pass, and both cache the
 * rendered image for reuse.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;
using Image = System.Windows.Controls.Image;
using Cursor = System.Windows.Forms.Cursor;
using FormHost = System.Windows.Forms.Integration.WindowsFormsHost;
using WinForms = System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    internal partial class GraphicalRenderer : IRasteredRenderer, IDocumentRenderer
    {
        /// <summary>
        /// Required renderer this class builds on; the constructor rejects null so later calls
        /// never have to check it.
        /// </summary>
        private readonly IDocumentRenderer _baseRenderer;
        /// <summary>
        /// Delegate queried for the current view type; it is stored as given, so a null delegate is
        /// not rejected here.
        /// </summary>
        private readonly Func<ViewType> _viewType;
        public GraphicalRenderer(IDocumentRenderer baseRenderer, Func<ViewType> viewType)
        {
            if (baseRenderer == null)
            {
                throw new ArgumentNullException(nameof(baseRenderer));
            }
            _baseRenderer = baseRenderer;
            _viewType = viewType;
        }

        /// <summary>
        /// Forwards to the two-argument overload with a factor of 1.
        /// </summary>
        public PageView RenderPage(int index)
        {
            return RenderPage(index, 1d);
        }

        /// <summary>
        /// Returns the wrapped GraphicsPageView for either page view type in this file, and any
        /// other page view unchanged, so callers can reach the vector page behind a rastered one.
        /// </summary>
        public static PageView Unwrap(PageView pageView)
        {
            var source = pageView as IBitmapImageSource;
            if (source == null)
                return pageView;
            return source.OriginalPage;
        }

        /// <summary>
        /// Contract shared by BitmapPageView and MetafilePageView: build the on-screen element for
        /// a page and expose the vector page it was made from.
        /// </summary>
        public interface IBitmapImageSource
        {
            UIElement CreateImage(PageViewerRenderContext context, Action<Exception> errorHandling = null);
            GraphicsPageView OriginalPage { get; }
        }

        /// <summary>
        /// Page view that draws its wrapped page once into a bitmap at _resolution and reuses that
        /// bitmap on every later CreateImage call.
        /// </summary>
        private class BitmapPageView : GraphicsPageView, IOrientedPageView, IBitmapImageSource, IRasteredPageView
        {
            private readonly GraphicsPageView _originalPage;

            /// <summary>
            /// Pixels per page-size unit on each axis; multiplied by Size to get PixelSize.
            /// </summary>
            private readonly Point _resolution;

            /// <summary>
            /// Cached result of GetImage; null until the first successful rasterization.
            /// </summary>
            private BitmapSource _source;

            /// <summary>
            /// Identity stored in the render context when CreateImage runs; a deferred render goes
            /// ahead only if the context still reports this id as stored.
            /// </summary>
            private readonly Guid _guid;

            /// <summary>
            /// Pixel-count threshold, width times height, above which GetImage forces a garbage
            /// collection before PNG encoding.
            /// </summary>
            private const int LargeBitmapSize = 10 * 1000 * 1000;

            [System.Runtime.InteropServices.DllImport("User32.dll")]
            private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

            public BitmapPageView(GraphicsPageView source, Point resolution) : base(source.Device)
            {
                _originalPage = source;
                _resolution = resolution;
                _guid = Guid.NewGuid();
            }

            public GraphicsPageView OriginalPage => _originalPage;

            public override Size Size => _originalPage.Size;

            /// <summary>
            /// The canvas is returned empty and sized up front so layout can proceed; the actual
            /// image is attached later on the dispatcher at Background priority. Any exception from
            /// that deferred work goes to errorHandling, or is dropped when none is given.
            /// </summary>
            public UIElement CreateImage(PageViewerRenderContext context, Action<Exception> errorHandling = null)
            {
                // Converts device pixels to WPF units; with ScreenDpi 144, scale is 1.5, so a
                // 2448-pixel-wide page becomes a canvas 1632 units wide.
                var scale = RenderGlobals.ScreenDpi / 96f;
                // Ratio of target resolution to screen DPI, used to scale drawing inside GetImage;
                // resolution 288 on a 144 DPI screen gives 2.
                var imageScale = (float)(_resolution.X / RenderGlobals.ScreenDpi);
                var canvas = new Canvas
                {
                    Width = PixelSize.Width / scale,
                    Height = PixelSize.Height / scale
                };

                void RenderPage(Guid guid)
                {
                    // Skips the work if the context no longer reports this view's id as stored,
                    // for example because a newer view has been stored in the meantime.
                    if (!context.IsStoredViewGuid(guid))
                        return;

                    var image = new Image()
                    {
                        SnapsToDevicePixels = true,
                        Width = PixelSize.Width / scale,
                        Height = PixelSize.Height / scale,
                        Source = GetImage(imageScale)
                    };

                    canvas.Children.Add(image);
                }

                // The id has to be stored before the deferred call is queued, so that the check
                // inside RenderPage can succeed.
                context.StoreViewGuid(_guid);

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (WinForms.MethodInvoker)(() =>
                {
                    try
                    {
                        RenderPage(_guid);
                    }
                    catch (Exception ex)
                    {
                        errorHandling?.Invoke(ex);
                    }
                }));

                return canvas;
            }

            /// <summary>
            /// Floor of page size times resolution; a page of 8.5 by 11 at 288 on both axes gives
            /// 2448 by 3168 pixels.
            /// </summary>
            private Size PixelSize => new Size(
                Math.Floor(Size.Width * _resolution.X),
                Math.Floor(Size.Height* _resolution.Y));

            [System.Security.SecuritySafeCritical]
            private BitmapSource GetImage(float scale)
            {
                if (_source != null)
                    return _source;

                var pixelSize = PixelSize;
                var width = (int)pixelSize.Width;
                var height = (int)pixelSize.Height;
                var screenDC = IntPtr.Zero;
                var hBitmap = IntPtr.Zero;
                var memDC = IntPtr.Zero;
                IntPtr oldBitmap = IntPtr.Zero;
                Bitmap tmp = null;
                try
                {
                    screenDC = NativeMethods.GetWindowDC(IntPtr.Zero);
                    hBitmap = NativeMethods.CreateCompatibleBitmap(screenDC, width, height);
                    memDC = NativeMethods.CreateCompatibleDC(screenDC);
                    // The previous bitmap selected into the memory DC is kept so it can be put
                    // back before the DC is deleted.
                    oldBitmap = NativeMethods.SelectObject(memDC, hBitmap);
                    using (var g = Graphics.FromHdc(memDC))
                    {
                        g.FillRectangle(Brushes.White, 0, 0, width, height);
                        // Scales drawing by the resolution-to-screen-DPI ratio so the page fills a
                        // bitmap sized at _resolution instead of at screen resolution.
                        g.ScaleTransform(scale, scale);
                        _originalPage.Render(g);
                    }
                    // Copies the GDI bitmap into a managed Bitmap; the GDI handle is deleted in
                    // the finally block below.
                    tmp = System.Drawing.Image.FromHbitmap(hBitmap);
                }
                finally
                {
                    // Cleanup runs in reverse order of acquisition: reselect the old bitmap,
                    // delete the memory DC, delete the bitmap, release the screen DC. Each step
                    // runs only for handles that were actually obtained.
                    if (memDC != IntPtr.Zero && oldBitmap != IntPtr.Zero)
                        NativeMethods.SelectObject(memDC, oldBitmap);
                    if (memDC != IntPtr.Zero)
                        NativeMethods.DeleteDC(memDC);
                    if (hBitmap != IntPtr.Zero)
                        NativeMethods.DeleteObject(hBitmap);
                    if (screenDC != IntPtr.Zero)
                        ReleaseDC(IntPtr.Zero, screenDC);
                }

                var stream = new MemoryStream();
                if (tmp != null)
                {
                    // For very large pages, for example 2448 by 3168, which is about 7.8 million
                    // pixels and just under the limit, collecting first frees memory held by
                    // earlier garbage before the encoder needs its buffers.
                    if (tmp.Width * tmp.Height > LargeBitmapSize)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    tmp.Save(stream, ImageFormat.Png);
                    // Rewinds the stream so BitmapFrame.Create reads the PNG from its start.
                    stream.Position = 0;
                    tmp.Dispose();
                }

                return _source = BitmapFrame.Create(stream);
            }

            public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation => (_originalPage as IOrientedPageView)?.Orientation;

            public Point Resolution { get => _resolution; }

            /// <summary>
            /// Printing and other Graphics targets get the vector page directly, without going
            /// through the bitmap.
            /// </summary>
            public override void Render(Graphics graphics)
            {
                _originalPage.Render(graphics);
            }
        }

        /// <summary>
        /// Page view that records its wrapped page once into an EMF+ dual metafile sized at 96
        /// pixels per page unit, and shows it in a WinForms control inside a clipping host.
        /// </summary>
        private class MetafilePageView : GraphicsPageView, IOrientedPageView, IBitmapImageSource, IRasteredPageView
        {
            private readonly GraphicsPageView _originalPage;
            private readonly Guid _guid;
            private System.Drawing.Imaging.Metafile _source;

            public MetafilePageView(GraphicsPageView source) : base(source.Device)
            {
                _originalPage = source;
                _guid = Guid.NewGuid();
            }

            public GraphicsPageView OriginalPage => _originalPage;

            public override Size Size => _originalPage.Size;

            public UIElement CreateImage(PageViewerRenderContext context, Action<Exception> errorHandling = null)
            {
                // The host is sized to the full page right away, and its WinForms child is
                // attached later at Background priority after the stored-id check. A null result
                // from renderPage leaves the host empty.
                var canvas = new ScrollViewerWindowsFormsHost()
                {
                    Width = PixelSize.Width,
                    Height = PixelSize.Height,
                };
                Func<Guid, WinForms.Control> renderPage = guid =>
                {
                    if (!context.IsStoredViewGuid(guid))
                        return null;

                    // The child reads the scroll viewer and the current clip through delegates, so
                    // it always sees the host's latest values, not copies taken here.
                    return new MetafileRenderer(GetImage(), () => canvas.ParentScrollViewer, () => canvas.GetClip()) {Dock = WinForms.DockStyle.Fill};
                };

                context.StoreViewGuid(_guid);

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, (WinForms.MethodInvoker)(() =>
                {
                    try
                    {
                        var result = renderPage(_guid);
                        if (result != null)
                            canvas.Child = result;
                    }
                    catch (Exception ex)
                    {
                        errorHandling?.Invoke(ex);
                    }
                }));

                return canvas;
            }

            /// <summary>
            /// Fixed 96 pixels per unit, matching the Resolution reported by this view; a page of
            /// 8.5 by 11 gives 816 by 1056.
            /// </summary>
            private System.Windows.Size PixelSize => new System.Windows.Size(
                Math.Floor(Size.Width * 96d),
                Math.Floor(Size.Height * 96d));

            /// <summary>
            /// Creates the metafile against a reference DC borrowed from a 1x1 bitmap, releases
            /// that DC, then draws a white background and the page into the metafile. The result is
            /// cached for later calls.
            /// </summary>
            private System.Drawing.Imaging.Metafile GetImage()
            {
                if (_source != null)
                    return _source;

                var pixelSize = PixelSize;
                var width = (int)pixelSize.Width;
                var height = (int)pixelSize.Height;
                using (var bitmap = new Bitmap(1, 1))
                using (var g = Graphics.FromImage(bitmap))
                {
                    var hdc = g.GetHdc();
                    _source = new System.Drawing.Imaging.Metafile(hdc, new System.Drawing.Rectangle(0, 0, width, height), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                    g.ReleaseHdc(hdc);
                }

                using (var g = Graphics.FromImage(_source))
                {
                    g.FillRectangle(Brushes.White, 0, 0, width, height);
                    _originalPage.Render(g);
                }

                return _source;
            }

            public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation => (_originalPage as IOrientedPageView)?.Orientation;

            public Point Resolution => new Point(96d, 96d);

            public override void Render(Graphics graphics)
            {
                _originalPage.Render(graphics);
            }

            /// <summary>
            /// WindowsFormsHost whose window region follows the visible part of the enclosing
            /// ScrollViewer. The hosted window is not clipped by WPF ancestors, so without this
            /// region it would paint over surrounding content while scrolled.
            /// </summary>
            private sealed class ScrollViewerWindowsFormsHost : FormHost
            {
                private bool _disposed;
                private ScrollViewer _parentScrollViewer;
                /// <summary>
                /// Viewer whose ScrollChanged and SizeChanged events are currently subscribed; kept
                /// separately from _parentScrollViewer so that unsubscribing targets the same
                /// instance.
                /// </summary>
                private ScrollViewer _subscribedViewer;

                [System.Runtime.InteropServices.DllImport("Gdi32.dll")]
                static extern System.IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

                [System.Runtime.InteropServices.DllImport("User32.dll", SetLastError = true)]
                static extern int SetWindowRgn(System.IntPtr hWnd, System.IntPtr hRgn, bool bRedraw);

                /// <summary>
                /// These hold the last region applied, in host-local pixels. Starting at -1 means
                /// the first computed region always counts as a change and gets applied.
                /// </summary>
                private int _topLeftX = -1;
                private int _topLeftY = -1;
                private int _bottomRightX = -1;
                private int _bottomRightY = -1;

                public ScrollViewerWindowsFormsHost()
                {
                    ChildChanged += OnChildChanged;
                    // The scroll and size handlers are attached to the parent ScrollViewer while
                    // this host is loaded, and detached again when it is unloaded.
                    Loaded += OnHostLoaded;
                    Unloaded += OnHostUnloaded;
                }

                private void OnHostLoaded(object sender, RoutedEventArgs e)
                {
                    // Detaches any earlier subscription first, so repeated Loaded events never
                    // attach the handlers twice.
                    OnHostUnloaded(sender, e);
                    _subscribedViewer = ParentScrollViewer;
                    if (_subscribedViewer == null)
                        return;
                    _subscribedViewer.ScrollChanged += ScrollHandler;
                    _subscribedViewer.SizeChanged += SizeHandler;
                }

                private void OnHostUnloaded(object sender, RoutedEventArgs e)
                {
                    if (_subscribedViewer == null)
                        return;
                    _subscribedViewer.ScrollChanged -= ScrollHandler;
                    _subscribedViewer.SizeChanged -= SizeHandler;
                    _subscribedViewer = null;
                }

                private void SizeHandler(object sender, SizeChangedEventArgs ea)
                {
                    UpdateClip(sender as ScrollViewer);
                    Invalidate();
                }

                private void ScrollHandler(object sender, ScrollChangedEventArgs ea)
                {
                    UpdateClip(sender as ScrollViewer);
                    Invalidate();
                }

                /// <summary>
                /// Sets the host window's region to the intersection of the ScrollViewer viewport
                /// and the host, with both converted into root-visual coordinates. Any failure is
                /// swallowed, leaving the previous region in place.
                /// </summary>
                private void UpdateClip(ScrollViewer scrollViewer)
                {
                    try
                    {
                        var source = PresentationSource.FromVisual(this);
                        if (source == null)
                            return;
                        var rootVisual = source.RootVisual;
                        if (rootVisual == null)
                            return;
                        // When there is no usable viewer, the host is not under it, or the
                        // viewport has no size, the window gets an empty region, which hides it,
                        // and no redraw is requested.
                        if (scrollViewer == null || !scrollViewer.IsDescendantOf(rootVisual) || !IsDescendantOf(scrollViewer) || scrollViewer.ViewportWidth == 0 || scrollViewer.ViewportHeight == 0)
                        {
                            _topLeftX = 0;
                            _topLeftY = 0;
                            _bottomRightX = 0;
                            _bottomRightY = 0;
                            SetWindowRgn(Handle, CreateRectRgn(_topLeftX, _topLeftY, _bottomRightX, _bottomRightY), false);
                            return;
                        }

                        var controlBounds = TransformToAncestor(rootVisual)
                            .TransformBounds(new Rect(Padding.Left, Padding.Right, RenderSize.Width, RenderSize.Height));
                        var clip = Rect.Intersect(
                            scrollViewer.TransformToAncestor(rootVisual)
                                .TransformBounds(new Rect(0, 0, scrollViewer.ViewportWidth, scrollViewer.ViewportHeight)), controlBounds);
                        int topLeftX, topLeftY, bottomRightX, bottomRightY;
                        if (clip.Width > 0 && clip.Height > 0)
                        {
                            // Converts the clip into coordinates relative to the host. Example:
                            // host at (100,50), viewport from (0,0) to (600,400) in the root gives
                            // region (0,0) to (500,350).
                            topLeftX = (int)(clip.TopLeft.X - controlBounds.TopLeft.X);
                            topLeftY = (int)(clip.TopLeft.Y - controlBounds.TopLeft.Y);
                            bottomRightX = (int)(clip.BottomRight.X - controlBounds.TopLeft.X);
                            bottomRightY = (int)(clip.BottomRight.Y - controlBounds.TopLeft.Y);
                        }
                        else
                        {
                            topLeftX = 0;
                            topLeftY = 0;
                            bottomRightX = 0;
                            bottomRightY = 0;
                        }
                        // The region is replaced only when it has changed, which avoids creating a
                        // new region on every scroll event that leaves it the same.
                        if (_topLeftX != topLeftX || _topLeftY != topLeftY || _bottomRightX != bottomRightX || _bottomRightY != bottomRightY)
                        {
                            _topLeftX = topLeftX;
                            _topLeftY = topLeftY;
                            _bottomRightX = bottomRightX;
                            _bottomRightY = bottomRightY;
                            SetWindowRgn(Handle, CreateRectRgn(_topLeftX, _topLeftY, _bottomRightX, _bottomRightY), true);
                        }
                    }
                    catch { }
                }

                /// <summary>
                /// On explicit dispose the WinForms child is disposed at most once, errors are
                /// ignored, and base disposal always runs.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                    if (!disposing)
                    {
                        base.Dispose(disposing);
                        return;
                    }
                    try
                    {
                        if (!_disposed && Child != null)
                            Child.Dispose();
                        _disposed = true;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        base.Dispose(disposing);
                    }
                }

                /// <summary>
                /// Moves the wheel handler from the old child to the new one, so the wheel keeps
                /// scrolling the WPF viewer whichever control is hosted.
                /// </summary>
                private void OnChildChanged(object sender, ChildChangedEventArgs childChangedEventArgs)
                {
                    if (childChangedEventArgs.PreviousChild is WinForms.Control prevChild)
                        prevChild.MouseWheel -= OnMouseWheel;

                    if (Child != null)
                        Child.MouseWheel += OnMouseWheel;

                    Invalidate();
                }

                /// <summary>
                /// Deferred to Background priority so the clip is recomputed after pending layout;
                /// the child is then repainted with that clip.
                /// </summary>
                private void Invalidate()
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (WinForms.MethodInvoker)(() =>
                    {
                        UpdateClip(ParentScrollViewer);
                        Child?.Invalidate();
                    }));
                }

                /// <summary>
                /// The hosted window receives wheel input itself, so the wheel is replayed on the
                /// ScrollViewer as the tunnelling preview event followed by the bubbling event,
                /// with this host as the source.
                /// </summary>
                private void OnMouseWheel(object sender, WinForms.MouseEventArgs mouseEventArgs)
                {
                    ParentScrollViewer?.RaiseEvent(new MouseWheelEventArgs(Mouse.PrimaryDevice, 0, mouseEventArgs.Delta)
                    {
                        RoutedEvent = Mouse.PreviewMouseWheelEvent,
                        Source = this
                    });

                    ParentScrollViewer?.RaiseEvent(new MouseWheelEventArgs(Mouse.PrimaryDevice, 0, mouseEventArgs.Delta)
                    {
                        RoutedEvent = Mouse.MouseWheelEvent,
                        Source = this
                    });
                }

                /// <summary>
                /// A new parent may lie under a different ScrollViewer, so the cache is reset and
                /// the logical parent chain is searched for the nearest one.
                /// </summary>
                protected override void OnVisualParentChanged(System.Windows.DependencyObject oldParent)
                {
                    base.OnVisualParentChanged(oldParent);
                    _parentScrollViewer = null;
                    for (var fe = this.Parent as FrameworkElement; fe != null; fe = fe.Parent as FrameworkElement)
                    {
                        if (fe is ScrollViewer)
                        {
                            _parentScrollViewer = (ScrollViewer)fe;
                            return;
                        }
                    }
                }

                /// <summary>
                /// Falls back to the first ScrollViewer among visual ancestors when the logical
                /// search found none, and caches that result.
                /// </summary>
                public ScrollViewer ParentScrollViewer => _parentScrollViewer ??
                                                          (_parentScrollViewer =
                                                              this.GetVisualAncestors().FirstOrDefault(p => p is ScrollViewer) as ScrollViewer);

                /// <summary>
                /// Region most recently applied, in host pixels; when all coordinates are zero the
                /// rectangle is empty, and the renderer then paints nothing.
                /// </summary>
                public System.Drawing.Rectangle GetClip()
                {
                    return System.Drawing.Rectangle.FromLTRB(_topLeftX, _topLeftY, _bottomRightX, _bottomRightY);
                }

            }

            /// <summary>
            /// WinForms control that paints the cached metafile and maps mouse input onto the WPF
            /// viewer's hit testing, link handling and view switching.
            /// </summary>
            private sealed class MetafileRenderer : WinForms.UserControl
            {
                /// <summary>
                /// Shared by all instances and loaded once from the resource stream.
                /// </summary>
                private static readonly Cursor PanCursor = new Cursor(new MemoryStream(WpfResources.Hand1));
                private readonly System.Drawing.Imaging.Metafile _metafile;

                private readonly Func<ScrollViewer> _getViewer;
                private readonly Func<System.Drawing.Rectangle> _getClip;
                private DateTime _prevClick = DateTime.MinValue;

                public MetafileRenderer(System.Drawing.Imaging.Metafile metafile, Func<ScrollViewer> getViewer, Func<System.Drawing.Rectangle> getClip)
                {
                    _metafile = metafile;
                    _getViewer = getViewer;
                    _getClip = getClip;
                }

                protected override void OnLoad(EventArgs e)
                {
                    base.OnLoad(e);
                    Cursor = PanCursor;
                }

                protected override WinForms.CreateParams CreateParams
                {
                    get
                    {
                        var createParams = base.CreateParams;
                        createParams.ExStyle |= 0x02000000;
                        return createParams;
                    }
                }

                protected override void OnPaint(WinForms.PaintEventArgs e)
                {
                    // Paints only inside the visible region, stretching the metafile to the
                    // control's full size.
                    if (_getClip() is var clip && !clip.IsEmpty)
                    {
                        e.Graphics.SetClip(clip);
                        e.Graphics.DrawImage(_metafile, new System.Drawing.Rectangle(0, 0, Width, Height));
                    }
                }

                /// <summary>
                /// Fetches the viewer and pane models through PickModels, then chains the viewer's
                /// own action handler, or the Null handler when it has none, ahead of a default
                /// handler that opens URLs through the shell. The default handler receives a lambda
                /// that reads the handler variable, so after assignment it can reach the finished
                /// chain.
                /// </summary>
                private static void ProcessOnClick(ScrollViewer viewer, WinForms.MouseButtons buttons, HitTestInfoBase htd)
                {
                    var viewerModel = default(ViewerModel);
                    var paneModel = default(ReportPaneModel);
                    (viewer.DataContext as ViewTypeViewModel).PickModels((vm, pm) =>
                    {
                        viewerModel = vm;
                        paneModel = pm;
                    });
                    var handler = default(IActionHandler);
                    handler = HandlerExtensions.Chain(
                        viewerModel.ActionHandler ?? GrapeCity.Viewer.Common.Model.Interactivity.HandlerExtensions.Null,
                        new GrapeCity.Viewer.Common.Model.Interactivity.DefaultActionHandler(
                            viewerModel, paneModel,
                            url => Process.Start(new ProcessStartInfo
                            {
                                FileName = url,
                                UseShellExecute = true,
                            }), () => handler));
                    // The DataContext must be a ViewTypeViewModel that supplies both models;
                    // otherwise the calls above fail.
                    DocumentBehavior.ProcessOnClick(viewer, handler, viewerModel, buttons, htd);
                }

                protected override void OnMouseMove(WinForms.MouseEventArgs e)
                {
                    base.OnMouseMove(e);
                    if (_getViewer() is var viewer && viewer != null)
                    {
                        // Hit testing uses the current screen cursor position, converted into each
                        // element's coordinates, rather than the control-local event position.
                        var hti = DocumentBehavior.HitTestImpl(
                            p => p.PointFromScreen(new System.Windows.Point(WinForms.Control.MousePosition.X, WinForms.Control.MousePosition.Y)),
                            viewer, viewer.DataContext as ViewTypeViewModel);
                        // Shows the hand cursor over anything that accepts events, and the pan
                        // cursor everywhere else.
                        Cursor = hti.AcceptsEvents ? WinForms.Cursors.Hand : PanCursor;
                    }
                }

                protected override void OnMouseUp(WinForms.MouseEventArgs e)
                {
                    base.OnMouseUp(e);
                    if (_getViewer() is var viewer && viewer != null)
                    {
                        var hti = DocumentBehavior.HitTestImpl(
                            p => p.PointFromScreen(new System.Windows.Point(WinForms.Control.MousePosition.X, WinForms.Control.MousePosition.Y)),
                            viewer, viewer.DataContext as ViewTypeViewModel);
                        // The click is acted on at button release, and only when the hit target
                        // accepts events.
                        if (hti.AcceptsEvents)
                        {
                            ProcessOnClick(viewer, e.Button, hti);
                        }
                    }
                }

                protected override void OnMouseDown(WinForms.MouseEventArgs e)
                {
                    base.OnMouseDown(e);
                    if (_getViewer() is var viewer && viewer != null)
                    {
                        // Every press resets the timer. A press that follows the previous one
                        // within the system double-click time switches the view type, so three
                        // quick presses switch it twice. The first press measures from
                        // DateTime.MinValue and never switches.
                        var span = DateTime.Now - _prevClick;
                        _prevClick = DateTime.Now;
                        if (span.TotalMilliseconds <= WinForms.SystemInformation.DoubleClickTime)
                        {
                            ChangeViewTypeBehavior.SwitchViewType(viewer.DataContext as ViewTypeViewModel);
                        }
                    }
                }
            }
        }
    }
}
