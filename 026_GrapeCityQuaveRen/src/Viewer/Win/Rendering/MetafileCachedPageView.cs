/*
 * Caches a page as an EMF+ metafile that is recorded once and replayed. On the first Render call
 * the source view draws into the metafile, using a reference device context and a frame that is
 * the view size scaled by screen resolution in pixels. Later calls only replay the recording, and
 * Dispose releases the metafile so the next Render records it again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    using Point = System.Drawing.Point;
    internal class MetafileCachedPageView : CachedPageView, IGraphicsRenderer, IOrientedPageView
    {
        private readonly GraphicsPageView _view;

        private Image _image;

        public MetafileCachedPageView(GraphicsPageView view)
            : base(view.Device)
        {
            _view = view;
        }

        public override GrapeCity.Viewer.Common.Size Size => _view.Size;

        public override CachedPageView AsCachable(CacheFormat format) => this;

        public override void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }

        public void Render(Graphics graphics)
        {
            if (_image == null)
            {
                using (MemoryStream stream = new MemoryStream())
                using (Graphics tempHandle = Graphics.FromHwndInternal(IntPtr.Zero))
                {
                    // The frame is measured in pixels, so the view size is scaled by the screen
                    // resolution before it is passed in.
                    _image = new Metafile(stream, tempHandle.GetHdc(),
                        new RectangleF(Point.Empty, Size.Scale(SafeGraphics.HorizontalResolution,
                            SafeGraphics.VerticalResolution).ToSystem()), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);

                    using (Graphics buffGraphics = Graphics.FromImage(_image))
                    {
                        // These quality settings are applied to the recording Graphics before the
                        // view draws, so they affect how the view draws into the metafile.
                        buffGraphics.CompositingQuality = CompositingQuality.HighQuality;
                        buffGraphics.InterpolationMode = InterpolationMode.High;
                        buffGraphics.SmoothingMode = SmoothingMode.None;
                        buffGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                        _view.Render(buffGraphics);
                    }

                    // The device context from GetHdc is released only after recording, because it
                    // must stay valid while the metafile is being drawn into.
                    tempHandle.ReleaseHdc();
                }
            }

            // Replays the recorded drawing at the origin of the target Graphics.
            graphics.DrawImage(_image, Point.Empty);
        }

        /// <inheritdoc cref="IOrientedPageView.Orientation"/>
        public Orientation? Orientation => (_view as IOrientedPageView)?.Orientation;
    }
}
