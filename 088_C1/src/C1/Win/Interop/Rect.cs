using System;
using System.Globalization;
using C1.Win.Interop;
using Strings = C1.Win.C1Themes.Strings;

namespace C1.Win.Interop
{
    /// <summary>
    /// The <see cref="Rect"/> structure represents axis-aligned rectangle in two-dimensional space.
    /// In functionality is almost equivalent to WPF's one, but has some GDI+ extensions too.
    /// It is used as auxiliary structure for rectangles calculations.
    /// </summary>
    internal struct Rect
    {
        #region Fields

        /// <summary>
        /// Never assigned, so Empty is always all zeros.
        /// </summary>
        private static Rect _empty;
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="Rect"/> structure initializing it with the specified parameters.
        /// </summary>
        /// <param name="location">Position of the upper-left corner of the rectangle.</param>
        /// <param name="size">Size of the rectangle</param>
        public Rect(Point location, Size size)
        {
            _x = location.X;
            _y = location.Y;
            _width = size.Width;
            _height = size.Height;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Rect"/> structure initializing it with the specified parameters.
        /// </summary>
        /// <param name="x">Horizontal position of the upper-left corner of the rectangle.</param>
        /// <param name="y">Vertical position of the upper-left corner of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public Rect(double x, double y, double width, double height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Initialize the new instance of the <see cref="Rect"/> structure
        /// from two arbitrary points: the top-left and the bottom-right
        /// </summary>
        /// <param name="point1">One of the opposite corners of the rectangle.</param>
        /// <param name="point2">Another oposite corner of the rectangle.</param>
        public Rect(Point point1, Point point2)
        {
            // The corners may come in any order; the smaller coordinates become the origin.
            _x = Math.Min(point1.X, point2.X);
            _y = Math.Min(point1.Y, point2.Y);

            // These widths are never negative, because the max minus the min is already at least
            // zero; the Max with 0 keeps that guarantee explicit.
            _width = Math.Max(Math.Max(point1.X, point2.X) - _x, 0);
            _height = Math.Max(Math.Max(point1.Y, point2.Y) - _y, 0);
        }

        #endregion

        #region Object Model

        /// <summary>
        /// Determines whether the specified object is a <see cref="Rect"/>
        /// structure that has the same location, width, and height as this
        /// <see cref="Rect"/> structure.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>true to indicate the specified object is a
        /// <see cref="Rect"/> structure and has the same coordinates,
        /// width and height as this <see cref="Rect"/> structure; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Rect))
            {
                return false;
            }

            // Reuses operator ==, so both equality paths compare the same four values exactly.
            return this == (Rect)obj;
        }

        /// <summary>
        /// Returns a hash value for the <see cref="Rect"/>.
        /// </summary>
        /// <returns>An integer value that specifies a hash value for this <see cref="Rect"/> structure.</returns>
        public override int GetHashCode()
        {
            // Only the integer parts are hashed, so rectangles that differ only in their fractions
            // collide; equal rectangles still hash alike.
            return (int)_x ^ (int)_y ^ (int)_width ^ (int)_height;
        }

        /// <summary>
        /// Deflates this rectangle using specified <see cref="Thickness"/>.
        /// </summary>
        /// <param name="th">An instance of the <see cref="Thickness"/>.</param>
        public void Deflate(Thickness th)
        {
            // Nothing clamps here, so a thickness larger than the rectangle leaves a negative
            // width or height, which IsEmpty then reports as empty.
            _x += th.Left;
            _y += th.Top;
            _width -= th.Left + th.Right;
            _height -= th.Top + th.Bottom;
        }

        /// <summary>
        /// Converts this <see cref="Rect"/> structure to a human-readable string.
        /// </summary>
        /// <returns>A string that represents this <see cref="Rect"/> structure.</returns>
        public override string ToString()
        {
            return string.Format("{{X={0}, Y={1}, Width={2}, Height={3}}}", _x, _y, _width, _height);
        }

