using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Native;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Hidden from IntelliSense because it is infrastructure for the grid's own painting.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadWindowGraphics : WindowsGraphics
    {
        const int GM_COMPATIBLE = 1;
        const int GM_ADVANCED = 2;

        IDeviceContext _deviceContext;
        bool _hasBackupClip;
        int _oldGraphicMode;
        IntPtr _oldClipRgn;
        XFORM _transform;
        int _hdcUsedCount;
        IntPtr _paintingHdc;

        public IDeviceContext DeviceContext => _deviceContext;
        public SpreadWindowGraphics(IDeviceContext deviceContext, int overrideDpi = 0) : base(overrideDpi)
        {
            _deviceContext = deviceContext;
        }

        /// <summary>
        /// The 154 drawing surface over this graphics' GDI+ Graphics for the workbook at the zoom (shapes, lines, text
        /// drawn through GrapeCity.Drawing; GdiDrawingContext). It draws on the same Graphics: no HDC of this object may
        /// be held while it draws.
        /// </summary>
        public GrapeCity.Drawing.IDrawingContext CreateDrawingSurface(Workbook workbook, double zoomScale = 1.0)
        {
            return new GdiDrawingContext((Graphics)_deviceContext, workbook, zoomScale);
        }

        public bool IsViewPainting
        {
            get;
            set;
        }

        protected internal override IntPtr GetHdc(bool painting)
        {
            IntPtr hdc = Hdc;

            // The HDC is acquired once and reference-counted. Nested calls only increase
            // _hdcUsedCount.
            if (hdc == IntPtr.Zero)
            {
                IDeviceContext deviceContext = _deviceContext;

                if (deviceContext == null)
                    return base.GetHdc(true);

                if (painting && deviceContext is Graphics g)
                {
                    // The Graphics transform and clip must be read before GetHdc, because the
                    // Graphics object cannot be used while its HDC is held.
                    var preserveTransform = PreserveTransform;
                    var newTransform = preserveTransform ? Matrix2XFORM(g.Transform) : default;
                    // GetHrgn creates a new GDI region that this method owns. It is deleted once
                    // it has been selected.
                    var clip = g.Clip.GetHrgn(g);
                    
                    hdc = _paintingHdc =g.GetHdc();

                    if (preserveTransform)
                    {
                        // SetWorldTransform works only in GM_ADVANCED mode. The old mode and
                        // transform are saved so they can be restored.
                        _oldGraphicMode = GdiNative.SetGraphicsMode(hdc, GM_ADVANCED);
                        GdiNative.GetWorldTransform(hdc, out _transform);
                        GdiNative.SetWorldTransform(hdc, ref newTransform);
                    }
                    // Mode 1 is TRANSPARENT, so text drawing does not paint a background box.
                    GdiNative.SetBkMode(hdc, 1);

                    // GetClipRgn returns 1 when a clip region exists and copies it into the
                    // region _oldClipRgn holds. 0 means there was none and -1 means an error, so in
                    // both cases nothing is saved.
                    _oldClipRgn = GdiNative.CreateRectRgn(0, 0, 0, 0);
                    var set = GdiNative.GetClipRgn(hdc, _oldClipRgn) > 0 ;
                    if (!set)
                    {
                        GdiNative.DeleteObject(_oldClipRgn);
                        _oldClipRgn = IntPtr.Zero;
                    }

                    _hasBackupClip = true;
                    // SelectClipRgn copies the region into the DC, so the handle can be deleted
                    // right away.
                    GdiNative.SelectClipRgn(hdc, clip);
                    GdiNative.DeleteObject(clip);
                }
                else
                {
                    hdc = deviceContext.GetHdc();
                }

                Hdc = hdc;
                _hdcUsedCount = 1;
            }
            else
                _hdcUsedCount++;

            return hdc;
        }

        /// <summary>
        /// The last release gives the device's HDC back; a painting Graphics' HDC first gets back the
        /// clip region, world transform and graphics mode GetHdc saved. An HDC of the base's own (no
        /// device; calls nested in it count here) goes back through the base.
        /// </summary>
        protected internal override void ReleaseHdc()
        {
            if (_hdcUsedCount == 0)
            {
                base.ReleaseHdc();
                return;
            }
            if (--_hdcUsedCount > 0 || _deviceContext == null)
                return;
            IntPtr hdc = Hdc;
            if (_hasBackupClip)
            {
                GdiNative.SelectClipRgn(hdc, _oldClipRgn);
                if (_oldClipRgn != IntPtr.Zero)
                    GdiNative.DeleteObject(_oldClipRgn);
                _oldClipRgn = IntPtr.Zero;
                _hasBackupClip = false;
            }
            if (_oldGraphicMode != 0)
            {
                GdiNative.SetWorldTransform(hdc, ref _transform);
                GdiNative.SetGraphicsMode(hdc, _oldGraphicMode);
                _oldGraphicMode = 0;
            }
            _paintingHdc = IntPtr.Zero;
            _deviceContext.ReleaseHdc();
            Hdc = IntPtr.Zero;
        }

        // WindowsGraphics has Dispose() only: this one hides it, releasing an HDC still held first.
        public new void Dispose()
        {
            if (_hdcUsedCount != 0)
            {
                _hdcUsedCount = 1;
                ReleaseHdc();
            }
            base.Dispose();
            _deviceContext = null;
        }

        private XFORM Matrix2XFORM(Matrix m)
        {
            float[] elements = m.Elements;
            // The Matrix elements are m11, m12, m21, m22, dx, dy, which is the same order as the
            // XFORM fields.
            return new XFORM(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }
    }
}
