/*
 * Stores an axis-aligned square as a top-left corner and a single side length. It converts to and
 * from System.Drawing.Rectangle, so intersection can reuse Rectangle's methods. A negative side is
 * allowed: containment and inflation then treat Right and Bottom as lying before X and Y.
 * Converting a Rectangle keeps its shorter dimension as the side.
 */
using System;
using System.ComponentModel;
using System.Drawing;

internal struct Square
{
  public static readonly Square Empty;
  private int x;
  private int y;
  private int side;

  public Square(Point location, int side)
  {
    this.x = location.X;
    this.y = location.Y;
    this.side = side;
  }

  public Square(int x, int y, int side)
  {
    this.x = x;
    this.y = y;
    this.side = side;
  }

  [Browsable(false)]
  public Point Location
  {
    get
    {
      return new Point(this.x, this.y);
    }
    set
    {
      this.x = value.X;
      this.y = value.Y;
    }
  }

  public int X
  {
    get
    {
      return this.x;
    }
    set
    {
      this.x = value;
    }
  }

  public int Y
  {
    get
    {
      return this.y;
    }
    set
    {
      this.y = value;
    }
  }

  public int Side
  {
    get
    {
      return this.side;
    }
    set
    {
      this.side = value;
    }
  }

  [Browsable(false)]
  public int Left
  {
    get
    {
      return this.x;
    }
  }

  [Browsable(false)]
  public int Top
  {
    get
    {
      return this.y;
    }
  }

  [Browsable(false)]
  public int Right
  {
    get
    {
      return this.x + this.side;
    }
  }

  [Browsable(false)]
  public int Bottom
  {
    get
    {
      return this.y + this.side;
    }
  }

  /// <summary>
  /// Squares are equal only when X, Y and side all match; Equals delegates here after a type check.
  /// </summary>
  public static bool operator ==(Square left, Square right)
  {
    if (left.x == right.x && left.y == right.y)
      return left.side == right.side;
    return false;
  }

  public static bool operator !=(Square left, Square right)
  {
    return !(left == right);
  }

  public override bool Equals(object obj)
  {
    if (obj is Square)
      return this == (Square) obj;
    return false;
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public static implicit operator Rectangle(Square value)
  {
    return new Rectangle(value.x, value.Y, value.side, value.side);
  }

  public static explicit operator Square(Rectangle value)
  {
    // When the signs of width and height differ, the side is the smaller magnitude and the origin
    // shifts back along the negative axis: width -4 and height 6 give Square(X-4, Y, 4), while
    // width 5 and height -3 give Square(X, Y-3, 3).
    if (Math.Sign(value.Size.Width) != Math.Sign(value.Size.Height))
    {
      int length = Math.Abs(value.Size.Width) < Math.Abs(value.Size.Height) ? Math.Abs(value.Size.Width) : Math.Abs(value.Size.Height);
      if (value.Size.Width < value.Size.Height)
        return new Square(value.X - length, value.Y, length);
      return new Square(value.X, value.Y - length, length);
    }
    // Same-sign sizes keep the shorter dimension with its sign: 4x9 gives side 4 and -3x-7 gives
    // side -3; a tie takes Height.
    return new Square(value.Location, Math.Abs(value.Size.Width) < Math.Abs(value.Size.Height) ? value.Size.Width : value.Size.Height);
  }

  public bool Contains(Point point)
  {
    // With a negative side, Right is less than Left, so the bounds swap; both edges count as
    // inside.
    if (this.side < 0)
    {
      if (point.X >= this.Right && point.X <= this.Left && point.Y >= this.Bottom)
        return point.Y <= this.Top;
      return false;
    }
    if (point.X >= this.Left && point.X <= this.Right && point.Y >= this.Top)
      return point.Y <= this.Bottom;
    return false;
  }

  public bool ContainsSquare(Square square)
  {
    // Testing two opposite corners is enough, because both shapes are axis-aligned boxes.
    if (this.Contains(square.Location))
      return this.Contains(new Point(square.Right, square.Bottom));
    return false;
  }

  public bool ContainsXY(int pointX, int pointY)
  {
    if (this.side < 0)
    {
      if (pointX >= this.Right && pointX <= this.Left && pointY >= this.Bottom)
        return pointY <= this.Top;
      return false;
    }
    if (pointX >= this.Left && pointX <= this.Right && pointY >= this.Top)
      return pointY <= this.Bottom;
    return false;
  }

  public void Inflate(int amount)
  {
    // A negative side grows in magnitude the other way: x=0 and side=-10 inflated by 2 become x=2
    // and side=-14, spanning -12 to 2.
    if (this.side < 0)
    {
      this.x += amount;
      this.y += amount;
      this.side -= amount + amount;
    }
    else
    {
      this.x -= amount;
      this.y -= amount;
      this.side += amount + amount;
    }
  }

  public static Square InflateCopy(Square square, int amount)
  {
    // The parameter is a copy of the caller's struct, so only the returned value is inflated.
    square.Inflate(amount);
    return square;
  }

  public void Intersect(Square other)
  {
    // The overlap of (0,0,10) and (5,2,10) is the 5x8 rectangle at (5,2), which the conversion
    // trims to Square(5,2,5); with no overlap, Rectangle.Intersect returns an empty rectangle,
    // giving side 0.
    Square intersection = (Square) Rectangle.Intersect((Rectangle) this, (Rectangle) other);
    this.x = intersection.x;
    this.y = intersection.y;
    this.side = intersection.side;
  }

  public static Square IntersectionOf(Square first, Square second)
  {
    return (Square) Rectangle.Intersect((Rectangle) first, (Rectangle) second);
  }

  public bool IntersectsWith2(Square other)
  {
    return ((Rectangle) this).IntersectsWith((Rectangle) other);
  }

  public void Offset(Point offset)
  {
    this.x += offset.X;
    this.y += offset.Y;
  }

  public void OffsetXY(int dx, int dy)
  {
    this.x += dx;
    this.y += dy;
  }
}
