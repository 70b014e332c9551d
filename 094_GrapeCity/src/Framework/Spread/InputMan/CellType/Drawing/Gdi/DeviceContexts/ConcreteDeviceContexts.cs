using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts
{
    using Graphics = System.Drawing.Graphics;
    using Bitmap = System.Drawing.Bitmap;

    /// <summary>
    /// Wraps a specified handle to a device context into an object.
    /// </summary>
    internal sealed class RawDeviceContext : DeviceContext
    {
        /// <summary>
        /// The handle belongs to the caller, so this wrapper never releases it and needs no
        /// finalizer.
        /// </summary>
        public RawDeviceContext(
            IntPtr handle)
        {
            Handle = handle;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing to free: the caller that supplied the handle keeps ownership of it.
        /// </summary>
        protected override void Dispose(
            bool disposing)
        {
        }
    }

    /// <summary>
    /// Wraps a <see cref="System.Drawing.Graphics"/> object into an <see cref="IDeviceContext"/> object.
    /// </summary>
    internal class GdiplusGraphicDeviceContext : DeviceContext
    {
        private Graphics _gdiplusGraphics;

        protected Graphics GdiplusGraphics
        {
            get
            {
                return _gdiplusGraphics;
            }
        }

        public GdiplusGraphicDeviceContext(
            Graphics gdiplusGraphics)
        {
            _gdiplusGraphics = gdiplusGraphics;
            // The HDC stays borrowed from the Graphics until Dispose; GDI+ drawing on that
            // Graphics should wait until ReleaseHdc is called.
            Handle = _gdiplusGraphics.GetHdc();
        }

        protected override void Dispose(
            bool disposing)
        {
            if (_gdiplusGraphics != null)
            {
                // Release failures are swallowed so disposal always clears the handle and the
                // Graphics reference.
                try
                {
                    _gdiplusGraphics.ReleaseHdc(Handle);
                }
                catch
                {
                }
                finally
                {
                    Handle = IntPtr.Zero;
                    _gdiplusGraphics = null;
                }
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Draws within a specified window and frees resources while finished.
    /// </summary>
    internal class WindowDeviceContext : DeviceContext
    {
        private IntPtr _windowHandle;

        public WindowDeviceContext(
            IntPtr windowHandle)
        {
            // A zero window handle yields the screen device context, which DesktopDeviceContext
            // relies on.
            Handle = UnsafeNativeMethods.GetDC(windowHandle);
            _windowHandle = windowHandle;
        }

        protected override void Dispose(
            bool disposing)
        {
            if (Handle != IntPtr.Zero)
            {
                // ReleaseDC needs the same window handle that GetDC was given, which is why it is
                // kept alongside the DC.
                UnsafeNativeMethods.ReleaseDC(_windowHandle, Handle);
                Handle = IntPtr.Zero;
                _windowHandle = IntPtr.Zero;
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Draws within a <see cref="Control"/> and frees resources while finished.
    /// </summary>
    internal class ControlDeviceContext : WindowDeviceContext
    {
        public ControlDeviceContext(
            Control control)
            : base(control.Handle)
        {
        }
    }

    /// <summary>
    /// Draws within a screen window and frees resources while finished.
    /// </summary>
    internal sealed class DesktopDeviceContext : WindowDeviceContext
    {
        public DesktopDeviceContext()
            : base(IntPtr.Zero)
        {
        }
    }

    /// <summary>
    /// Wraps an <see cref="System.Drawing.Image"/> object into an <see cref="IDeviceContext"/> object.
    /// </summary>
    internal class ImageDeviceContext : GdiplusGraphicDeviceContext
    {
        private Image _image;

        /// <summary>
        /// Gets the image to draw.
        /// </summary>
        internal Image Image
        {
            get
            {
                return _image;
            }
        }

        public ImageDeviceContext(
            Image image)
            : base(Graphics.FromImage(image))
        {
            _image = image;
        }

        protected override void Dispose(
            bool disposing)
        {
            // Captured before base.Dispose, which clears the reference but only releases the HDC;
            // the Graphics created here is disposed afterwards.
            Graphics gdiplusGraphics = GdiplusGraphics;

            base.Dispose(disposing);

            if (disposing)
            {
                if (gdiplusGraphics != null)
                {
                    gdiplusGraphics.Dispose();
                }
                if (_image != null)
                {
                    _image = null;
                }
            }
        }
    }

    /// <summary>
    /// Wraps a <c>Bitmap 1x1</c> and can be used as <see cref="System.Drawing.Graphics"/> while need.
    /// </summary>
    internal sealed class DummyDeviceContext : ImageDeviceContext
    {
        public DummyDeviceContext()
            : base(new Bitmap(1, 1))
        {
        }

        protected override void Dispose(
            bool disposing)
        {
            // Captured first because base.Dispose drops the image reference; this class created
            // the bitmap, so it disposes it.
            Image image = Image;

            base.Dispose(disposing);

            if (disposing)
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Provides a device context compatible with the specified device, and frees resources while finished.
    /// </summary>
    internal class CompatibleDeviceContext : DeviceContext
    {
        public CompatibleDeviceContext(
            DeviceContext deviceContext)
        {
            // The source context keeps ownership of its own handle; only the created memory DC is
            // deleted here.
            Handle = UnsafeNativeMethods.CreateCompatibleDC(deviceContext.Handle);
        }

        protected override void Dispose(
            bool disposing)
        {
            if (Handle != IntPtr.Zero)
            {
                UnsafeNativeMethods.DeleteDC(Handle);
                Handle = IntPtr.Zero;
            }

            base.Dispose(disposing);
        }
    }
}
