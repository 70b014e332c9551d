/*
 * Gives callers a drawing surface for one rectangle of a target Graphics32. On a raster display it
 * draws into an off-screen bitmap, which can start as a copy of the target's pixels. On Dispose it
 * copies or alpha-blends that bitmap back onto the rectangle. Callers construct it, draw through
 * Graphics, then dispose it; on other devices, or for an empty rectangle, drawing goes straight to
 * the target.
 */
using System;
using System.Drawing;

namespace GrapeCity.Win.Drawing
{
    internal class DoubleBuffer : IDisposable
    {
        private Graphics32 _graphics;
        private Graphics32 _backgroundGraphics;
        private IntPtr _backgroundBitmap;
        private Rectangle _viewPort;
        private byte _alpha;
        private bool _autoUpdate;

        public DoubleBuffer(Graphics32 graphics, Rectangle viewPort) :
            this(graphics, viewPort, 255, false, true)
        {
        }

        public DoubleBuffer(Graphics32 graphics, Rectangle viewPort, byte alpha) :
            this(graphics, viewPort, alpha, false, true)
        {
        }

        public DoubleBuffer(Graphics32 graphics, Rectangle viewPort, bool autoUpdate, bool copyBackground) :
            this(graphics, viewPort, 255, autoUpdate, copyBackground)
        {
        }

        public DoubleBuffer(Graphics32 graphics, Rectangle viewPort, byte alpha, bool autoUpdate, bool copyBackground)
        {
            _backgroundGraphics = null;
            _backgroundBitmap = IntPtr.Zero;
            _viewPort = Rectangle.Empty;
            _alpha = 255;
            _autoUpdate = true;

            var graphics2 = graphics;
            var alpha2 = alpha;
            _graphics = graphics2;
            _alpha = alpha2;
            // Device technology 1 is a raster display in Win32 terms; any other device skips
            // buffering.
            var useBuffer = NativeMethods.GetDeviceCaps(
                graphics2.Hdc, NativeMethods.DeviceCap.TECHNOLOGY) == 1;
            // A negative size is made positive by moving the edge, e.g. X=10, Width=-4 becomes
            // X=14, Width=4.
            if (viewPort.Width < 0)
            {
                viewPort.X -= viewPort.Width;
                viewPort.Width = -viewPort.Width;
            }

            if (viewPort.Height < 0)
            {
                viewPort.Y -= viewPort.Height;
                viewPort.Height = -viewPort.Height;
            }

            if (useBuffer && viewPort.Width != 0 && viewPort.Height != 0)
            {
                _viewPort = viewPort;
                _backgroundGraphics = _graphics.ToCompatible();
                _backgroundBitmap = NativeMethods.CreateCompatibleBitmap(
                    _graphics.Hdc, viewPort.Width, viewPort.Height);

                // SelectObject returns the bitmap that was selected before, so the field now holds
                // that one while the new bitmap is selected; Dispose swaps them back to free the
                // right object.
                _backgroundBitmap = _backgroundGraphics.SelectObject(_backgroundBitmap);
                if (copyBackground)
                {
                    NativeMethods.BitBlt(
                        _backgroundGraphics.Hdc, 0, 0, viewPort.Width,
                        viewPort.Height, _graphics.Hdc, viewPort.Left, viewPort.Top,
                        NativeMethods.BitBltRop.SRCCOPY);
                }

                // Lets drawing code use target coordinates: the viewport's top-left maps to the
                // bitmap origin.
                _backgroundGraphics.TranslateTransform(-viewPort.Left, -viewPort.Top);
            }

            _autoUpdate = autoUpdate;
        }

        /// <summary>
        /// Returns the back buffer while buffering is active, otherwise the target itself, so
        /// callers draw the same way in both cases.
        /// </summary>
        public Graphics32 Graphics
        {
            get
            {
                if (_backgroundGraphics == null)
                {
                    return _graphics;
                }

                return _backgroundGraphics;
            }
        }

        public void Dispose()
        {
            if (_backgroundGraphics != null)
            {
                // Undoes the offset set in the constructor.
                _backgroundGraphics.TranslateTransform(_viewPort.Left, _viewPort.Top);
                if (_autoUpdate)
                {
                    // Full opacity uses a plain copy; any lower alpha blends the buffer over the
                    // target with that constant alpha.
                    if (_alpha == 255)
                    {
                        NativeMethods.BitBlt(_graphics.Hdc, _viewPort.Left, _viewPort.Top,
                            _viewPort.Width, _viewPort.Height,
                            _backgroundGraphics.Hdc, 0, 0, NativeMethods.BitBltRop.SRCCOPY);
                    }
                    else
                    {
                        _graphics.AlphaBlend(_backgroundGraphics, _viewPort.Left,
                            _viewPort.Top, _viewPort.Width, _viewPort.Height, 0, 0, _alpha);
                    }
                }

                // Reselecting the original bitmap hands back the buffer bitmap, which can only be
                // deleted once it is no longer selected.
                _backgroundBitmap = _backgroundGraphics.SelectObject(_backgroundBitmap);
                _backgroundGraphics.Dispose();
                NativeMethods.DeleteObject(_backgroundBitmap);
            }
        }
    }
}