        /// <summary>
        /// Determines if the specified point is contained within this rectangle.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <returns>This method returns true if the point represented by pt is contained within this Rectangle; otherwise false.</returns>
        public bool Contains(Point pt)
        {
            return Contains(pt.X, pt.Y);
        }

        /// <summary>
        /// Determines if the rectangle specified by the rect parameter is contained within this rectangle.
        /// </summary>
        /// <param name="rc">The rectangle to test.</param>
        /// <returns>This method returns true if the rectangle represented by rc is contained within this Rectangle, otherwise
        /// otherwise false.</returns>
        public bool Contains(Rect rc)
        {
            // Edges may touch: a rectangle lies inside itself, and so does an empty rectangle
            // placed on the border.
            return X <= rc.X && rc.Right <= Right && Y <= rc.Y && rc.Bottom <= Bottom;
        }

        /// <summary>
        /// Determines if the specified coordinates are contained within the rectangular region defined by this Rectangle.
        /// </summary>
        /// <param name="x">The x-coordinate of the area to test.</param>
        /// <param name="y">The y-coordinate of the area to test.</param>
        /// <returns>Returns true if the coordinate specified is contained within the rectangular region defined by this
        /// Rectangle else false.</returns>
        public bool Contains(double x, double y)
        {
            // The test is half-open, so the left and top edges are inside while the right and
            // bottom edges are outside; (0,0,10,10) contains (0,0) but not (10,5).
            return x >= _x && x < _x + _width && y >= _y && y < _y + _height;
        }

        /// <summary>
        /// Inflates this rectangle by the specified amount.
        /// </summary>
        /// <param name="left">Left offset.</param>
        /// <param name="top">Top offset.</param>
        /// <param name="right">Right offset.</param>
        /// <param name="bottom">Bottom offset.</param>
        public void Inflate(double left, double top, double right, double bottom)
        {
            // The sides grow independently; negative amounts shrink the rectangle with no
            // clamping.
            _x -= left;
            _y -= top;
            _width += left + right;
            _height += top + bottom;
        }

        /// <summary>
        /// Inflates this rectangle by the specified amount.
        /// </summary>
        /// <param name="size">The size that will inflate rectangle by the x-axis</param>
        public void Inflate(Size size)
        {
            // size.Width is added on the left and again on the right, and likewise for the height,
            // so each dimension grows by twice the size.
            Inflate(size.Width, size.Height);
        }

        /// <summary>
        /// Inflates this rectangle by the specified amount.
        /// </summary>
        /// <param name="x">The amount to inflate this rectangle horisonlally.</param>
        /// <param name="y">The amount to inflate this rectangle vertically.</param>
        public void Inflate(double x, double y)
        {
            _x -= x;
            _y -= y;
            // Each dimension grows by twice the amount: Inflate(2, 3) on (10,10,20,20) gives
            // (8,7,24,26).
            _width += x * 2;
            _height += y * 2;
        }

