/*
 * Draws a soft shadow around an owner window by placing a layered window that is FrameSize pixels
 * larger on every side and painting it with per-pixel alpha. ShadowBitmapBuilder renders and
 * caches a 32-bit image whose band fades from faint at the outer edge to darker toward the owner,
 * or a blank image used to erase. ShadowForm pushes that image to the screen through
 * UpdateLayeredWindow, positions itself with FollowMainWindow and redraws through PostDrawShadow
 * or DrawBitmap. Dragging the shadow's border resizes the owner: hit testing reports sizing edges,
 * WM_SIZING adjusts the proposed rectangle, and size changes are copied to the owner while
 * _isResizing is set.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Builds the image for the current Size and Mode and keeps one cached bitmap per mode until
    /// Invalidate clears both. Assigning Size invalidates only when the value actually differs.
    /// </summary>
    internal class ShadowBitmapBuilder
    {
        /// <summary>
        /// This is the thickness in pixels of the shadow band on each side and also the number of
        /// Gradient entries the drawing loops index. The drawing code repeats it as the literals 8
        /// and 16, so a change here has to be made there too.
        /// </summary>
        public const int FrameSize = 8;

        /// <summary>
        /// The base colour is black with alpha 150, and every shadow pixel scales this alpha by a
        /// Gradient factor.
        /// </summary>
        private static readonly Color FrameColor = Color.FromArgb(150, 0, 0, 0);

        /// <summary>
        /// Alpha factors run from the outer edge (index 0) inward (index 7). They rise, so the
        /// shadow darkens toward the owner window.
        /// </summary>
        private static readonly float[] Gradient = new[]
                                                       {
                                                           0.01f,
                                                           0.01f,
                                                           0.05f,
                                                           0.1f,
                                                           0.15f,
                                                           0.25f,
                                                           0.35f,
                                                           0.40f
                                                       };

        private Bitmap _shadowBitmap;
        private Bitmap _eraseBitmap;

        private Size _size;


        /// <summary>
        /// Returns the cached bitmap for the current Mode and builds it first if Invalidate or a
        /// size change dropped it. Switching Mode alone does not rebuild anything, because each
        /// mode keeps its own cache.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Bitmap result = null;

                if (Mode == ShadowBitmapRenderMode.Shadow)
                {
                    UpdateShadow();
                    result = _shadowBitmap;
                }
                else
                {
                    UpdateErase();
                    result = _eraseBitmap;
                }

                return result;
            }
        }

        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (value != _size)
                {
                    _size = value;
                    Invalidate();
                }
            }
        }

        public ShadowBitmapRenderMode Mode { get; set; }

        /// <summary>
        /// Drops both cached bitmaps, so the next Bitmap read rebuilds at the current Size.
        /// </summary>
        public void Invalidate()
        {
            _shadowBitmap = null;
            _eraseBitmap = null;
        }

        /// <summary>
        /// Sets height pixels one at a time downward from (x, y). Each pixel is replaced, not
        /// blended, and every coordinate must lie inside the bitmap or SetPixel throws.
        /// </summary>
        public static void DrawVerticalLine(Bitmap bitmap, int x, int y, int height, Color color)
        {
            for (int yIndex = 0; yIndex < height; yIndex++)
            {
                bitmap.SetPixel(x, y + yIndex, color);
            }
        }

        /// <summary>
        /// Works like DrawVerticalLine, but runs rightward for width pixels from (x, y).
        /// </summary>
        public void DrawHorizontalLine(Bitmap bitmap, int x, int y, int width, Color color)
        {
            for (int xIndex = 0; xIndex < width; xIndex++)
            {
                bitmap.SetPixel(x + xIndex, y, color);
            }
        }

        /// <summary>
        /// Scales the frame alpha by g and multiplies the colour channels by the resulting alpha,
        /// giving the premultiplied form that per-pixel alpha blending expects. For example, g =
        /// 0.01 gives alpha (byte)(0.01 × 150) = 1; the channels stay 0 because the frame colour is
        /// black.
        /// </summary>
        private static Color CreateShadowColorFromGradient(float g)
        {
            byte frameA = (byte)(g * FrameColor.A);
            float m = ((float)frameA) / 255;
            return Color.FromArgb(frameA, (int)(FrameColor.R * m), (int)(FrameColor.G * m), (int)(FrameColor.B * m));
        }

        /// <summary>
        /// frameIndex must be between 0 and FrameSize - 1.
        /// </summary>
        private static Color CreateShadowColorFromFrameIndex(int frameIndex)
        {
            return CreateShadowColorFromGradient(Gradient[frameIndex]);
        }

        /// <summary>
        /// Builds the image only when no cached one exists. The edges are drawn as lines that start
        /// FrameSize in from each corner, and then each 8×8 corner is filled pixel by pixel. Width
        /// and height must be positive for the Bitmap constructor; below 16, the edge loops draw
        /// nothing.
        /// </summary>
        public void UpdateShadow()
        {
            if (_shadowBitmap != null) { return; }

            _shadowBitmap = new Bitmap(this._size.Width, this._size.Height);


            // Left
            for (int i = 0; i < FrameSize; i++)
            {
                Color colorLeft = CreateShadowColorFromFrameIndex(i);
                // Column i of the left band uses Gradient[i], so column 0 at the outer edge is the
                // faintest. The line runs from y = 8 to 8 above the bottom, leaving the corners to
                // their own loops.
                DrawVerticalLine(_shadowBitmap, i, 8, _size.Height - 16, colorLeft);
            }

            // Right
            for (int i = 0; i < FrameSize; i++)
            {
                // Indices are mirrored so the innermost column (i = 0, at Width - 8) takes
                // Gradient[7], the darkest value, and the outermost column takes the faintest.
                Color colorRight = CreateShadowColorFromFrameIndex(FrameSize - i - 1);
                DrawVerticalLine(_shadowBitmap, _size.Width - 8 + i, 8, _size.Height - 16, colorRight);
            }

            // Top
            for (int i = 0; i < FrameSize; i++)
            {
                Color colorTop = CreateShadowColorFromFrameIndex(i);
                DrawHorizontalLine(_shadowBitmap, 8, i, _size.Width - 16, colorTop);
            }

            // Bottm
            for (int i = 0; i < FrameSize; i++)
            {
                // The rows are mirrored in the same way as the right band, so the row nearest the
                // owner is the darkest.
                Color colorBottom = CreateShadowColorFromFrameIndex(FrameSize - i - 1);
                DrawHorizontalLine(_shadowBitmap, 8, _size.Height - 8 + i, _size.Width - 16, colorBottom);
            }

            // Top left
            for (int i = 0; i < FrameSize; i++)
            {
                for (int j = 0; j < FrameSize; j++)
                {
                    // Each corner pixel takes the smaller of its column and row factors, scaled by
                    // 0.8, so the corner fades toward both outer edges. For example, i = 7, j = 0
                    // uses min(0.40, 0.01) × 0.8 = 0.008, which gives alpha (byte)(1.2) = 1.
                    Color c1 = CreateShadowColorFromGradient((Gradient[i] < Gradient[j] ? Gradient[i] : Gradient[j]) * 0.8f);
                    _shadowBitmap.SetPixel(i, j, c1);
                }
            }

            // Top right
            for (int i = 0; i < FrameSize; i++)
            {
                for (int j = 0; j < FrameSize; j++)
                {
                    // Only the column index is mirrored here, so the darkest pixel of this corner
                    // is at i = 0, j = 7, nearest the owner.
                    Color c1 = CreateShadowColorFromGradient((Gradient[FrameSize - i - 1] < Gradient[j] ? Gradient[FrameSize - i - 1] : Gradient[j]) * 0.8f);
                    _shadowBitmap.SetPixel(_size.Width - 8 + i, j, c1);
                }
            }

            // Bottom right
            for (int i = 0; i < FrameSize; i++)
            {
                for (int j = 0; j < FrameSize; j++)
                {
                    // Both indices are mirrored, so the darkest pixel of this corner is at i = 0,
                    // j = 0.
                    Color c1 = CreateShadowColorFromGradient((Gradient[FrameSize - i - 1] < Gradient[FrameSize - j - 1] ? Gradient[FrameSize - i - 1] : Gradient[FrameSize - j - 1]) * 0.8f);
                    _shadowBitmap.SetPixel(_size.Width - 8 + i, _size.Height - 8 + j, c1);
                }
            }

            // Bottom left
            for (int i = 0; i < FrameSize; i++)
            {
                for (int j = 0; j < FrameSize; j++)
                {
                    // Only the row index is mirrored, so the darkest pixel of this corner is at i
                    // = 7, j = 0.
                    Color c1 = CreateShadowColorFromGradient((Gradient[i] < Gradient[FrameSize - j - 1] ? Gradient[i] : Gradient[FrameSize - j - 1]) * 0.8f);
                    _shadowBitmap.SetPixel(i, _size.Height - 8 + j, c1);
                }
            }
        }

        /// <summary>
        /// Creates a blank bitmap of the current size. Pushing it removes the shadow from the
        /// screen while the layered window keeps its bounds.
        /// </summary>
        public void UpdateErase()
        {
            if (_eraseBitmap != null) { return; }

            _eraseBitmap = new Bitmap(this._size.Width, this._size.Height);
        }
    }

    /// <summary>
    /// A layered window kept FrameSize pixels outside its owner on every side. While _isResizing
    /// marks a drag of this form's own border, size changes flow from this form to the owner, and
    /// FollowMainWindow and PostDrawShadow do nothing. At other times this form follows the owner.
    /// </summary>
    internal class ShadowForm : Form
    {
        private readonly Timer _timer;
        private readonly ShadowBitmapBuilder _bitmapBuilder = new ShadowBitmapBuilder();

        public ShadowForm()
        {
            // The timer fires once: OnTimer disables it on the first tick, so each time
            // PostDrawShadow enables it, one redraw happens about 100 ms later.
            _timer = new Timer() { Interval = 100 };
            _timer.Tick += OnTimer;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Style is replaced rather than combined, leaving only a thick sizing frame.
                // WS_EX_LAYERED is what lets SelectBitmap paint through UpdateLayeredWindow.
                CreateParams createParams = base.CreateParams;
                createParams.Style = WS_THICKFRAME;
                createParams.ExStyle = unchecked((int)(uint)((uint)NativeMethods.ExtendedWindowStyles.WS_EX_LAYERED));
                return createParams;
            }
        }

        /// <summary>
        /// Invoke runs the body on the form's UI thread and needs a created handle, which is why
        /// the first check is there. Nothing is scheduled during a border drag. When the owner
        /// itself has an owner, the shadow is redrawn at once; otherwise the timer defers the
        /// redraw.
        /// </summary>
        public void PostDrawShadow()
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (_isResizing)
            {
                return;
            }

            Invoke((MethodInvoker)delegate
                {
                    if (this.Owner != null && this.Owner.Owner != null)
                    {
                        this.OnTimer(this, EventArgs.Empty);
                    }
                    else
                    {
                        _timer.Enabled = true;
                    }
                });
        }

        /// <summary>
        /// Posts rather than sends, so the owner handles the message after this form finishes its
        /// current one.
        /// </summary>
        private void MoveFocusToMainWindow()
        {
            NativeMethods.PostMessage(this.Owner.Handle, WM_SETFOCUS, 0, IntPtr.Zero);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!_isResizing)
            {
                // Focus should always remain in the main window.
                MoveFocusToMainWindow();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnResizeBegin(EventArgs e)
        {
            base.OnResizeBegin(e);

            // We need to erase when resizing begins to follow the main windows.
            DrawBitmap(ShadowBitmapRenderMode.Erase);

            // _initialCorrection makes the first WM_SIZING of this drag pull every side in by
            // FrameSize. Without that, the owner, which copies this form's bounds while
            // _isResizing is set, would take on the shadow band as well.
            _isResizing = true;
            _initialCorrection = true;
        }


        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            var bounds = this.Bounds;
            this.Owner.Bounds = bounds;
            // _isResizing must be cleared before FollowMainWindow, which returns early while it is
            // set. The owner takes the final bounds first, and then this form is expanded around
            // it again.
            _isResizing = false;
            FollowMainWindow();
            // Focus should always remain in the main window.
            MoveFocusToMainWindow();
            DrawBitmap(ShadowBitmapRenderMode.Shadow);
        }

        /// <summary>
        /// For an owner at (100, 50) sized 400×300, the shadow bounds are (92, 42) sized 416×316.
        /// Bounds are assigned only when they differ, and _suppressMainWindowResize stops
        /// OnSizeChanged from copying the expanded bounds back to the owner.
        /// </summary>
        public void FollowMainWindow()
        {
            if (_isResizing)
            {
                return;
            }

            var mwbounds = this.Owner.Bounds;
            mwbounds.X -= ShadowBitmapBuilder.FrameSize;
            mwbounds.Y -= ShadowBitmapBuilder.FrameSize;
            mwbounds.Width += ShadowBitmapBuilder.FrameSize + ShadowBitmapBuilder.FrameSize;
            mwbounds.Height += ShadowBitmapBuilder.FrameSize + ShadowBitmapBuilder.FrameSize;

            if (this.Bounds != mwbounds)
            {
                _suppressMainWindowResize = true;
                this.Bounds = mwbounds;
                _suppressMainWindowResize = false;
            }
        }

        /// <summary>
        /// Shows the form only when there is an owner in its normal state and this form is hidden.
        /// Show(Owner) keeps it as an owned window.
        /// </summary>
        public void ShowShadowWindow()
        {
            if (this.Owner != null
                && this.Owner.WindowState != FormWindowState.Maximized
                && this.Owner.WindowState != FormWindowState.Minimized
                && !this.Visible)
            {
                Show(Owner);
            }
        }

        public void HideShadowWindow()
        {
            this.Hide();
        }

        /// <summary>
        /// Assigning Size rebuilds the cached bitmap only when the form's size changed, and the
        /// result is pushed to the screen at once.
        /// </summary>
        public void UpdateBitmap()
        {
            if (IsDisposed)
            {
                return;
            }

            _bitmapBuilder.Size = this.Bounds.Size;
            SelectBitmap(_bitmapBuilder.Bitmap);
        }

        public void DrawBitmap(ShadowBitmapRenderMode mode)
        {
            _bitmapBuilder.Mode = mode;
            UpdateBitmap();
        }

        /// <summary>
        /// Turns the timer off first so the tick happens only once, then shows the form, aligns it
        /// to the owner and paints the shadow.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            ShowShadowWindow();
            FollowMainWindow();
            // Draw current bitmap.
            DrawBitmap(ShadowBitmapRenderMode.Shadow);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Rows are top, middle and bottom; columns are left, centre and right. WndProc indexes the
        /// table as hits[x, y], with x picking the row, so the default cell (1, 1) is HTCLIENT.
        /// </summary>
        private static readonly NativeMethods.HitTestValues[,] hits = new[,]
        {
            {
                NativeMethods.HitTestValues.HTTOPLEFT, NativeMethods.HitTestValues.HTTOP, NativeMethods.HitTestValues.HTTOPRIGHT
            },
            {
                NativeMethods.HitTestValues.HTLEFT, NativeMethods.HitTestValues.HTCLIENT, NativeMethods.HitTestValues.HTRIGHT
            },
            {
                NativeMethods.HitTestValues.HTBOTTOMLEFT, NativeMethods.HitTestValues.HTBOTTOM, NativeMethods.HitTestValues.HTBOTTOMRIGHT
            },
        };

        /// <summary>
        /// This is the width of the band along each edge of this window that hit testing reports as
        /// a sizing border.
        /// </summary>
        private const int sizing_area = 30; // px

        private const int WS_THICKFRAME = 0x00040000;

        /// <summary>
        /// Set when a resize begins and cleared by the first WM_SIZING, so the inward correction
        /// runs once per drag.
        /// </summary>
        private bool _initialCorrection;
        private bool _isResizing;
        /// <summary>
        /// True only during FollowMainWindow's own Bounds assignment.
        /// </summary>
        private bool _suppressMainWindowResize;
        const int WM_SETFOCUS = 0x0402;

        /// <summary>
        /// The minimum tracking size of 26 by 26 pixels, used both for WM_GETMINMAXINFO and for the
        /// clamp in WM_SIZING.
        /// </summary>
        private NativeMethods.SIZE GetMinMaxInfo()
        {
            return new NativeMethods.SIZE(26, 26);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            UpdateBitmap();

            // During a border drag, every size change is copied to the owner unless the change
            // came from FollowMainWindow. The repaint above runs on every size change.
            if (!_suppressMainWindowResize && _isResizing)
            {
                this.Owner.Bounds = this.Bounds;
            }
        }

        protected override void WndProc(ref Message message)
        {
            WM msg = (WM)(uint)message.Msg;
            switch (msg)
            {
                // Non-client double-clicks are forwarded to the owner and are not passed to the
                // base handler.
                case WM.NCLBUTTONDBLCLK:
                    {
                        NativeMethods.PostMessage(this.Owner.Handle, message.Msg, (int)message.WParam, (IntPtr)message.WParam);
                        break;
                    }
                case WM.GETMINMAXINFO:
                    {
                        // Only the minimum track size is changed before the structure is written
                        // back; the other members are left as received.
                        var mmi = (NativeMethods.MINMAXINFO)message.GetLParam(typeof(NativeMethods.MINMAXINFO));

                        var size = GetMinMaxInfo();
                        mmi.ptMinTrackSize.x = size.cx;
                        mmi.ptMinTrackSize.y = size.cy;
                        Marshal.StructureToPtr(mmi, message.LParam, true);
                        break;
                    }
                case WM.NCHITTEST:
                    {
                        // For a fixed-size owner, the method returns without calling base or
                        // setting Result, so no sizing edge is reported.
                        if (Owner.MinimumSize == Owner.MaximumSize)
                        {
                            return;
                        }
                        Point mp = Control.MousePosition;
                        Rectangle sb = this.Bounds;

                        // x picks the row of hits and y the column, and 1 means the middle. A
                        // pointer 10 px below the top and 5 px left of the right edge gives x = 0,
                        // y = 2, which is HTTOPRIGHT. Top is tested before bottom and left before
                        // right, so on a window narrower than twice sizing_area the top and left
                        // bands win.
                        int x = 1;
                        int y = 1;

                        // Determine if the point is at the top or bottom of the window
                        if (mp.Y >= sb.Top && mp.Y < sb.Top + sizing_area)
                        {
                            x = 0;
                        }
                        else if (mp.Y < sb.Bottom && mp.Y >= sb.Bottom - sizing_area)
                        {
                            x = 2;
                        }

                        // Determine if the point is at the left or right of the window
                        if (mp.X >= sb.Left && mp.X < sb.Left + sizing_area)
                        {
                            y = 0;
                        }
                        else if (mp.X < sb.Right && mp.X >= sb.Right - sizing_area)
                        {
                            y = 2;
                        }

                        message.Result = (IntPtr)(int)hits[x, y];
                        break;
                    }
                case WM.SIZING:
                    {
                        var rect = (NativeMethods.RECT)message.GetLParam(typeof(NativeMethods.RECT));

                        // The first message of a drag pulls every side in by FrameSize. Later
                        // messages pull only the dragged side or sides in.
                        if (_initialCorrection)
                        {
                            _initialCorrection = false;
                            rect.Left += ShadowBitmapBuilder.FrameSize;
                            rect.Top += ShadowBitmapBuilder.FrameSize;
                            rect.Right -= ShadowBitmapBuilder.FrameSize;
                            rect.Bottom -= ShadowBitmapBuilder.FrameSize;
                        }
                        else
                        {
                            var size = GetMinMaxInfo();
                            int minWidth = size.cx;
                            int minHeight = size.cy;
                            int boundWidth = rect.Right - rect.Left;
                            int boundHeight = rect.Bottom - rect.Top;
                            // The clamp keeps the result no smaller than the minimum. A width of
                            // 100 gives min(8, 74) = 8, while a width of 30 gives min(8, 4) = 4,
                            // leaving exactly 26.
                            var pixWidth = Math.Min(ShadowBitmapBuilder.FrameSize, boundWidth - minWidth);
                            var pixHeight = Math.Min(ShadowBitmapBuilder.FrameSize, boundHeight - minHeight);

                            var sws = (NativeMethods.SizingWindowSide)(int)message.WParam;
                            switch (sws)
                            {
                                case NativeMethods.SizingWindowSide.Left:
                                    rect.Left += pixWidth;
                                    break;
                                case NativeMethods.SizingWindowSide.Right:
                                    rect.Right -= pixWidth;
                                    break;
                                case NativeMethods.SizingWindowSide.Top:
                                    rect.Top += pixHeight;
                                    break;
                                case NativeMethods.SizingWindowSide.Bottom:
                                    rect.Bottom -= pixHeight;
                                    break;
                                case NativeMethods.SizingWindowSide.TopLeft:
                                    rect.Top += pixHeight;
                                    rect.Left += pixWidth;
                                    break;
                                case NativeMethods.SizingWindowSide.TopRight:
                                    rect.Top += pixHeight;
                                    rect.Right -= pixWidth;
                                    break;
                                case NativeMethods.SizingWindowSide.BottomLeft:
                                    rect.Bottom -= pixHeight;
                                    rect.Left += pixWidth;
                                    break;
                                case NativeMethods.SizingWindowSide.BottomRight:
                                    rect.Bottom -= pixHeight;
                                    rect.Right -= pixWidth;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // The adjusted rectangle is written back into the system's buffer, and a
                        // Result of 1 (TRUE) reports that the message was processed.
                        Marshal.StructureToPtr(rect, message.LParam, true);
                        message.Result = (IntPtr)1;
                        break;
                    }
                case WM.NCCALCSIZE:
                    // don't do anything to force the client area to be the what was passed in
                    break;
                default:
                    base.WndProc(ref message);
                    break;
            }
        }

        /// <summary>
        /// Requires 32bpp ARGB pixels, which new Bitmap(width, height) in ShadowBitmapBuilder
        /// produces. The bitmap is selected into a memory DC compatible with the screen and handed
        /// to UpdateLayeredWindow, which combines per-pixel alpha with opacity as a constant alpha
        /// over the whole image; 255 leaves it unchanged.
        /// </summary>
        public void SelectBitmap(Bitmap bitmap, int opacity = 255)
        {
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
                throw new ApplicationException("The bitmap must be 32bpp with alpha-channel.");

            // The device context of the screen
            IntPtr screenDc = NativeMethods.GetDC(IntPtr.Zero);

            // The device context of our memory bitmap
            IntPtr memDc = NativeMethods.CreateCompatibleDC(screenDc);

            IntPtr hGdiObj = IntPtr.Zero;
            IntPtr hTmp = IntPtr.Zero;

            try
            {
                // Get the GDI handle to the bitmap
                hGdiObj = bitmap.GetHbitmap(Color.FromArgb(0));

                // Select the bitmap into the memory device context
                hTmp = NativeMethods.SelectObject(memDc, hGdiObj);

                // UpdateLayeredWindow also moves and sizes the window to topPos and size, so the
                // window takes the bitmap's dimensions.
                NativeMethods.SIZE size = new NativeMethods.SIZE(bitmap.Width, bitmap.Height);
                NativeMethods.POINT pointSource = new NativeMethods.POINT(0, 0);
                NativeMethods.POINT topPos = new NativeMethods.POINT(Left, Top);

                NativeMethods.BLENDFUNCTION blend = new NativeMethods.BLENDFUNCTION();
                blend.BlendOp = NativeMethods.AC.SRC_OVER;
                blend.BlendFlags = 0x00;
                blend.SourceConstantAlpha = (byte)opacity;
                blend.AlphaFormat = NativeMethods.AC.SRC_ALPHA;

                NativeMethods.UpdateLayeredWindow(
                    Handle, screenDc, ref topPos, size, memDc, ref pointSource, 0, ref blend, NativeMethods.ULW.ALPHA);
            }
            finally
            {
                // Cleanup runs even if a call above throws. The screen DC is released, and the
                // previous object is reselected before the HBITMAP is deleted, because a GDI
                // object still selected into a DC should not be deleted.
                NativeMethods.ReleaseDC(IntPtr.Zero, screenDc);
                if (hGdiObj != IntPtr.Zero)
                {
                    // Restore the initial state.
                    NativeMethods.SelectObject(memDc, hTmp);
                    //Delete the handle
                    NativeMethods.DeleteObject(hGdiObj);
                }

                NativeMethods.DeleteDC(memDc);
            }
        }
    }
}
