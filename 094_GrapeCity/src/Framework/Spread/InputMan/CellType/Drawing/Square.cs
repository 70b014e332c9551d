namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	using System.Drawing.Drawing2D;

	// Summary:
	//     Encapsulates a square with integer coordinates.
	internal struct Square
	{
		// Static Fields
		public static readonly Square Empty = new Square();
		
		// Fields
		private int _x;
		private int _y;
		/// <summary>
		/// A negative size is allowed; the square then extends left and up from (_x, _y), and
		/// Contains and Inflate handle that.
		/// </summary>
		private int _size;


		// Constructors
		// Summary:
		//     Initializes a new instance of the Square class with the specified location
		//     and size.
		//
		// Parameters:
		//   location:
		//     A Point that represents the upper-left corner of a square object.
		//
		//   size:
		//     A int object that represents the width and height of a square object.
		public Square(Point location, int size)
		{
			_x = location.X;
			_y = location.Y;
			_size = size;
		}

		// Summary:
		//     Initializes a new instance of the Square class with the specified coordinates
		//     and size.
		//
		// Parameters:
		//   x:
		//     The x-coordinate of the upper-left corner of the square.
		//
		//   y:
		//     The y-coordinate of the upper-left corner of the square.
		//
		//   Size:
		//     A value that represents the size of the square.
		public Square(int x, int y, int size)
		{
			_x = x;
			_y = y;
			_size = size;
		}


		// Properties
		//
		// Assigns or retrieves the coordinates of the upper-left corner of the square.
		//
		// <returns> A Point representing the x and y coordinate of the upper-left corner of the square. </returns>
		[Browsable(false)]
		public Point Location
		{
			get { return new Point(_x, _y); }
			set
			{
				_x = value.X;
				_y = value.Y;
			}
		}

		//
		// Assigns or retrieves the x-coordinate of the upper-left corner of the square.
		//
		// <returns> The x-coordinate of the upper-left corner of the square. </returns>
		public int X
		{
			get { return _x; }
			set { _x = value; }
		}

		//
		// Assigns or retrieves the y-coordinate of the upper-left corner of the square.
		//
		// <returns> The y-coordinate of the upper-left corner of the square. </returns>
		public int Y
		{
			get { return _y; }
			set { _y = value; }
		}

		//
		// Assigns or retrieves the size value of the square.
		//
		// <returns> An int value the size of the square. </returns>
		public int Size
		{
			get { return _size; }
			set { _size = value; }
		}

		//
		// Gets the x-coordinate of the left edge of the square.
		//
		// <returns> The x-coordinate of the left edge of the square. </returns>
		[Browsable(false)]
		public int Left
		{
			get { return _x; }
		}

		// Summary:
		//     Gets the y-coordinate of the top edge of the square.
		//
		// Returns:
		//     The y-coordinate of the top edge of the square.
		[Browsable(false)]
		public int Top
		{
			get { return _y; }
		}

		// Summary:
		//     Gets the x-coordinate of the right edge of the square.
		//
		// Returns:
		//     The x-coordinate of the right edge of the square.
		[Browsable(false)]
		public int Right
		{
			// With a negative size Right is less than Left.
			get { return _x + _size; }
		}

		// Summary:
		//     Gets the y-coordinate of the bottom edge of the square.
		//
		// Returns:
		//     The y-coordinate of the bottom edge of the square.
		[Browsable(false)]
		public int Bottom
		{
			get { return _y + _size; }
		}


		// Operators
		//
		// Tests whether two square objects have equal location and size.
		//
		// <param name="left"> The square object that is left to the equals sign (=). </param>
		// <param name="right"> The square object that is right to the equals sign (=). </param>
		// <returns> This operator returns true if the Location and Size of the two square objects are equal; otherwise, false. </returns>
		public static bool operator == (Square left, Square right)
		{
			return (left._x == right._x &&
				left._y == right._y &&
				left._size == right._size);
		}

		//
		// Tests whether two square objects have different location or size.
		//
		// <param name="left"> The square that is left to the not equals sign (!=). </param>
		// <param name="right"> The square that is right to the not equals sign (!=). </param>
		// <returns> This operator will return true if the Location or the width or the height of the two square objects are different; otherwise, false. </returns>
		public static bool operator != (Square left, Square right)
		{
			return !(left == right);
		}


		// Summary:
		//     Tests whether two square objects have equal location and size.
		//
		// Parameters:
		//   obj:
		//     The square object that is right to the equals sign (=).
		//
		// Returns:
		//     This method returns true if the Location and Size of the two square objects
		//     are equal; otherwise, false.
		public override bool Equals(object obj)
		{
			return (obj is Square && this == (Square)obj);
		}


		//
		// Returns the hash code for this square.
		//
		// <returns> This method will return a hash code for the current object, will always be the same within an execution; otherwise, different. </returns>
		public override int GetHashCode()
		{
			// Hash code comes from the struct's fields through the default value-type hashing, so
			// equal squares give equal hashes.
			return base.GetHashCode();
		}


		//
		// Implicitly converts the square object to a corresponding rectangle object.
		//
		// <param name="value"> A square to convert. </param>
		// <returns> A rectangle represents the same location and size of the square value. </returns>
		public static implicit operator Rectangle(Square value)
		{
			// Both width and height use the single size.
			return new Rectangle(value._x,value.Y,value._size,value._size);
		}


		// Summary:
		//     Explicitly converts the specified rectangle object to a square object.
		//     The result value of the convert computed by this rule:
		//     If the width and the height of a rectangle are the same, the result is the
		//     same size
		//                  as this rectangle;
		//     If the width is greater than the height, the result is the inner square of
		//     this rectangle
		//                  and locates at the left edge;
		//     If the width is less than the height, the result is the inner square of this
		//     rectangle and
		//                  locates at the top edge;
		//     If the width or the height of the rectangle is negative value, the width and
		//     the height of result are positive value.
		//
		// Parameters:
		//   value:
		//     The Rectangle to converts.
		//
		// Returns:
		//     A square that is converted from the specified value.
		public static explicit operator Square(Rectangle value)
		{
			// With the same sign on both sides, the square keeps the location and takes the side
			// with the smaller magnitude. Example: (0,0,10,4) gives size 4.
			if (Math.Sign(value.Size.Width) == Math.Sign(value.Size.Height))
			{
				return new Square(
					value.Location,
					(Math.Abs(value.Size.Width) >= Math.Abs(value.Size.Height))
						? value.Size.Height : value.Size.Width
					);
			}
			else
			{
				// With opposite signs the size is made positive and the origin moved back by it.
				// Example: (10,10,-6,8) gives (4,10,6).
				int size = (Math.Abs(value.Size.Width) >= Math.Abs(value.Size.Height))
						? Math.Abs(value.Size.Height) : Math.Abs(value.Size.Width);
				if (value.Size.Width < value.Size.Height)
				{
					return new Square(value.X - size, value.Y, size);
				}
				else
				{
					return new Square(value.X, value.Y - size, size);
				}
			}
		}


		// Methods
		//
		// Determines whether the specified point is contained within the bounds of this square.
		//
		// <param name="pt"> The point to test. </param>
		// <returns> This method returns true if the coordinate is contained within this square; otherwise, false. </returns>
		public bool Contains(Point pt)
		{
			if (_size < 0)
			{
				// A negative size puts the square's extent on the other side of the origin, so the
				// comparisons are reversed.
				return ((pt.X >= this.Right) && (pt.X <= this.Left) &&
					(pt.Y >= this.Bottom) && (pt.Y <= this.Top));
			}
			// Both edges count as inside, so Right and Bottom themselves pass.
			return ((pt.X >= this.Left) && (pt.X <= this.Right) &&
				(pt.Y >= this.Top) && (pt.Y <= this.Bottom));
		}

		//
		// Determines whether the square is entirely contained within the bounds of this square.
		//
		// <param name="square"> The square to test. </param>
		// <returns> This method returns true if this square contains the specified square; otherwise, false. </returns>
		public bool Contains(Square square)
		{
			return Contains(square.Location) && Contains(new Point(square.Right, square.Bottom));
		}

		public bool Contains(int x, int y)
		{
			if (_size < 0)
			{
				return ((x >= Right) && (x <= Left) &&
					(y >= Bottom) && (y <= Top));
			}
			return ((x >= Left) && (x <= Right) &&
				(y >= Top) && (y <= Bottom));
		}

		// Summary:
		//     Gets the size of the inflated square.Inflates the square by the specified
		//     amount.
		//
		// Parameters:
		//   size:
		//     The amount to inflate this square.
		public void Inflate(int size)
		{
			// For a negative size the origin moves the other way, so a positive amount still grows
			// the magnitude. Example: size -10, inflate 2 gives -14.
			if (_size < 0)
			{
				_x += size;
				_y += size;
				_size -= (size + size);
			}
			else
			{
				_x -= size;
				_y -= size;
				_size += (size + size);
			}
		}


		// Summary:
		//     Inflates the Square by the specified amount.
		//
		// Parameters:
		//   square:
		//     The specified square object.
		//
		//   size:
		//     The amount to inflate this square.
		//
		// Returns:
		//     The square this method creates, as a structure.
		public static Square Inflate(Square square, int size)
		{
			// square is a copy passed by value, so the caller's square is untouched.
			square.Inflate(size);
			return square;
		}

		// Summary:
		//     Computes the intersection of this square with the specified square. The result
		//     is stored in this square.
		//
		// Parameters:
		//   square:
		//     The square to intersect.
		public void Intersect(Square square)
		{
			Square share = Square.Intersect(this, square);
			this._x = share._x;
			this._y = share._y;
			this._size = share._size;
		}

		// Summary:
		//     Computes the intersection of this square with the specified square. The result
		//     is stored in this square.
		//
		// Parameters:
		//   a:
		//     The first Square.
		//
		//   b:
		//     The second Square.
		//
		// Returns:
		//     The intersection of the two squares.
		public static Square Intersect(Square a, Square b)
		{
			// With no overlap Rectangle.Intersect returns an empty rectangle, which becomes a
			// size-0 square.
			return (Square)Rectangle.Intersect(a, b);
		}

		// Summary:
		//     Determines if this square intersects with the specified square.
		//
		// Parameters:
		//   square:
		//     The specified square.
		//
		// Returns:
		//     true if the two squares intersect; otherwise, false.
		public bool IntersectsWith(Square square)
		{
			return ((Rectangle)this).IntersectsWith(square);
		}

		// Summary:
		//     Adjusts the location of this square by the specified amount.
		//
		// Parameters:
		//   pos:
		//     Amount to offset the location.
		public void Offset(Point pos)
		{
			_x += pos.X;
			_y += pos.Y;
		}

		// Summary:
		//     Adjusts the location of this square by the specified amount.
		//
		// Parameters:
		//   x:
		//     The horizontal offset.
		//
		//   y:
		//     The vertical offset.
		public void Offset(int x, int y)
		{
			_x += x;
			_y += y;
		}
	}
}
