/*
 * Draws into an off-screen image first and copies the result onto the target Graphics when
 * disposed. The constructor remembers the target Graphics and rectangle, then creates either a
 * Metafile or a Bitmap of the same size with its origin at 0,0. Callers draw through the Graphics
 * property inside Bounds and must then call Dispose, which is the step that puts the drawing on
 * the target. Creating a metafile borrows an HDC from one static 1x1 bitmap Graphics shared by
 * every instance, so that step runs under a static lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // 印刷の補助クラス
    internal class PrintBuffer : IDisposable
    {
        // Fields
        private Rectangle _oldBounds;
        private Graphics _oldGraphics;
        private Rectangle _newBounds;
        private Graphics _newGraphics;
        private Image _image;
        private readonly bool _forGdi;
        private static readonly Graphics DefaultGraphics = Graphics.FromImage(new Bitmap(1, 1));
        private static readonly object SyncRoot = new object();

        // Methods
        public PrintBuffer(Graphics graphics, Rectangle bounds, FlatStyle flatStyle)
            : this(graphics, bounds, ((flatStyle == FlatStyle.Standard) || (flatStyle == FlatStyle.System)) && Application.RenderWithVisualStyles)
        {
        }

        /// <summary>
        /// The FlatStyle overload passes true here only for Standard or System styles while
        /// Application.RenderWithVisualStyles is on; any other style gets a Bitmap.
        /// </summary>
        public PrintBuffer(Graphics graphics, Rectangle bounds, bool forGdi)
        {
            this._oldGraphics = graphics;
            this._oldBounds = bounds;
            this._forGdi = forGdi;
            // The buffer keeps the target's size but starts at 0,0, so drawing code must use
            // Bounds rather than the target rectangle.
            this._newBounds = new Rectangle(Point.Empty, this._oldBounds.Size);
            bool flag = false;
            do
            {
                flag = false;
                if (forGdi)
                {
                    // GetHdc holds the shared DefaultGraphics until ReleaseHdc, so concurrent
                    // constructors take turns here.
                    lock (SyncRoot)
                    {
                        nint hdc = DefaultGraphics.GetHdc();
                        // The frame is 100 times the pixel size, and Dispose draws the metafile
                        // back at 100 times the target size, so the two factors must change
                        // together.
                        this._image = new Metafile(hdc, new Rectangle(0, 0, this._newBounds.Width * 100, this._newBounds.Height * 100), MetafileFrameUnit.Pixel);
                        DefaultGraphics.ReleaseHdc(hdc);
                    }
                }
                else
                {
                    this._image = new Bitmap(this._newBounds.Width, this._newBounds.Height);
                }
                this._newGraphics = Graphics.FromImage(this._image);
                // For a metafile buffer in a 64-bit process, the new Graphics' HDC is read as a
                // 32-bit integer; if that is negative, both Graphics and image are disposed and
                // the loop builds a fresh pair.
                if (forGdi && (IntPtr.Size == 8))
                {
                    IntPtr handle = this._newGraphics.GetHdc();
                    if (handle.ToInt32() < 0)
                    {
                        flag = true;
                    }
                    this._newGraphics.ReleaseHdc(handle);
                    if (flag)
                    {
                        this._newGraphics.Dispose();
                        this._image.Dispose();
                    }
                }
            }
            while (flag);
            this._newGraphics.PageUnit = GraphicsUnit.Pixel;
        }
        #region IDispose

        /// <summary>バッファの内容を元のグラフィックに描画し、リソースを解放します。</summary>
        public void Dispose()
        {
            // Flushing and disposing the buffer Graphics first ensures all drawing is in the image
            // before it is copied.
            this._newGraphics.Flush();
            this._newGraphics.Dispose();
            if (this._forGdi)
            {
                this._oldGraphics.DrawImage(this._image, this._oldBounds.X, this._oldBounds.Y, this._oldBounds.Width * 100, this._oldBounds.Height * 100);
            }
            else
            {
                InterpolationMode interpolationMode = this._oldGraphics.InterpolationMode;
                // Nearest-neighbour copying keeps the bitmap's pixels unblended; the caller's
                // interpolation mode is restored in finally even if DrawImage throws.
                this._oldGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                try
                {
                    this._oldGraphics.DrawImage(this._image, this._oldBounds);
                }
                finally
                {
                    this._oldGraphics.InterpolationMode = interpolationMode;
                }
            }
            this._image.Dispose();
        }

        #endregion

        #region properties

        /// <summary>PrintBufferクラスによって使用されるバッファの境界を取得します。</summary>
        public Rectangle Bounds
        {
            get
            {
                return this._newBounds;
            }
        }

        /// <summary>PrintBufferクラスによって使用されるバッファのグラフィックを取得します。</summary>
        public Graphics Graphics
        {
            get
            {
                return this._newGraphics;
            }
        }

        #endregion
    }
}
