/*
 * Axis-aligned rectangles are stored as left, top, width and height, and right, bottom, center,
 * location and size are derived from them on each read. _Rectangle checks every assignment through
 * its setters, including those made by its constructor, inflate and offset. _ReadOnlyRectangle
 * stays all zeros and every setter throws AssertError, so its inflate and offset throw as well;
 * _Rectangle.ReadOnlyRect shares one such instance. _RectanglePixelRoundEqualityComparer compares
 * rectangles field by field through a number comparer chosen by an optional precision.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Has no constructor taking values, so its fields stay zero for its whole life.
    /// </summary>
    internal class _ReadOnlyRectangle : IRectangle, ICloneable<IRectangle>, IEquatable<IRectangle>
    {
        private double _left;
        private double _top;
        private double _width;
        private double _height;

        public _ReadOnlyRectangle()
        {
            this._left = 0;
            this._top = 0;
            this._width = 0;
            this._height = 0;
        }

        public double left
        {
            get
            {
                return this._left;
            }
            set
            {
                throw new AssertError(
                    ErrorCode.ReadOnlyObjectCannotBeModified,
                    nameof(left));
            }
        }

        public double top
        {
            get
            {
                return this._top;
            }
            set
            {
                throw new AssertError(
                    ErrorCode.ReadOnlyObjectCannotBeModified,
                    nameof(top));
            }
        }

        public double width
        {
            get
            {
                return this._width;
            }
            set
            {
                throw new AssertError(
                    ErrorCode.ReadOnlyObjectCannotBeModified,
                    nameof(width));
            }
        }

        public double height
        {
            get
            {
                return this._height;
            }
            set
            {
                throw new AssertError(
                    ErrorCode.ReadOnlyObjectCannotBeModified,
                    nameof(height));
            }
        }

        public double right
        {
            get
            {
                return this.left + this.width;
            }
        }

        public double bottom
        {
            get
            {
                return this.top + this.height;
            }
        }

        public IPoint location
        {
            get
            {
                return new _Point(this.left, this.top);
            }
        }

        public IPoint center
        {
            get
            {
                return new _Point(
                    this.left + this.width / 2,
                    this.top + this.height / 2);
            }
        }

        public ISize size
        {
            get
            {
                return new _Size(this.width, this.height);
            }
        }

        /// <summary>
        /// Half-open test: the left and top edges are inside, the right and bottom edges are not.
        /// For (0, 0, 10, 10) the point (0, 0) is contained but (10, 5) is not, and a null point
        /// throws NullReferenceException.
        /// </summary>
        public bool contains(IPoint point)
        {
            return point.x >= this.left &&
                point.x < this.right &&
                point.y >= this.top &&
                point.y < this.bottom;
        }

        /// <summary>
        /// Strict comparisons mean rectangles that only share an edge do not intersect: with this
        /// at left 0, width 10 and other at left 10, the test right 10 &gt; other.left 10 fails.
        /// </summary>
        public bool intersectsWith(IRectangle other)
        {
            return this.left < other.right &&
                this.top < other.bottom &&
                this.right > other.left &&
                this.bottom > other.top;
        }

        public void inflate(double dx, double dy)
        {
            // Goes through the throwing setter, so this first step already fails and nothing
            // changes.
            this.left -= dx;
            this.top -= dy;
            this.width += 2 * dx;
            this.height += 2 * dy;
        }

        public void offset(double dx, double dy)
        {
            this.left += dx;
            this.top += dy;
        }

        public IRectangle clone()
        {
            // Every instance is all zeros, so a fresh one equals this one.
            return new _ReadOnlyRectangle();
        }

        public bool equalsWith(IRectangle other)
        {
            return (other != null) &&
                this.left == other.left &&
                this.top == other.top &&
                this.width == other.width &&
                this.height == other.height;
        }
    }

    /// <summary>
    /// No setter checks the sign, so a negative width or height is accepted and puts right to the
    /// left of left.
    /// </summary>
    public class _Rectangle : IRectangle, ICloneable<IRectangle>, IEquatable<IRectangle>
    {
        private double _left;
        private double _top;
        private double _width;
        private double _height;

        public _Rectangle(double left, double top, double width, double height)
        {
            // Assigns through the setters, so a NaN argument throws RuntimeError here instead of
            // producing a rectangle.
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public double left
        {
            get
            {
                return this._left;
            }
            set
            {
                // Values refused by _AnyTypeExtension._isNumber, and NaN, throw RuntimeError; top,
                // width and height repeat this check.
                if (_AnyTypeExtension._isNumber(value) == false ||
                    Functions.isNaN(value))
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._left != value)
                    this._left = value;
            }
        }

        public double top
        {
            get
            {
                return this._top;
            }
            set
            {
                if (_AnyTypeExtension._isNumber(value) == false ||
                    Functions.isNaN(value))
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._top != value)
                    this._top = value;
            }
        }

        public double width
        {
            get
            {
                return this._width;
            }
            set
            {
                if (_AnyTypeExtension._isNumber(value) == false ||
                    Functions.isNaN(value))
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._width != value)
                    this._width = value;
            }
        }

        public double height
        {
            get
            {
                return this._height;
            }
            set
            {
                if (_AnyTypeExtension._isNumber(value) == false ||
                    Functions.isNaN(value))
                    throw new RuntimeError(
                        ErrorCode.ArgumentUnexpectedValueTypeError,
                        value);

                if (this._height != value)
                    this._height = value;
            }
        }

        public double right
        {
            get
            {
                return this.left + this.width;
            }
        }

        public double bottom
        {
            get 
            {
                return this.top + this.height;
            }
        }

        public IPoint location
        {
            get
            {
                // Builds a new point on every read, so changing the returned point does not move
                // the rectangle.
                return new _Point(this.left, this.top);
            }
        }

        public IPoint center
        {
            get 
            {
                // For (10, 20, 30, 40) the center is (25, 40).
                return new _Point(
                    this.left + this.width / 2,
                    this.top + this.height / 2);
            }
        }

        public ISize size
        {
            get
            {
                return new _Size(this.width, this.height);
            }
        }

        public bool contains(IPoint point)
        {
            // Same half-open rule as the read-only rectangle: left and top edges count as inside,
            // right and bottom edges do not.
            return point.x >= this.left &&
                point.x < this.right &&
                point.y >= this.top &&
                point.y < this.bottom;
        }

        public bool intersectsWith(IRectangle other)
        {
            // Edges that only touch do not count as overlap, and a null other throws.
            return this.left < other.right &&
                this.top < other.bottom &&
                this.right > other.left &&
                this.bottom > other.top;
        }

        /// <summary>
        /// Moves each side out by dx or dy, so the size grows by twice that: (5, 5, 10, 10)
        /// inflated by (2, 1) becomes (3, 4, 14, 12). Negative values shrink the rectangle and can
        /// leave a negative size.
        /// </summary>
        public void inflate(double dx, double dy)
        {
            this.left -= dx;
            this.top -= dy;
            this.width += 2 * dx;
            this.height += 2 * dy;
        }

        /// <summary>
        /// Moves the rectangle without changing its size; each step is checked through the setters.
        /// </summary>
        public void offset(double dx, double dy)
        {
            this.left += dx;
            this.top += dy;
        }

        public IRectangle clone()
        {
            // Copies the four values into a separate rectangle, checked again through the
            // constructor.
            return new _Rectangle(
                this.left,
                this.top,
                this.width,
                this.height);
        }

        public bool equalsWith(IRectangle other)
        {
            // Exact double comparison of the four stored values; a null other is never equal.
            return (other != null) &&
                this.left == other.left &&
                this.top == other.top &&
                this.width == other.width &&
                this.height == other.height;
        }

        /// <summary>
        /// One shared all-zero instance; its setters throw, so code holding it cannot alter it.
        /// </summary>
        public static readonly IRectangle ReadOnlyRect =
            new _ReadOnlyRectangle();
    }

    public class _RectanglePixelRoundEqualityComparer : IEqualityComparer<IRectangle>
    {
        /// <summary>
        /// Built with no precision, so it uses the shared default number comparer.
        /// </summary>
        public static readonly IEqualityComparer<IRectangle> _rectanglePixelRoundEqualityComparer =
            new _RectanglePixelRoundEqualityComparer();

        private readonly IEqualityComparer<double?> _valueComparer;

        public _RectanglePixelRoundEqualityComparer(double? precision = null)
        {
            // A given precision gets its own number comparer; null falls back to the shared
            // _numberPixelRoundEqualityComparer instance.
            this._valueComparer = precision != null ?
                new _NumberPixelRoundEqualityComparer(precision) :
                _NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer;
        }

        /// <summary>
        /// Two nulls are equal and exactly one null is unequal; otherwise left, top, width and
        /// height must each pass the number comparer, in that order, stopping at the first
        /// mismatch.
        /// </summary>
        public bool _equalsWith(IRectangle a, IRectangle b)
        {
            if (a == null && b == null)
                return true;

            if (a == null || b == null)
                return false;

            return
                this._valueComparer._equalsWith(a.left, b.left) &&
                this._valueComparer._equalsWith(a.top, b.top) &&
                this._valueComparer._equalsWith(a.width, b.width) &&
                this._valueComparer._equalsWith(a.height, b.height);
        }
    }
}