        /// <summary>
        /// Replaces this Rectangle with the intersection of itself and the specified Rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to intersect.</param>
        public void Intersect(Rect rect)
        {
            // Right must be read before _x is overwritten, and Bottom before _y, because both are
            // computed from the current origin.
            double r = Math.Min(Right, rect.Right);
            _x = Math.Max(_x, rect.X);
            double b = Math.Min(Bottom, rect.Bottom);
            _y = Math.Max(_y, rect.Y);

            // With >= a shared edge is kept as a zero-width or zero-height strip instead of being
            // reset.
            if ((r >= _x) && (b >= _y))
            {
                _width = r - _x;
                _height = b - _y;
            }
            else
            {
                // When the rectangles do not meet, the result becomes Rect.Empty at the origin,
                // not a rectangle with a negative size.
                _x = _y = _width = _height = 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Rectangle intersects with rect.
        /// </summary>
        /// <param name="rc">The rectangle to test.</param>
        /// <returns>This method returns true if there is any intersection, otherwise false.</returns>
        public bool IntersectsWith(Rect rc)
        {
            // Strict comparisons, so rectangles that only share an edge do not intersect, unlike
            // the result of Intersect.
            return (rc.X < Right) && (X < rc.Right) && (rc.Y < Bottom) && (Y < rc.Bottom);
        }

        /// <summary>
        /// Adjusts the location of this rectangle by the specified amount.
        /// </summary>
        /// <param name="x">The amount to offset the X of the location.</param>
        /// <param name="y">The amount to offset the Y of the location.</param>
        public void Offset(double x, double y)
        {
            _x += x;
            _y += y;
        }

        /// <summary>
        /// Adjusts the location of this rectangle by the specified amount.
        /// </summary>
        public void Offset(Point pt)
        {
            Offset(pt.X, pt.Y);
        }

        /// <summary>
        /// Converts this <see cref="Rect"/> structure to the <see cref="RectangleF"/> structure with the same component values.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.RectangleF ToRectangleF()
        {
            // Narrowing to float can lose precision for large or highly fractional values.
            return new System.Drawing.RectangleF((float)_x, (float)_y, (float)_width, (float)_height);
        }

        /// <summary>
        /// Converts this <see cref="Rect"/> structure to the <see cref="Rectangle"/> structure with the same component values.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Rectangle ToRectangle()
        {
            // Each component is rounded separately with Math.Round, which rounds halves to even:
            // 2.5 becomes 2 and 3.5 becomes 4. As a result Right and Bottom can shift by one.
            return new System.Drawing.Rectangle((int)Math.Round(_x), (int)Math.Round(_y), (int)Math.Round(_width), (int)Math.Round(_height));
        }

        #endregion

        #region Operators
        /// <summary>
        /// Compares two <see cref="Rect"/> structures. The result is specified by whether the
        /// values of the <see cref="X"/>, <see cref="Y"/>, <see cref="Width"/>
        /// and <see cref="Height"/> properties of the two <see cref="Rect"/>
        /// structures are equal.
        /// </summary>
        /// <param name="rect1">A <see cref="Rect"/> on the left side of the equality operator.</param>
        /// <param name="rect2">A <see cref="Rect"/> on the right of the equality operator.</param>
        /// <returns>true if the X, Y, Width and Height properties of the two
        /// <see cref="Rect"/> structures are equal; otherwise, false</returns>
        public static bool operator ==(Rect rect1, Rect rect2)
        {
            return (rect1.X == rect2.X) && (rect1.Y == rect2.Y) &&
                (rect1.Width == rect2.Width) && (rect1.Height == rect2.Height);
        }

        /// <summary>
        /// Compares two <see cref="Rect"/> structures. The result is specified by
        /// whether the values of the <see cref="X"/>, <see cref="Y"/>,
        /// <see cref="Width"/> or <see cref="Height"/> properties of the two
        /// <see cref="Rect"/> structures are unequal.
        /// </summary>
        /// <param name="rect1">A <see cref="Rect"/> on the left side of the inequality operator.</param>
        /// <param name="rect2">A <see cref="Rect"/> on the right side of the inequality operator.</param>
        /// <returns>true if any of the X, Y, Width and Height properties of the two
        /// <see cref="Rect"/> structures are not equal; otherwise, false</returns>
        public static bool operator !=(Rect rect1, Rect rect2)
        {
            return !(rect1 == rect2);
        }

        /// <summary>
        /// Converts a <see cref="System.Drawing.Rectangle"/> to the <see cref="Rect"/>.
        /// </summary>
        /// <param name="value">The <see cref="System.Drawing.Rectangle"/> to convert.</param>
        /// <returns>The converted <see cref="Rect"/>.</returns>
        public static implicit operator Rect(System.Drawing.Rectangle value)
        {
            return new Rect(value.X, value.Y, value.Width, value.Height);
        }

        /// <summary>
        /// Converts a <see cref="RectangleF"/> to the <see cref="Rect"/>.
        /// </summary>
        /// <param name="value">The <see cref="RectangleF"/> to convert.</param>
        /// <returns>The converted <see cref="Rect"/>.</returns>
        public static implicit operator Rect(System.Drawing.RectangleF value)
        {
            return new Rect(value.X, value.Y, value.Width, value.Height);
        }

        #endregion

        #region Type conversions

        /// <summary>
        /// Parses the string representations of the Rect coordinates in the
        /// <param name="s"> to their double-precision floating-point number equivalents.
        /// A return value indicates whether the conversion succeeded or failed.
        /// </summary>
        /// <param name="s">A string containing comma-delimited list of Double coordinates.</param>
        /// <param name="result">When this method returns, contains the Rect equivalent of the coordinates in the s, if the conversion succeeded,
        /// or Rect.Empty if the conversion failed.</param>
        /// <param name="throwException">If true - method throws exceptions on parsing errors, othewise return type indicates whether the conversion succeded or failed.</param>
        /// <returns>Returns true if conversion succeeded, othewise false</returns>
        public static bool Parse(string s, out Rect result, bool throwException)
        {
            // A failed parse reports Rect.Empty only through this assignment; a partly successful
            // TryParse below may already have written some fields.
            result = Empty;
            // s must not be null, because Split is called on it directly. The format is
            // "x,y,width,height", so "1,2,3,4" gives X=1, Y=2, Width=3, Height=4.
            string[] fo = s.Split(new[] { ',' });

            if (fo.Length != 4)
            {
                if (throwException)
                {
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(Rect).Name));
                }
                return false;
            }

            // The parse uses the invariant culture, so the decimal separator is always '.', and
            // ',' only separates values. NumberStyles.Any also allows thousands separators, but a
            // ',' can never reach a single value because the split has already removed it.
            if (double.TryParse(fo[0], NumberStyles.Any, CultureInfo.InvariantCulture, out result._x)
                && double.TryParse(fo[1], NumberStyles.Any, CultureInfo.InvariantCulture, out result._y)
                && double.TryParse(fo[2], NumberStyles.Any, CultureInfo.InvariantCulture, out result._width)
                && double.TryParse(fo[3], NumberStyles.Any, CultureInfo.InvariantCulture, out result._height))
            {
                return true;
            }

            if (throwException)
            {
                throw new Exception(string.Format(Strings.InvalidString, s, typeof(Rect).Name));
            }
            return false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance of the <see cref="Rect"/> structure initializing it with the specified parameters.
        /// </summary>
        /// <param name="left">Horizontal position of the upper-left corner of the rectangle.</param>
        /// <param name="top">Vertical position of the upper-left corner of the rectangle.</param>
        /// <param name="right">Horisontal position of the lower-right corner of the rectangle.</param>
        /// <param name="bottom">Vertical position of the lower-right corner of the rectangle.</param>
        public static Rect FromLTRB(double left, double top, double right, double bottom)
        {
            // A right edge smaller than the left edge gives a negative width; the values are not
            // normalized as the two-point constructor does.
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Inflate the specified <see cref="Rect"/> structure by the specified amount. 
        /// </summary>
        /// <param name="rc">The <see cref="Rect"/> that will be inflated.</param>
        /// <param name="x">The amount to inflate this <see cref="Rect"/> horisonlally.</param>
        /// <param name="y">The amount to inflate this <see cref="Rect"/> vertically.</param>
        /// <returns>The inflated <see cref="Rect"/>.</returns>
        public static Rect Inflate(Rect rc, double x, double y)
        {
            // rc is a copy, so the caller's rectangle is left unchanged.
            var rv = rc;
            rv.Inflate(x, y);
            return rv;
        }

        /// <summary>
        /// Returns the intersection of this two <see cref="Rect"/> structures.
        /// </summary>
        /// <param name="a">The first rectangle to test.</param>
        /// <param name="b">The second rectangle to test.</param>
        /// <returns>The intersection of two rectangles.</returns>
        public static Rect Intersect(Rect a, Rect b)
        {
            var rv = a;
            rv.Intersect(b);
            return rv;
        }

        /// <summary>
        /// Adjusts the location of the specified rectangle by the specified amount.
        /// </summary>
        /// <param name="r">The <see cref="Rect"/> to offset.</param>
        /// <param name="offset">The <see cref="Point"/> specifying how to offset the location of the <see cref="Rect"/>.</param>
        /// <returns>The offset rectangle.</returns>
        public static Rect Offset(Rect r, Point offset)
        {
            var rv = r;
            rv.Offset(offset);
            return rv;
        }

        /// <summary>
        /// Returns the union of two <see cref="Rect"/> structures.
        /// </summary>
        /// <param name="a">The first rectangle to test.</param>
        /// <param name="b">The second rectangle to test.</param>
        /// <returns>The union rectangle.</returns>
        public static Rect Union(Rect a, Rect b)
        {
            // The union covers both rectangles even when one of them is empty; a zero-size
            // rectangle at the origin still pulls the union out to (0,0).
            var x1 = Math.Min(a.X, b.X);
            var x2 = Math.Max(a.X + a.Width, b.X + b.Width);
            var y1 = Math.Min(a.Y, b.Y);
            var y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);

            return new Rect(x1, y1, x2 - x1, y2 - y1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the x-coordinate of the upper-left corner of this <see cref="Rect"/>.
        /// </summary>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the upper-left corner of this <see cref="Rect"/>.
        /// </summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Gets or sets the width of this <see cref="Rect"/>.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the height of this <see cref="Rect"/>.
        /// </summary>
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets the x-coordinate of the upper-left corner of this <see cref="Rect"/>. This property is read-only.
        /// </summary>
        public double Left
        {
            get { return _x; }
        }

        /// <summary>
        /// Gets the y-coordinate of the upper-left corner of this <see cref="Rect"/>. This property is read-only.
        /// </summary>
        public double Top
        {
            get { return _y; }
        }

        /// <summary>
        /// Gets the x-coordinate of the lower-right corner of this <see cref="Rect"/>. This property is read-only.
        /// </summary>
        public double Right
        {
            get { return _x + _width; }
        }

        /// <summary>
        /// Gets the y-coordinate of the lower-right corner of this <see cref="Rect"/>. This property is read-only.
        /// </summary>
        public double Bottom
        {
            get { return _y + _height; }
        }

        /// <summary>
        /// Gets or sets the coordinates of the upper-left corner of this <see cref="Rect"/> structure.
        /// </summary>
        public Point Location
        {
            get { return new Point(_x, _y); }
            set
            {
                _x = value.X;
                _y = value.Y;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Size"/> of this <see cref="Rect"/>.
        /// </summary>
        public Size Size
        {
            get { return new Size(_width, _height); }
            set
            {
                _width = value.Width;
                _height = value.Height;
            }
        }

        /// <summary>
        /// Tests whether this <see cref="Rect"/> has the height or the width less or equal than zero. This property is read-only.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // True for zero or negative sizes, so a rectangle with zero width but nonzero
                // height is still empty.
                return _width <= 0 || _height <= 0;
            }
        }

        /// <summary>
        /// Gets the coordinates of the upper-left corner of this <see cref="Rect"/> structure. This property is read-only.
        /// </summary>
        public Point TopLeft
        {
            get { return new Point(_x, _y); }
        }

        /// <summary>
        /// Gets the coordinates of the upper-right corner of this <see cref="Rect"/> structure. This property is read-only.
        /// </summary>
        public Point TopRight
        {
            get { return new Point(_x + _width, _y); }
        }

        /// <summary>
        /// Gets the coordinates of the lower-right corner of this <see cref="Rect"/> structure. This property is read-only.
        /// </summary>
        public Point BottomRight
        {
            get { return new Point(_x + _width, _y + _height); }
        }

        /// <summary>
        /// Gets the coordinates of the lower-left corner of this <see cref="Rect"/> structure. This property is read-only.
        /// </summary>
        public Point BottomLeft
        {
            get { return new Point(_x, _y + _height); }
        }

        /// <summary>
        /// Represents the Rect structure with the X and Y properties set to zero, and the Width and Height set to zero.
        /// </summary>
        public static Rect Empty
        {
            get { return _empty; }
        }
        #endregion

    }
}
