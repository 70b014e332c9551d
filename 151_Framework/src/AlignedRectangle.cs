/*
 * Represents a square region by a corner point and one side length, which may be negative so that
 * the square extends left and up from that corner. Overlap tests and intersections are passed to
 * System.Drawing.Rectangle through the implicit conversion, and the explicit conversion squares
 * off their results.
 */
using System;
using System.ComponentModel;
using System.Drawing;

internal struct AlignedRectangle
{
    /// <summary>
    /// Default value with the corner at the origin and size zero, which Contains treats as the
    /// single point (0,0).
    /// </summary>
    public static readonly AlignedRectangle Empty;

    private int x;

    private int y;

    /// <summary>
    /// Side length used for both width and height; when it is negative, Right and Bottom lie before
    /// Left and Top.
    /// </summary>
    private int size;

    [Browsable(false)]
    public Point Location
    {
        get
        {
            return new Point(x, y);
        }
        set
        {
            x = value.X;
            y = value.Y;
        }
    }

    public int X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }

    public int Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }

    public int Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }

    [Browsable(false)]
    public int Left => x;

    [Browsable(false)]
    public int Top => y;

    [Browsable(false)]
    public int Right => x + size;

    [Browsable(false)]
    public int Bottom => y + size;

    public AlignedRectangle(Point location, int size)
    {
        x = location.X;
        y = location.Y;
        this.size = size;
    }

    public AlignedRectangle(int x, int y, int size)
    {
        this.x = x;
        this.y = y;
        this.size = size;
    }

    public static bool operator ==(AlignedRectangle left, AlignedRectangle right)
    {
        return left.x == right.x && left.y == right.y && left.size == right.size;
    }

    public static bool operator !=(AlignedRectangle left, AlignedRectangle right)
    {
        return !(left == right);
    }

    public override bool Equals(object obj)
    {
        return obj is AlignedRectangle && this == (AlignedRectangle)obj;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static implicit operator Rectangle(AlignedRectangle value)
    {
        return new Rectangle(value.x, value.Y, value.size, value.size);
    }

    /// <summary>
    /// Squares off a rectangle by keeping its side of smaller magnitude. When both sides have the
    /// same sign, that side keeps its sign, so width 10 and height 4 give size 4 at the same
    /// location.
    /// </summary>
    public static explicit operator AlignedRectangle(Rectangle value)
    {
        if (Math.Sign(value.Size.Width) == Math.Sign(value.Size.Height))
        {
            return new AlignedRectangle(value.Location, (Math.Abs(value.Size.Width) >= Math.Abs(value.Size.Height)) ? value.Size.Height : value.Size.Width);
        }
        // When the signs differ, the size becomes positive and the corner moves back along the
        // negative axis; for example, (0,0) with width -3 and height 5 gives (-3,0) with size 3.
        int num = ((Math.Abs(value.Size.Width) >= Math.Abs(value.Size.Height)) ? Math.Abs(value.Size.Height) : Math.Abs(value.Size.Width));
        if (value.Size.Width < value.Size.Height)
        {
            return new AlignedRectangle(value.X - num, value.Y, num);
        }
        return new AlignedRectangle(value.X, value.Y - num, num);
    }

    /// <summary>
    /// Both edges are inclusive, and for a negative size the bounds are swapped so the span from
    /// Right to Left is tested.
    /// </summary>
    public bool Contains(Point point)
    {
        if (size < 0)
        {
            return point.X >= Right && point.X <= Left && point.Y >= Bottom && point.Y <= Top;
        }
        return point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;
    }

    /// <summary>
    /// Tests only the two opposite corners, Location and (Right, Bottom).
    /// </summary>
    public bool Contains(AlignedRectangle rect)
    {
        return Contains(rect.Location) && Contains(new Point(rect.Right, rect.Bottom));
    }

    public bool Contains(int x, int y)
    {
        if (size < 0)
        {
            return x >= Right && x <= Left && y >= Bottom && y <= Top;
        }
        return x >= Left && x <= Right && y >= Top && y <= Bottom;
    }

    /// <summary>
    /// Grows each side outward by amount whatever the sign; with size -4 and amount 1, x rises by 1
    /// and size becomes -6, so the far edge moves out by 1 as well.
    /// </summary>
    public void Inflate(int amount)
    {
        if (size < 0)
        {
            x += amount;
            y += amount;
            size -= amount + amount;
        }
        else
        {
            x -= amount;
            y -= amount;
            size += amount + amount;
        }
    }

    /// <summary>
    /// Changes the copy passed in, so the caller's value stays unchanged.
    /// </summary>
    public static AlignedRectangle Inflate(AlignedRectangle rect, int amount)
    {
        rect.Inflate(amount);
        return rect;
    }

    /// <summary>
    /// The overlap is computed as a Rectangle and squared by the explicit conversion, so a
    /// non-square overlap shrinks to its shorter side. No overlap gives Rectangle.Empty, which
    /// becomes size zero at the origin.
    /// </summary>
    public void Intersect(AlignedRectangle rect)
    {
        AlignedRectangle result = (AlignedRectangle)Rectangle.Intersect(this, rect);
        x = result.x;
        y = result.y;
        size = result.size;
    }

    public static AlignedRectangle Intersect(AlignedRectangle a, AlignedRectangle b)
    {
        return (AlignedRectangle)Rectangle.Intersect(a, b);
    }

    public bool IntersectsWith(AlignedRectangle rect)
    {
        return ((Rectangle)this).IntersectsWith(rect);
    }

    public void Offset(Point point)
    {
        x += point.X;
        y += point.Y;
    }

    public void Offset(int x, int y)
    {
        this.x += x;
        this.y += y;
    }
}
