/*
 * Scales rectangles, points, sizes, paddings, integers and fonts by one zoom factor fixed at
 * construction. When the factor is exactly 1.0, every overload returns its input unchanged,
 * including the same Font instance. Integer scaling truncates toward zero, and the point, size,
 * padding and rectangle overloads are built on it. Font scaling creates a new Font whose size
 * keeps the fractional part of the original size.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region internalClass

    // ズーム
    internal class ZoomService
    {
        #region Private Members

        private const float DEFAULT_ZOOMFACTOR = 1.0F;
        private float _zoomFactor;

        #endregion

        public ZoomService(float zoomFactor)
        {
            _zoomFactor = zoomFactor;
        }

        #region Methods

        public bool IsDefault
        {
            get { return (_zoomFactor == DEFAULT_ZOOMFACTOR); }
        }

        public Rectangle Zoom(Rectangle rectangle)
        {
            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return rectangle;
            else
            {
                // Both corners are scaled instead of the size, so rectangles sharing an edge still
                // share it afterwards. Example with factor 1.5 and (1,1,3,3): corners (1,1) and
                // (4,4) become (1,1) and (6,6), giving size 5x5, whereas Zoom(Size) on 3x3 gives
                // 4x4.
                var topLeft = this.Zoom(rectangle.Location);
                var bottomRight =
                    this.Zoom(new Point(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height));
                return new Rectangle(
                    topLeft,
                    new Size(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
            }
        }

        public Font Zoom(Font font)
        {
            // Null stays null instead of throwing.
            if (font == null)
                return null;

            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return font;
            else
            {
                Font zoomFont = CreateNewFont(font);
                return zoomFont;
            }
        }
        
        private Font CreateNewFont(Font font)
        {
            // フォントは小数点第3位で四捨五入
            float src_fontsize = font.Size;
            // The source size is split into integer and fractional parts, with the fraction
            // rounded to three decimals; the zoomed size below is split the same way.
            float src_tmp = (float)(Math.Truncate(src_fontsize));
            float src_decimal = (src_fontsize - src_tmp);
            src_decimal = (float)Math.Round(src_decimal, 3);

            // ズーム後のフォントサイズを求めて、小数点第3位で四捨五入
            float dst_fontsize = src_fontsize * _zoomFactor;
            // The zoomed size is then moved down to the nearest value with the original fraction.
            // Example: 10.5 at factor 2 is 21.0, fraction 0 < 0.5, so 20.5; 9 at factor 1.5 is
            // 13.5, fraction 0.5 > 0, so 13.
            float dst_tmp = (float)(Math.Truncate(dst_fontsize));
            float dst_decimal = (dst_fontsize - dst_tmp);
            dst_decimal = (float)Math.Round(dst_decimal, 3);

            // 小数部を元のフォントサイズの小数部に揃える
            if (dst_decimal < src_decimal)
                dst_fontsize = (dst_tmp - 1.0F + src_decimal);
            else if (dst_decimal > src_decimal)
                dst_fontsize = (dst_tmp + src_decimal);

            // フォントサイズを変更
            dst_fontsize = (float)Math.Round(dst_fontsize, 3);
            // The Font constructor throws for a size of 0, so 0 becomes 0.1; for example 9 at
            // factor 0.05 is 0.45, which the fraction step takes to 0.
            if (dst_fontsize == 0)
                dst_fontsize = 0.1F;
            // Name, style, unit and GDI settings come from the source font; the returned Font is a
            // new object that the caller must dispose.
            return new Font(font.Name, dst_fontsize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }

        /// <summary>
        /// The cast truncates toward zero: 5 at factor 1.5 gives 7, and -3 gives -4.
        /// </summary>
        public int Zoom(int value)
        {
            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return value;
            else
                return (int)(value * _zoomFactor);
        }

        public Point Zoom(Point point)
        {
            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return point;
            else
                return new Point(Zoom(point.X), Zoom(point.Y));
        }

        public Size Zoom(Size size)
        {
            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return size;
            else
                return new Size(Zoom(size.Width), Zoom(size.Height));
        }

        public Padding Zoom(Padding padding)
        {
            if (_zoomFactor == DEFAULT_ZOOMFACTOR)
                return padding;
            else
            {
                // Padding.All is -1 when the four sides differ, so a non-negative All means
                // uniform sides and one scaled value is used; otherwise each side is scaled on its
                // own.
                if (padding.All >= 0)
                    return new Padding(this.Zoom(padding.All));
                else
                    return new Padding(
                        this.Zoom(padding.Left),
                        this.Zoom(padding.Top),
                        this.Zoom(padding.Right),
                        this.Zoom(padding.Bottom));
            }
        }
        #endregion
    }

    #endregion
}
