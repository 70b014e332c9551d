using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;

#if !ALL
using Size = GrapeCity.Viewer.Common.Size;
using Point = GrapeCity.Viewer.Common.Point;
#endif

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    internal class GraphicalRenderer : IRasteredRenderer, IDocumentRenderer
    {
        private readonly IDocumentRenderer _baseRenderer;

        public GraphicalRenderer(IDocumentRenderer baseRenderer)
        {
            if (baseRenderer == null)
            {
                throw new ArgumentNullException(nameof(baseRenderer));
            }

            _baseRenderer = baseRenderer;
        }

        public PageView RenderPage(int index)
        {
            return RenderPage(index, 1);
        }

        public PageView RenderPage(int index, double screenDpiFactor)
        {
            var rawPage = _baseRenderer.RenderPage(index);

            if (_baseRenderer is NullRenderer)
            {
                return rawPage;
            }

            var graphicsPage = rawPage as GraphicsPageView;
            if (graphicsPage == null)
            {
                return rawPage;
            }

            var sameDpi = RenderGlobals.ScreenDpi * screenDpiFactor;
            var resolution = new Point(sameDpi, sameDpi);

            return new BitmapPageView(graphicsPage, resolution);
        }

        public static PageView Unwrap(PageView pageView)
        {
            var bitmapPage = pageView as BitmapPageView;
            if (bitmapPage == null)
            {
                return pageView;
            }

            return bitmapPage.OriginalPage;
        }

        public interface IBitmapImageSource
        {
            UIElement CreateImage(PageViewerRenderContext context, Action<Exception> errorHandling = null);
        }

        private class BitmapPageView : GraphicsPageView, IOrientedPageView, IBitmapImageSource, IRasteredPageView
        {
            private const int LargeBitmapSize = 10000000;

            [DllImport("user32.dll")]
            private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
            private readonly GraphicsPageView _originalPage;
            private readonly Point _resolution;
            private BitmapSource _source;
            private readonly Guid _guid;

            public BitmapPageView(GraphicsPageView source, Point resolution)
                : base(source.Device)
            {
                _originalPage = source;
                _resolution = resolution;
                _guid = Guid.NewGuid();
            }

            public GraphicsPageView OriginalPage => _originalPage;

            public override Size Size => _originalPage.Size;

            public UIElement CreateImage(PageViewerRenderContext context, Action<Exception> errorHandling = null)
            {
                // When report resolution is different than rendering resolution (96 DPI),
                // then scaling must be used during rendering. While using the new BitmapImage directly
                // proper DPI is being set (report resolution DPI) and no scale is necessary
                // when showing the image.

                // In such case scale is calculated based on renderer DPI and some exraordinary DPI.
                var scale = RenderGlobals.ScreenDpi/96;
                var imageScale = (float)(_resolution.X/RenderGlobals.ScreenDpi);

                var result = new Canvas
                {
                    Width = PixelSize.Width/scale,
                    Height = PixelSize.Height/scale
                };
                Action<Guid> renderPage = guid =>
                {
                    if (!context.IsStoredViewGuid(guid))
                    {
                        return;
                    }
                    var image = new Image
                    {
                        SnapsToDevicePixels = true,
                        Width = PixelSize.Width/scale,
                        Height = PixelSize.Height/scale,
                        Source = GetImage(imageScale)
                    };

                    result.Children.Add(image);
                };

                // store view guid to invalidate old view later
                context.StoreViewGuid(_guid);

                // start rendering to image
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new System.Windows.Forms.MethodInvoker(() =>
                        {
                            try
                            {
                                renderPage(_guid);
                            }
                            catch (Exception ex)
                            {
                                errorHandling?.Invoke(ex);
                            }
                        })
                    );

                return result;
            }

            private Size PixelSize
            {
                get
                {
                    var size = Size;
                    return new Size(Math.Floor(size.Width*_resolution.X), Math.Floor(Size.Height*_resolution.Y));
                }
            }

            [SecuritySafeCritical]
            private BitmapSource GetImage(float scale)
            {
                if (_source != null)
                {
                    return _source;
                }

                var width = (int)PixelSize.Width;
                var height = (int)PixelSize.Height;

                var windowDc = IntPtr.Zero;
                var hBmp = IntPtr.Zero;
                var bitmapDc = IntPtr.Zero;
                var oldDdc = IntPtr.Zero;
                System.Drawing.Bitmap bitmap = null;

                try
                {
                    windowDc = NativeMethods.GetWindowDC(IntPtr.Zero);
                    hBmp = NativeMethods.CreateCompatibleBitmap(windowDc, width, height);
                    bitmapDc = NativeMethods.CreateCompatibleDC(windowDc);
                    oldDdc = NativeMethods.SelectObject(bitmapDc, hBmp);

                    using (var gx = System.Drawing.Graphics.FromHdc(bitmapDc))
                    {
                        gx.FillRectangle(System.Drawing.Brushes.White, 0, 0, width, height);

                        gx.ScaleTransform(scale, scale);
                        _originalPage.Render(gx);
                    }
                    bitmap = System.Drawing.Image.FromHbitmap(hBmp);
                }
                finally
                {
                    if (bitmapDc != IntPtr.Zero)
                    {
                        if (oldDdc != IntPtr.Zero)
                        {
                            NativeMethods.SelectObject(bitmapDc, oldDdc);
                        }
                        NativeMethods.DeleteDC(bitmapDc);
                    }
                    if (hBmp != IntPtr.Zero) { NativeMethods.DeleteObject(hBmp); }
                    if (windowDc != IntPtr.Zero) { ReleaseDC(IntPtr.Zero, windowDc); }
                }

                var ms = new MemoryStream();

                if (bitmap != null)
                {
                    if (bitmap.Width*bitmap.Height > LargeBitmapSize)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }

                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    ms.Position = 0;
                    bitmap.Dispose();
                }

                return _source = BitmapFrame.Create(ms);
            }

            public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation
            {
                get
                {
                    var oriented = _originalPage as IOrientedPageView;
                    return oriented?.Orientation;
                }
            }

            public Point Resolution => _resolution;

            public override void Render(System.Drawing.Graphics graphics)
            {
                _originalPage.Render(graphics);
            }
        }
    }
}
