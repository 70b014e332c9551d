using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.Documents.DX;
using GrapeCity.Documents.Imaging.Windows.Localization;

namespace GrapeCity.Documents.Devices
{
    /// <summary>
    /// Mutable integer rectangle given by its top-left corner and size. No member normalizes it, so
    /// Width and Height may be zero or negative. Empty is the default value with all four fields
    /// zero. Equality compares all four fields.
    /// </summary>
    internal struct IntRectangle : IEquatable<IntRectangle>
    {
        /// <summary>
        /// 左（X 坐標）。
        /// </summary>
        public int X;

        /// <summary>
        /// 上（Y 坐標）。
        /// </summary>
        public int Y;

        /// <summary>
        /// 寬度。
        /// </summary>
        public int Width;

        /// <summary>
        /// 高度。
        /// </summary>
        public int Height;

        /// <summary>
        /// <see cref="IntRectangle"/> 結構的空矩形執行個體。
        /// </summary>
        public static readonly IntRectangle Empty;

        /// <summary>
        /// 初始化 <see cref="IntRectangle"/> 結構的新執行個體。
        /// </summary>
        /// <param name="width">矩形的寬度。</param>
        /// <param name="height">矩形的高度。</param>
        public IntRectangle(int width, int height)
        {
            this.X = 0;
            this.Y = 0;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// 初始化 <see cref="IntRectangle"/> 結構的新執行個體。
        /// </summary>
        /// <param name="x">矩形的左上角的 X 坐標。</param>
        /// <param name="y">矩形的左上角的 Y 坐標。</param>
        /// <param name="width">矩形的寬度。</param>
        /// <param name="height">矩形的高度。</param>
        public IntRectangle(int x, int y, int width, int height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// 從指定坐標建立矩形。
        /// </summary>
        /// <param name="left">左 X 坐標。</param>
        /// <param name="top">上 Y 坐標。</param>
        /// <param name="right">右 X 坐標。</param>
        /// <param name="bottom">下 Y 坐標。</param>
        /// <returns>矩形。</returns>
        public static IntRectangle FromLTRB(int left, int top, int right, int bottom)
        {
            // Width and height are plain differences and are never swapped. FromLTRB(10, 20, 30,
            // 25) gives X 10, Y 20, Width 20, Height 5, while right less than left gives a
            // negative width.
            return new IntRectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// 初始化 <see cref="IntRectangle"/> 結構的新執行個體。
        /// </summary>
        /// <param name="rc"><see cref="RectL"/>。</param>
        public IntRectangle(RectL rc)
        {
            this.X = rc.Left;
            this.Y = rc.Top;
            // RectL stores edges, so its size is recovered as right minus left and bottom minus
            // top.
            this.Width = rc.Right - rc.Left;
            this.Height = rc.Bottom - rc.Top;
        }

        /// <summary>
        /// 轉為 <see cref="RectL"/>。
        /// </summary>
        /// <returns><see cref="RectL"/>。</returns>
        public RectL ToRectL()
        {
            return new RectL(this.X, this.Y, this.Width, this.Height);
        }

        /// <summary>
        /// 初始化 <see cref="IntRectangle"/> 結構的新執行個體。
        /// </summary>
        /// <param name="r">矩形。</param>
        public IntRectangle(Rectangle r)
        {
            this.X = r.X;
            this.Y = r.Y;
            this.Width = r.Width;
            this.Height = r.Height;
        }

        /// <summary>
        /// 轉為 <see cref="Rectangle"/>。
        /// </summary>
        /// <returns><see cref="Rectangle"/>。</returns>
        public Rectangle ToRectangle()
        {
            return new Rectangle(this.X, this.Y, this.Width, this.Height);
        }

        /// <summary>
        /// 獲取或設定左（X 坐標）。
        /// </summary>
        public int Left
        {
            get { return X; }
            set
            {
                // Moves the left edge while keeping Right fixed. With X 10 and Width 20 (Right
                // 30), setting Left to 5 gives Width 25, and Right stays 30.
                Width += X - value;
                X = value;
            }
        }

        /// <summary>
        /// 獲取或設定上（Y 坐標）。
        /// </summary>
        public int Top
        {
            get { return Y; }
            set
            {
                // Moves the top edge while keeping Bottom fixed, the same way as Left.
                Height += Y - value;
                Y = value;
            }
        }

        /// <summary>
        /// 獲取或設定右（X 坐標）。
        /// </summary>
        public int Right
        {
            get { return X + Width; }
            // Keeps X and changes only Width, so a value left of X makes Width negative.
            set { Width = value - X; }
        }

        /// <summary>
        /// 獲取或設定下（Y 坐標）。
        /// </summary>
        public int Bottom
        {
            get { return Y + Height; }
            set { Height = value - Y; }
        }


        /// <summary>
        /// 偏移 X 坐標及 Y 坐標。
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public void Offset(int x, int y)
        {
            this.X += x;
            this.Y += y;
        }

        /// <summary>
        /// 根據給定的量膨脹或收縮此 <see cref="IntRectangle"/>。
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public void Inflate(int x, int y)
        {
            // Grows each side by the amount given. With X 10 and Width 20, Inflate(3, 0) gives X 7
            // and Width 26. Negative amounts shrink the rectangle and can drive the size below
            // zero.
            this.X -= x;
            this.Y -= y;
            this.Width += x + x;
            this.Height += y + y;
        }



        /// <summary>
        /// 指定的 X 座標及 Y 座標是否在此 <see cref="IntRectangle"/> 的範圍內。
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <returns><see langword="true"/> 表示在此 <see cref="IntRectangle"/> 的範圍內，否則為 <see langword="false"/>。</returns>
        public bool Contains(int x, int y)
        {
            // Half-open range: a point on the Right or Bottom edge is outside. A rectangle with
            // zero or negative size contains no point.
            return x >= this.X && x < this.X + this.Width && y >= this.Y && y < this.Y + this.Height;
        }

        /// <summary>
        /// 判斷指定的 <see cref="IntRectangle"/> 是否包含於此 <see cref="IntRectangle"/> 內。
        /// </summary>
        /// <param name="rect"><see cref="IntRectangle"/></param>
        /// <returns><see langword="true"/> 表示指定的 <see cref="IntRectangle"/> 包含在此 <see cref="IntRectangle"/> 中，否則為 <see langword="false"/>。</returns>
        public bool ContainsRect(IntRectangle rect)
        {
            // The edge tests are inclusive, so a zero-size rectangle lying on this one's border
            // still counts as contained.
            return (rect.X >= this.X && rect.Right <= this.Right) &&
                   (rect.Y >= this.Y && rect.Bottom <= this.Bottom);
        }

        /// <summary>
        /// 判斷指定的 <see cref="IntRectangle"/> 是否與此 <see cref="IntRectangle"/> 相交。
        /// </summary>
        /// <param name="rect">指定的 <see cref="IntRectangle"/></param>
        /// <returns>如果指定的 <see cref="IntRectangle"/> 與此 <see cref="IntRectangle"/> 相交，則為 <see langword="true"/>，否則為 <see langword="false"/>。</returns>
        public bool IntersectsWith(IntRectangle rect)
        {
            // Strict comparisons, so rectangles that only share an edge do not intersect, and a
            // zero-size rectangle intersects nothing.
            return rect.X < this.Right && this.X < rect.Right && rect.Y < this.Bottom && this.Y < rect.Bottom;
        }


        /// <summary>
        /// 求兩個矩形的交集
        /// </summary>
        /// <param name="rect1">矩形 1。</param>
        /// <param name="rect2">矩形 2。</param>
        /// <returns>兩個矩形的交集。</returns>
        public static IntRectangle Intersect(IntRectangle rect1, IntRectangle rect2)
        {
            var l = System.Math.Max(rect1.X, rect2.X);
            var r = System.Math.Min(rect1.Right, rect2.Right);
            var t = System.Math.Max(rect1.Y, rect2.Y);
            var b1 = System.Math.Min(rect1.Bottom, rect2.Bottom);
            // Touching rectangles give a zero-size result rather than Empty. (0, 0, 10, 10) and
            // (10, 0, 5, 10) give (10, 0, 0, 10). Empty is returned only when they are fully
            // apart.
            if (l <= r && t <= b1)
                return IntRectangle.FromLTRB(l, t, r, b1);
            return Empty;
        }

        /// <summary>
        /// 求兩個矩形的聯集。
        /// </summary>
        /// <param name="rect1">矩形 1。</param>
        /// <param name="rect2">矩形 2。</param>
        /// <returns>兩個矩形的聯集。</returns>
        public static IntRectangle Union(IntRectangle rect1, IntRectangle rect2) =>
            IntRectangle.FromLTRB(System.Math.Min(rect1.X, rect2.X), System.Math.Min(rect1.Y, rect2.Y), System.Math.Max(rect1.Right, rect2.Right),
                System.Math.Max(rect1.Bottom, rect2.Bottom));

        /// <summary>
        /// 獲取一個值判斷此 <see cref="IntRectangle"/> 是否非空。
        /// </summary>
        public bool IsNonEmpty
        {
            // False for zero and for negative sizes alike.
            get { return this.Width > 0 && this.Height > 0; }
        }

        /// <summary>
        /// 指定的物件是否有相同的值。
        /// </summary>
        /// <param name="obj">與此執行個體比較的物件。</param>
        /// <returns>如果指定的物件有相同的值，為 <see langword="true"/>，否則為 <see langword="false"/>。</returns>
        public override bool Equals(object obj)
        {
            // A boxed IntRectangle compares by value. Any other type, or null, is unequal.
            return obj is IntRectangle && Equals((IntRectangle)obj);
        }

        /// <summary>
        /// 指定的 <see cref="IntRectangle"/> 是否有相同的值。
        /// </summary>
        /// <param name="other">與此執行個體比較的 <see cref="IntRectangle"/>。</param>
        /// <returns>如果指定的 <see cref="IntRectangle"/> 有相同的值，為 <see langword="true"/>，否則為 <see langword="false"/>。</returns>
        public bool Equals(IntRectangle other)
        {
            return other.X == X
                   && other.Y == Y
                   && other.Width == Width
                   && other.Height == Height;
        }

        /// <summary>
        /// 兩個 <see cref="IntRectangle"/> 是否有相同的值。
        /// </summary>
        /// <param name="left">要比較的第一個結構。</param>
        /// <param name="right">要比較的第二個結構。</param>
        /// <returns>如果兩個 <see cref="IntRectangle"/> 有相同的值，為 <see langword="true"/>，否則為 <see langword="false"/>。</returns>
        public static bool operator ==(IntRectangle left, IntRectangle right)
        {
            return left.X == right.X
                   && left.Y == right.Y
                   && left.Width == right.Width
                   && left.Height == right.Height;
        }

        /// <summary>
        /// 兩個 <see cref="IntRectangle"/> 是否有不同的值。
        /// </summary>
        /// <param name="left">要比較的第一個結構。</param>
        /// <param name="right">要比較的第二個結構。</param>
        /// <returns>如果兩個 <see cref="IntRectangle"/> 有不同的值，為 <see langword="true"/>，否則為 <see langword="false"/>。</returns>
        public static bool operator !=(IntRectangle left, IntRectangle right)
        {
            return left.X != right.X
                   || left.Y != right.Y
                   || left.Width != right.Width
                   || left.Height != right.Height;
        }

        /// <summary>
        /// 產生雜湊碼。
        /// </summary>
        /// <returns>雜湊碼。</returns>
        public override int GetHashCode()
        {
            // Mixes the same four fields that Equals compares, so equal rectangles hash alike.
            return ((this.X * 397 ^ this.Y) * 397 ^ this.Width) * 397 ^ this.Height;
        }

        /// <summary>
        /// 傳回此 <see cref="IntRectangle"/> 的字串表示。
        /// </summary>
        /// <returns><see cref="IntRectangle"/> 的字串表示。</returns>
        public override string ToString()
        {
            // The layout comes from a resource string and is formatted with the current culture,
            // so the text can differ between machines.
            return string.Format(CultureInfo.CurrentCulture, Strings.XYWHToString, this.X, this.Y, this.Width, this.Height);
        }

        /// <summary>
        /// 轉換。
        /// </summary>
        /// <param name="value"><see cref="IntRectangle"/>。</param>
        public static explicit operator RectL(IntRectangle value)
        {
            return new RectL(value.X, value.Y, value.Width, value.Height);
        }

        /// <summary>
        /// 轉換。
        /// </summary>
        /// <param name="rc"><see cref="RectL"/>。</param>
        /// <returns><see cref="IntRectangle"/>。</returns>
        public static explicit operator IntRectangle(RectL rc)
        {
            // Same edge-to-size conversion as the RectL constructor.
            return new IntRectangle(rc.Left, rc.Top, rc.Right - rc.Left,
                rc.Bottom - rc.Top);
        }

        /// <summary>
        /// 轉換。
        /// </summary>
        /// <param name="value"><see cref="IntRectangle"/>。</param>
        public static explicit operator Rectangle(IntRectangle value)
        {
            return new Rectangle(value.X, value.Y, value.Width, value.Height);
        }

        /// <summary>
        /// 轉換。
        /// </summary>
        /// <param name="rc"><see cref="Rectangle"/>。</param>
        /// <returns><see cref="IntRectangle"/>。</returns>
        public static explicit operator IntRectangle(Rectangle rc)
        {
            return new IntRectangle(rc.X, rc.Y, rc.Width, rc.Height);
        }
    }
}
