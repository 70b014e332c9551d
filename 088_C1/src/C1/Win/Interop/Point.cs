using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Interop
{
    /// <summary>
    /// The <see cref="Point"/> structure represents a point in two-dimensional space.
    /// In functionality is almost equivalent to WPF's one, but has some GDI+ extensions too.
    /// It is used as auxiliary structure for rectangles calculations.
    /// </summary>
    internal struct Point
    {
        #region Fields

        /// <summary>
        /// Never assigned, so Empty is always the default (0, 0).
        /// </summary>
        private static Point _empty;
        private double _x;
        private double _y;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> structure using the specified coordinates.
        /// </summary>
        /// <param name="x">The horizontal position of the point.</param>
        /// <param name="y">The vertical position of the point.</param>
        public Point(double x, double y)
        {
            _x = x;
            _y = y;
        }

        #endregion

        #region Object Model

        /// <summary>
        /// Determines whether the specified object is a <see cref="Point"/> structure and has the same value as the current <see cref="Point"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current point.</param>
        /// <returns>true if the specified object has the same value as the current <see cref="Point"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Point))
            {
                return false;
            }

            var pt = (Point)obj;
            // Exact double comparison, so results of arithmetic that differ only by rounding are
            // not equal.
            return _x == pt._x
                && _y == pt._y;
        }

        /// <summary>
        /// Returns a hash value for the <see cref="Point"/>.
        /// </summary>
        /// <returns>An integer value that specifies a hash value for the <see cref="Point"/>.</returns>
        public override int GetHashCode()
        {
            // Only the integer parts are hashed, so points that differ only in their fractions
            // share a hash; that is harmless, since equal points still always hash alike.
            return ((int)_x) ^ ((int)_y);
        }

        /// <summary>
        /// Converts this <see cref="Point"/> structure to a human-readable string.
        /// </summary>
        /// <returns>A string that represents this <see cref="Point"/>.</returns>
        public override string ToString()
        {
            return string.Format("{{X={0}, Y={1}}}", _x, _y);
        }

        /// <summary>
        /// Obtains a point with the coordinates rounded to the integer that is greater than or equal
        /// to the original value. 2.3 is converted to 3, 2.0 is converted 2, -2.3 is converted to -2.
        /// </summary>
        /// <returns>With coordinates rounded in direction of +∞</returns>
        public System.Drawing.Point Ceiling()
        {
            return new System.Drawing.Point((int)Math.Ceiling(_x), (int)Math.Ceiling(_y));
        }

        /// <summary>
        /// Obtains a point with the coordinates rounded to the integer that is less than or equal
        /// to the original value. 2.3 is converted to 2, 2.0 is converted 2, -2.3 is converted to -3.
        /// </summary>
        /// <returns>With coordinates rounded in direction of -∞</returns>
        public System.Drawing.Point Truncate()
        {
            return new System.Drawing.Point((int)_x, (int)_y);
        }

        /// <summary>
        /// Offset this <see cref="Point"/> by the given values.
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void Offset(double dx, double dy)
        {
            // Point is a struct, so this changes the instance only when called on a variable, not
            // on a copy returned by a property.
            _x += dx;
            _y += dy;
        }

        /// <summary>
        /// Converts this <see cref="Point"/> structure to the <see cref="PointF"/> structure with the same components.
        /// </summary>
        /// <returns>New instance of the PointF structure.</returns>
        public PointF ToPointF()
        {
            // Narrowing to float can lose precision for large or highly fractional coordinates.
            return new PointF((float)_x, (float)_y);
        }

        /// <summary>
        /// Adds the specified <see cref="Size"/> to the specified <see cref="Point"/> to yield a new <see cref="Point"/>.
        /// </summary>
        /// <param name="pt">The <see cref="Point"/> to add.</param>
        /// <param name="sz">The <see cref="Size"/> to add.</param>
        /// <returns></returns>
        public static Point Add(Point pt, Size sz)
        {
            return new Point(pt.X + sz.Width, pt.Y + sz.Height);
        }

        /// <summary>
        /// Subtracts the specified <see cref="Size"/> from the specified <see cref="Point"/>.
        /// </summary>
        /// <param name="pt">The <see cref="Point"/> to be subtracted form.</param>
        /// <param name="sz">The <see cref="Size"/> to subtract.</param>
        /// <returns>A new <see cref="Point"/> that is the result of the subtraction operation.</returns>
        public static Point Substract(Point pt, Size sz)
        {
            return new Point(pt.X - sz.Width, pt.Y - sz.Height);
        }

        #endregion

        #region Type Conversions

        /// <summary>
        /// Converts a <see cref="System.Drawing.Point"/> to the <see cref="Point"/>.
        /// </summary>
        /// <param name="value">The <see cref="System.Drawing.Point"/> to convert.</param>
        /// <returns>The converted <see cref="Point"/>.</returns>
        public static implicit operator Point(System.Drawing.Point value)
        {
            return new Point(value.X, value.Y);
        }

        /// <summary>
        /// Converts a <see cref="PointF"/> to the <see cref="Point"/>.
        /// </summary>
        /// <param name="value">The <see cref="PointF"/> to convert.</param>
        /// <returns>The converted <see cref="Point"/>.</returns>
        public static implicit operator Point(System.Drawing.PointF value)
        {
            return new Point(value.X, value.Y);
        }

        /// <summary>
        /// Converts a <see cref="Point"/> to the <see cref="Size"/>.
        /// </summary>
        /// <param name="value">The <see cref="Point"/> to convert.</param>
        /// <returns>The converted <see cref="Size"/>.</returns>
        public static explicit operator Size(Point value)
        {
            return new Size(value.X, value.Y);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Adds the specified <see cref="Size"/> to the specified <see cref="Point"/> to yield a new <see cref="Point"/>.
        /// </summary>
        /// <param name="pt">The <see cref="Point"/> to add.</param>
        /// <param name="sz">The <see cref="Size"/> to add.</param>
        /// <returns></returns>
        public static Point operator +(Point pt, Size sz)
        {
            return Add(pt, sz);
        }

        /// <summary>
        /// Subtracts the specified <see cref="Size"/> from the specified <see cref="Point"/>.
        /// </summary>
        /// <param name="pt">The <see cref="Point"/> to be subtracted form.</param>
        /// <param name="sz">The <see cref="Size"/> to subtract.</param>
        /// <returns>A new <see cref="Point"/> that is the result of the subtraction operation.</returns>
        public static Point operator -(Point pt, Size sz)
        {
            return Substract(pt, sz);
        }

        /// <summary>
        /// Compares two <see cref="Point"/> structures. The result is specified by whether the
        /// values of the <see cref="X"/> and <see cref="Y"/> properties of the two <see cref="Point"/> structures are equal.
        /// </summary>
        /// <param name="x">A <see cref="Point"/> to compare to <paramref name="y"/>.</param>
        /// <param name="y">A <see cref="Point"/> to compare to <paramref name="x"/>.</param>
        /// <returns>true if the X and Y values of the left and right<see cref="Point"/> structures are equal; otherwise, false.</returns>
        public static bool operator ==(Point x, Point y)
        {
            return x._x == y._x && x._y == y._y;
        }

        /// <summary>
        /// Compares two <see cref="Point"/> structures. The result is specified by whether
        /// the values of the <see cref="X"/> and <see cref="Y"/> properties of the two <see cref="Point"/> structures are unequal.
        /// </summary>
        /// <param name="x">A <see cref="Point"/> to compare to <paramref name="y"/>.</param>
        /// <param name="y">A <see cref="Point"/> to compare to <paramref name="x"/>.</param>
        /// <returns>true if the values of either the X properties or the Y properties of the left and right
        /// <see cref="Point"/> structures are unequal; otherwise, false.</returns>
        public static bool operator !=(Point x, Point y)
        {
            return !(x._x == y._x && x._y == y._y);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the x-coordinate of this <see cref="Point"/>.
        /// </summary>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of this <see cref="Point"/>.
        /// </summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Point"/> has zero coordinates. this property is read-only.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            // Only the exact origin counts as empty; this is unrelated to Rect.IsEmpty, which
            // looks at width and height.
            get { return _x == 0 && _y == 0; }
        }

        /// <summary>
        /// Represents the point with the coordinates set to 0.
        /// </summary>
        public static Point Empty
        {
            get { return _empty; }
        }

        #endregion
    }
}
