using System;
using System.Linq;
using System.Diagnostics;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	///	Represents 2D rectangle with <see cref="X"/> and <see cref="Y"/> coordinates 
	/// of the top left corner and <see cref="Width"/> and <see cref="Height"/> defining its dimensions.
	/// </summary>
	[DebuggerDisplay("X = {_x}, Y = {_y}, Width = {_width}, Height = {_height}")]
	public struct Rect
	{
		/// <summary> Gets a <see cref="Rect"/> with size is less than zero. </summary>
		public static readonly Rect Empty = new Rect(0, 0, -1, -1);

		/// <summary>
		/// Fields stay readonly; every operation returns a new Rect instead of changing this one.
		/// </summary>
		private readonly double _height;
        private readonly double _width;
        private readonly double _x;
        private readonly double _y;

		/// <summary> Initializes member fields. </summary>
		/// <param name="x"> Left </param>
		/// <param name="y"> Top </param>
		/// <param name="width"> Width </param>
		/// <param name="height"> Height </param>
		public Rect(double x, double y, double width, double height)
		{
			this._x = x;
			this._y = y;
			this._width = width;
			this._height = height;
		}

		/// <summary> Intializes member fields. </summary>
		/// <param name="location"> Top-left corner of the <see cref="Rect"/>. </param>
		/// <param name="size"> A <see cref="Size"/> that represents the width and height of the <see cref="Rect"/>. </param>
		public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

		/// <summary> Gets the coordinates of the upper-left corner of the rectangular region represented by <see cref="Rect"/>. </summary>
		public Point Location
		{
			get { return new Point(_x, _y); }
		}
		/// <summary> Gets the size of this <see cref="Rect"/>. </summary>
		public Size Size
		{
			get { return new Size(Width, Height); }
		}

		/// <summary> Gets the x-coordinate of the upper-left corner of a rectangular region. </summary>
		public double X
		{
			get { return _x; }
		}
		/// <summary> Gets the y-coordinate of the upper-left corner of a rectangular region. </summary>
		public double Y
		{
			get { return _y; }
		}
		/// <summary> Gets the width of a rectangular region. </summary>
		public double Width
		{
			get { return _width; }
		}
		/// <summary> Gets the height of a rectangular region. </summary>
		public double Height
		{
			get { return _height; }
		}

		/// <summary> Gets the x-coordinate of the upper-left corner of a rectangular region. </summary>
		public double Left
		{
			get { return X; }
		}
        /// <summary> Gets the y-coordinate of the upper-left corner of a rectangular region. </summary>
		public double Top
		{
			get { return Y; }
		}

		/// <summary> Gets the x-coordinate of the lower-right corner of a rectangular region. </summary>
		public double Right
		{
			// Right is derived, so a negative Width makes Right less than Left.
			get { return X + Width; }
		}
		/// <summary> Gets the y-coordinate of the lower-right corner of a rectangular region. </summary>
		public double Bottom
		{
			get { return Y + Height; }
		}

        /// <summary> Gets a value indicating whether size is equal to zero or less. </summary>
        public bool IsEmpty
        {
            // A zero or negative width or height counts as empty, so Rect.Empty's -1 sizes and a
            // zero-width line are both empty.
            get { return Width <= 0 || Height <= 0; }
        }

		/// <summary> Generates a <see cref="Rect"/> structure from a left, top, right, and bottom coordinates. </summary>
		public static Rect FromLTRB(double left, double top, double right, double bottom)
		{
			// No ordering is enforced: right less than left gives a negative width, which IsEmpty
			// then reports.
			return new Rect(left, top, right - left, bottom - top);
		}

        /// <summary>
        ///	Tests whether <paramref name="obj"/> is a <see cref="Rect"/> that has the
        ///	same <see cref="X"/>, <see cref="Y"/>, <see cref="Width"/> and <see cref="Height"/> as this <see cref="Rect"/>.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Rect)) return false;
            Rect r = (Rect)obj;
            // Exact double comparison; there is no tolerance as in Margin.
            return r.X == this.X &&
                r.Y == this.Y &&
                r.Width == this.Width &&
                r.Height == this.Height;
        }

		/// <summary> 
		///	Determines if the specified point is contained within the 
		///	rectangular region defined by this <see cref="Rect"/>. 
		/// This method checks whether the value of <see cref="X"/> is less than or equal to x, 
		/// whether the value of <see cref="Y"/> is less than or equal to y,
		/// whether the value of <see cref="Rect.X"/> +<see cref="Rect.Width"/> is greater than x,
		/// and whether the value of <see cref="Rect.Y"/> +<see cref="Rect.Height"/> is greater than y.
		/// </summary>
		/// <param name="x"> x-coordinate of the point. </param>
		/// <param name="y"> y-coordinate of the point. </param>
		public bool Contains(double x, double y)
		{
            // Left and top edges are inside, right and bottom edges outside, so adjacent
            // rectangles never both contain a shared edge point. A zero-size rect contains
            // nothing.
            return X <= x && x < X + Width && Y <= y && y < Y + Height;
		}

		/// <summary> 
		///	Determines if the specified point is contained within the 
		///	rectangular region defined by this <see cref="Rect"/>. 
		/// This method checks whether the value of <see cref="X"/> is less than or equal to x, 
		/// whether the value of <see cref="Y"/> is less than or equal to y,
		/// whether the value of <see cref="Rect.X"/> +<see cref="Rect.Width"/> is greater than x,
		/// and whether the value of <see cref="Rect.Y"/> +<see cref="Rect.Height"/> is greater than y.
		/// </summary>
		/// <param name="pt"> <see cref="Point"/> to test. </param>
		public bool Contains(Point pt)
		{
            return this.Contains(pt.X, pt.Y);
		}

		/// <summary>
		///	Determines if the rectangular region represented by 
		///	<paramref name="rect"/> is entirely contained within the 
		///	rectangular region represented by this <see cref="Rect"/>. 
		///	This method checks whether the value of the <see cref="X"/>
		///	property of  the <paramref name="rect"/> parameter is greater than or equal to 
		///	the value of the <see cref="X"/> property of this structure, 
		///	whether the value of the <see cref="Y"/> property of  the <paramref name="rect"/> parameter is greater than or equal to 
		///	the value of the <see cref="Y"/> property of this structure,
		///	whether the value of the <see cref="Y"/> property of  the <paramref name="rect"/> parameter plus the value of its <see cref="Height"/>
		///	property is less than or equal to the value of the <see cref="Y"/> property of this structure plus the value of its <see cref="Height"/>
		///	property, and whether the value of the <see cref="X"/> property of  the <paramref name="rect"/> parameter plus the value of its 
		///	<see cref="Width"/> property is less thanor equal to the value of the <see cref="X"/> property of this structure plus the value of its 
		///	<see cref="Width"/> property.
		/// </summary>
		/// <param name="rect"> Destination <see cref="Rect"/>. </param>
		public bool Contains(Rect rect)
		{
            // Unlike the point test, edges can coincide: a rect contains itself, and a zero-size
            // rect on the border is contained.
            return X <= rect.X && rect.Right <= Right && Y <= rect.Y && rect.Bottom <= Bottom;
		}

        /// <summary> Gets the hash code of the <see cref="Rect"/> structure. </summary>
        public override int GetHashCode()
        {
            // Each field's hash is rotated by a different amount (0, 13, 26, 7) before XOR, so
            // swapping width and height, or X and Y, usually changes the hash. The uint casts make
            // the right shifts logical and avoid sign-extension.
            return X.GetHashCode() ^ ((Y.GetHashCode() << 13) | (int)(((uint)Y.GetHashCode()) >> 19))
                ^ ((Width.GetHashCode() << 26) | (int)(((uint)Width.GetHashCode()) >> 6))
                ^ ((Height.GetHashCode() << 7) | (int)(((uint)Height.GetHashCode()) >> 25));
        }

		/// <summary> 
		///	Inflates a <see cref="Rect"/> by the specified amount.
		///	Inflates this <see cref="Rect"/> by the specified amount. 
		///	The center point of this <see cref="Rect"/> does not change.
		/// </summary>
		/// <param name="x"> The amount to inflate this <see cref="Rect"/> horizontally. </param>
		/// <param name="y"> The amount to inflate this <see cref="Rect"/> vertically. </param>
		public Rect Inflate(double x, double y)
		{
            // Each side moves out by the amount given, so size grows by twice that:
            // (10,10,20,20).Inflate(5,5) gives (5,5,30,30). Negative amounts shrink it, and too
            // large a shrink yields a negative size.
            return new Rect(X - x, Y - y, Width + 2 * x, Height + 2 * y);
		}

		/// <summary> 
		///	Inflates a <see cref="Rect"/> by the specified amount.
		///	Inflates this <see cref="Rect"/> by the specified amount. 
		///	The center point of this <see cref="Rect"/> does not change.
		/// </summary>
		/// <param name="size"> The amount to inflate this <see cref="Rect"/>. </param>
		public Rect Inflate(Size size)
		{
			return Inflate(size.Width, size.Height);
		}

		/// <summary> 
		///	Creates and returns an inflated copy of the specified <see cref="Rect"/>. 
		///	The copy is inflated by the specified amount. 
		/// The original <see cref="Rect"/> remains unmodified.
		/// </summary>
		/// <param name="rect"> The <see cref="Rect"/> to be copied. </param>
		/// <param name="x"> The amount to inflate the copy horizontally. </param>
		/// <param name="y"> The amount to inflate the copy vertically. </param>
		public static Rect Inflate(Rect rect, float x, float y)
		{
			// The float amounts widen to double, so the result matches the instance method.
			return rect.Inflate(x, y);
		}

		/// <summary> 
		///	Returns the intersection of this <see cref="Rect"/> and the specified <see cref="Rect"/>.
		/// </summary>
		/// <param name="rect"> <see cref="Rect"/> to intersect. </param>
		public Rect Intersect(Rect rect)
		{
			// Intersection is symmetric, so the argument order passed on does not matter.
			return Rect.Intersect(rect, this);
		}

		/// <summary> 
		///	Returns a third <see cref="Rect"/> structure that represents the intersection of two other <see cref="Rect"/> structures. 
		///	If there is no intersection, an empty <see cref="Rect"/> is returned.
		/// </summary>
		/// <param name="a"> A <see cref="Rect"/> to intersect. </param>
		/// <param name="b"> A <see cref="Rect"/> to intersect. </param>
		public static Rect Intersect(Rect a, Rect b)
		{
			double x1 = Math.Max(a.X, b.X);
			double x2 = Math.Min(a.Right, b.Right);
			double y1 = Math.Max(a.Y, b.Y);
			double y2 = Math.Min(a.Bottom, b.Bottom);

			// Equality is allowed, so rectangles that only touch give a zero-width or zero-height
			// result at the shared edge, not Empty; for example (0,0,10,10) and (10,0,5,10) give
			// (10,0,0,10).
			if ((x2 >= x1)
				&& (y2 >= y1))
			{
				return new Rect(x1, y1, x2 - x1, y2 - y1);
			}

			// Empty has size -1, so a caller must test IsEmpty rather than comparing the size to
			// zero.
			return Rect.Empty;
		}

		/// <summary> 
		///	Determines if this rectangle intersects with rect.
		///	Determines whether the rectangular region represented by 
		///	<paramref name="rect"/> overlaps the rectangular 
		///	region represented by this <see cref="Rect"/>. This method checks 
		///	whether the value of the <see cref="X"/> property of the <paramref name="rect"/> parameter is less 
		///	than the <see cref="X"/> property of the current <see cref="Rect"/> plus its
		///	<see cref="Width"/> property, whether the <see cref="X"/> property of the current <see cref="Rect"/> is less than 
		///	the value of the <see cref="X"/> property of  the <paramref name="rect"/> parameter plus the value of its
		///	<see cref="Width"/> property, whether the value of the <see cref="Y"/> property of  the <paramref name="rect"/> parameter is less 
		///	than the <see cref="Y"/> property of the current <see cref="Rect"/> plus its <see cref="Height"/> property,
		///	and whether the <see cref="Y"/> property of the current <see cref="Rect"/> is less than 
		///	the value of the <see cref="Y"/> property of the <paramref name="rect"/> parameter plus the value of its
		///	<see cref="Height"/> property. If all of these conditions are true, <paramref name="rect"/> overlaps 
		///	the current <see cref="Rect"/> and this method returns <see langword="true"/>. If any condition is not met, 
		///	<paramref name="rect"/> does not overlaps the current <see cref="Rect"/> and this method returns <see langword="false"/>.
		/// </summary>
		/// <param name="rect"> The rectangle to test. </param>
		public bool IntersectsWith(Rect rect)
		{
			// Strict comparisons, so rectangles that only share an edge do not intersect, while
			// Intersect still returns a zero-size rect for them.
			return rect.X < (this.X + this.Width)
				&& (this.X < (rect.X + rect.Width)
				&& (rect.Y < (this.Y + this.Height)
				&& (this.Y < (rect.Y + rect.Height))));
		}

		/// <summary> 
		///	Gets a <see cref="Rect"/> structure that contains the union of two
		///	<see cref="Rect"/> structures.
		/// </summary>
		/// <param name="a"> A rectangle to union. </param>
		/// <param name="b"> A rectangle to union. </param>
		public static Rect Union(Rect a, Rect b)
		{
            // Empty inputs are not skipped: Rect.Empty's negative size still stretches the union
            // towards its origin.
            var x1 = Math.Min(a.Left, b.Left);
            var x2 = Math.Max(a.Right, b.Right);
            var y1 = Math.Min(a.Top, b.Top);
            var y2 = Math.Max(a.Bottom, b.Bottom);

            return FromLTRB(x1, y1, x2, y2);
		}

        /// <summary>
        ///	Scales the rectangle by the specified factor.
        ///	A negative <paramref name="scaleFactor"/> is not allowed.
        /// </summary>
        /// <param name="scaleFactor"> The factor by which the rectable is scaled. </param>
        public Rect Scale(double scaleFactor)
        {
            return Scale(scaleFactor, scaleFactor);
        }

        /// <summary>
        ///	Scales the rectangle by the specified factors.
        ///	Negative factors are not allowed.
        /// </summary>
        /// <param name="scaleX"> The factor by which the rectable is scaled along the horizontal axis. </param>
        /// <param name="scaleY"> The factor by which the rectable is scaled along the vertical axis. </param>
        public Rect Scale(double scaleX, double scaleY)
        {
            // Negative factors would flip the rectangle into a negative size, so they are
            // rejected; zero is allowed and collapses it.
            if (scaleX < 0 || scaleY < 0)
            {
                throw new ArgumentException("Expected non-negative value");
            }
            // Position scales as well as size, so scaling is about the origin: (10,20,30,40)
            // scaled by 2 gives (20,40,60,80).
            return new Rect(this.X * scaleX, this.Y * scaleY, this.Width * scaleX, this.Height * scaleY);
        }

        /// <summary> Moves the <see cref="Rect"/> by the specified offset. </summary>
        public Rect Offset(Point pos)
        {
            return this.Offset(pos.X, pos.Y);
        }

        /// <summary> Moves the <see cref="Rect"/> by the specified offset. </summary>
        public Rect Offset(double x, double y)
        {
            // Only the position moves; the size is kept.
            return new Rect(X + x, Y + y, Width, Height);
        }

		/// <summary> Converts the <see cref="Rect"/> to a human readable string. </summary>
		public override string ToString()
		{
			// Uses the current culture, so a German locale prints 1,5 rather than 1.5; the text is
			// for display, not for parsing.
			return "{X=" + X.ToString(System.Globalization.CultureInfo.CurrentCulture) + 
				",Y=" + Y.ToString(System.Globalization.CultureInfo.CurrentCulture) + 
				",Width=" + Width.ToString(System.Globalization.CultureInfo.CurrentCulture) + 
				",Height=" + Height.ToString(System.Globalization.CultureInfo.CurrentCulture) + "}";
		}
	}

    /// <summary> Provides some useful extension methods for <see cref="Rect"/>. </summary>
    public static class RectExtensions
    {
        /// <summary> Creates a new <see cref="Rect"/> with coordinates and dimensions rounded up to specified digits after decimal point. </summary>
        public static Rect Round(this Rect rect, int digits)
        {
            // Math.Round with only digits uses banker's rounding, so 2.5 rounds to 2 at zero
            // digits, not up.
            return new Rect(Math.Round(rect.X, digits), Math.Round(rect.Y, digits), Math.Round(rect.Width, digits), Math.Round(rect.Height, digits));
        }
    }
}
