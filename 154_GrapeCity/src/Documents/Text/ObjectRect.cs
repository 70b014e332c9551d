namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Stores a set of four floating-point numbers that represent an inline object's
  /// position and size on a text layout.  
  /// </summary>
  public class ObjectRect
  {
    float left, right, top, bottom;

    object tag;

    #region Construction 

    /// <summary>
    /// Creates a <see cref="ObjectRect"/> structure of the specified 
    /// left, top, right, and bottom edges.
    /// </summary>
    /// <param name="left">The Left edge for the new instance of <see cref="ObjectRect"/>.</param>
    /// <param name="top">The Top edge for the new instance of <see cref="ObjectRect"/>.</param>
    /// <param name="right">The Right for the new instance of <see cref="ObjectRect"/>.</param>
    /// <param name="bottom">The Bottom for the new instance of <see cref="ObjectRect"/>.</param>
    /// <returns>
    /// The <see cref="ObjectRect"/> object this method creates.
    /// </returns>
    /// <remarks>
    /// <p>
    /// The value of left edge should be less than right edge. Similarly, 
    /// the value of top edge should be less than bottom edge.
    /// </p>
    /// </remarks>
    public static ObjectRect FromLTRB(float left, float top, float right, float bottom)
    {
      // The values are stored as given, with no swapping, so a left greater than right gives a
      // negative Width.
      ObjectRect r = new ObjectRect();
      r.left = left;
      r.top = top;
      r.right = right;
      r.bottom = bottom;
      return r;
    }

    #endregion Construction 

    /// <summary>
    /// Creates a new instance of the <see cref="ObjectRect"/> class representing a zero-sized
    /// rectangle on the origin point.
    /// </summary>
    public ObjectRect()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ObjectRect"/> class with the
    /// same property values as the specified <see cref="ObjectRect"/>.
    /// </summary>
    /// <param name="source">The <see cref="ObjectRect"/> to copy property values from.</param>
    public ObjectRect(ObjectRect source)
    {
      this.left = source.left;
      this.right = source.right;
      this.top = source.top;
      this.bottom = source.bottom;
      this.tag = source.tag;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ObjectRect"/> class with the
    /// same property values as the specified <see cref="System.Drawing.RectangleF"/>.
    /// </summary>
    /// <param name="rc">The <see cref="System.Drawing.RectangleF"/> to copy property values from.</param>
    public ObjectRect(System.Drawing.RectangleF rc)
      : this(rc.Left, rc.Top, rc.Width, rc.Height)
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ObjectRect"/> class with its size and location specified
    /// as <see cref="System.Drawing.PointF"/> structures.
    /// </summary>
    /// <param name="pt">The <see cref="System.Drawing.PointF"/> point representing the upper-left corner of the <see cref="ObjectRect"/>.</param>
    /// <param name="sz"><see cref="System.Drawing.SizeF"/> structure representing the width and height of the <see cref="ObjectRect"/>.</param>
    public ObjectRect(System.Drawing.PointF pt, System.Drawing.SizeF sz)
      : this(pt.X, pt.Y, sz.Width, sz.Height)
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ObjectRect"/> class with the
    /// specified location and size.
    /// </summary>
    /// <param name="x">The x-coordinate of the upper-left corner of the rectangle.</param>
    /// <param name="y">The y-coordinate of the upper-left corner of the rectangle.</param>
    /// <param name="width">The width of the rectangle.</param>
    /// <param name="height">The height of the rectangle.</param>
    /// <remarks>
    /// If you specify a hegative width, the rectangle will be flipped so that its left edge
    /// lies at <i>x + width</i> and its right edge lies at <i>x</i>.  Similarly
    /// for height.
    /// </remarks>
    public ObjectRect(float x, float y, float width, float height)
    {
      // A negative size is normalised. For example, x=10 with width=-4 becomes left 6 and right
      // 10.
      if (width < 0)
      {
        x += width;
        width = -width;
      }

      if (height < 0)
      {
        y += height;
        height = -height;
      }

      this.left = x;
      this.right = x + width;
      this.top = y;
      this.bottom = y + height;
    }

    /// <summary>
    /// Gets or sets the x-coordinate of the left edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float X
    {
      get
      {
        return this.left;
      }
      set
      {
        // Moves the rectangle and keeps its width, unlike Left, which keeps the right edge where
        // it is.
        right += value - left;
        left = value;
      }
    }

    /// <summary>
    /// Gets or sets the x-coordinate of the left edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Left
    {
      get
      {
        return this.left;
      }
      set
      {
        this.left = value;
        // If the new left edge passes the right edge, the right edge is pulled along so that Width
        // never goes negative.
        if (this.right < value)
          this.right = value;
      }
    }

    /// <summary>
    /// Gets or sets the x-coordinate of the right edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Right
    {
      get
      {
        return right;
      }
      set
      {
        this.right = value;
        if (this.left > value)
          this.left = value;
      }
    }

    /// <summary>
    /// Gets or sets the y-coordinate of the top edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Y
    {
      get
      {
        return top;
      }
      set
      {
        // Moves the rectangle vertically and keeps its height.
        this.bottom += value - this.top;
        this.top = value;
      }
    }

    /// <summary>
    /// Gets or sets the y-coordinate of the top edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Top
    {
      get
      {
        return this.top;
      }
      set
      {
        this.top = value;
        if (this.bottom < value)
          this.bottom = value;
      }
    }

    /// <summary>
    /// Gets or sets the y-coordinate of the bottom edge of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Bottom
    {
      get
      {
        return this.bottom;
      }
      set
      {
        this.bottom = value;
        if (this.top > value)
          this.top = value;
      }
    }

    /// <summary>
    /// Gets or sets the width of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Width
    {
      get
      {
        return right - left;
      }
      set
      {
        // A negative width grows the rectangle to the left of the current left edge. For example,
        // left 10 with value -3 gives left 7 and right 10.
        if (value >= 0)
          right = left + value;
        else
        {
          right = left;
          left += value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the height of the <see cref="ObjectRect"/>.
    /// </summary>
    public float Height
    {
      get
      {
        return bottom - top;
      }
      set
      {
        if (value >= 0)
          bottom = top + value;
        else
        {
          bottom = top;
          top += value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the custom object associated with this <see cref="ObjectRect"/>.
    /// </summary>
    public object Tag
    {
      get
      {
        return tag;
      }
      set
      {
        tag = value;
      }
    }

    /// <summary>
    /// Converts the current <see cref="ObjectRect"/> to a <see cref="System.Drawing.RectangleF"/>.
    /// </summary>
    /// <returns>
    /// Returns a <see cref="System.Drawing.RectangleF"/> with the same left, top, width, and height values as this <see cref="ObjectRect"/>.
    /// </returns>
    public System.Drawing.RectangleF ToRectangleF()
    {
      return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Converts the specified <see cref="ObjectRect"/> to a <see cref="System.Drawing.RectangleF"/>.
    /// </summary>
    /// <param name="rect">The rect to be converted.</param>
    /// <returns>
    /// Returns a <see cref="System.Drawing.RectangleF"/> with the same left, top, width, and height values as a specified <see cref="ObjectRect"/>.
    /// </returns>
    public static explicit operator System.Drawing.RectangleF(ObjectRect rect)
    {
      return new System.Drawing.RectangleF(rect.left, rect.top, rect.Width, rect.Height);
    }

    /// <summary>
    /// Explicitly converts <see cref="System.Drawing.RectangleF"/> to <see cref="ObjectRect"/>.
    /// </summary>
    /// <param name="rc">
    /// A <see cref="System.Drawing.RectangleF"/> to be converted.
    /// </param>
    /// <returns>
    /// <see cref="ObjectRect"/> object which corresponds to the specified <paramref name="rc"/>.
    /// </returns>
    public static explicit operator ObjectRect(System.Drawing.RectangleF rc)
    {
      return new ObjectRect(rc.X, rc.Y, rc.Width, rc.Height);
    }

    /// <summary>
    /// Determines if the specified point is contained within the rectangular region defined by this <see cref="ObjectRect"/>.
    /// </summary>
    /// <param name="x">The x-coordinate of the point.</param>
    /// <param name="y">The y-coordinate of the point.</param>
    /// <returns>
    /// This method returns <b>true</b> if the point defined by x and y is contained within this <see cref="ObjectRect"/>;
    /// otherwise <b>false</b>.
    /// </returns>
    public bool Contains(float x, float y)
    {
      // Left and top edges are inclusive and right and bottom edges are exclusive, so a zero-sized
      // rectangle contains no point.
      return x >= left && x < right &&
             y >= top && y < bottom;
    }

    /// <summary>
    /// Determines if this rectangle intersects with <i>rect</i>.
    /// </summary>
    /// <param name="rect"><see cref="ObjectRect"/> to test.</param>
    /// <returns>
    /// This method returns <b>true</b> if there is any intersection, otherwise <b>false</b>.
    /// </returns>
    public bool IntersectsWith(ObjectRect rect)
    {
      // A null argument returns false. Rectangles that only touch at an edge do not count as
      // intersecting.
      return rect != null && (rect.left < right &&
                              this.left < rect.right &&
                              rect.top < bottom &&
                              this.top < rect.bottom);

    }

    /// <summary>
    /// Adjusts the location of this rectangle by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the location horizontally.</param>
    /// <param name="dy">The amount to offset the location vertically.</param>
    public void Offset(float dx, float dy)
    {
      this.left += dx;
      this.right += dx;
      this.top += dy;
      this.bottom += dy;
    }

    /// <summary>
    /// Inflates this <see cref="ObjectRect"/> by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to inflate this <see cref="ObjectRect"/> horizontally.</param>
    /// <param name="dy">The amount to inflate this <see cref="ObjectRect"/> vertically.</param>
    public void Inflate(float dx, float dy)
    {
      this.left -= dx;
      this.right += dx;
      // A negative dx larger than half the width would invert the rectangle, so the edges are
      // swapped to keep left at or below right.
      if (this.right < this.left)
      {
        dx = this.right;
        this.right = this.left;
        this.left = dx;
      }
      this.top -= dy;
      this.bottom += dy;
      if (this.bottom < this.top)
      {
        dy = this.bottom;
        this.bottom = this.top;
        this.top = dy;
      }
    }

    /// <summary>
    /// Scales this <see cref="ObjectRect"/> by the specified factor.
    /// </summary>
    /// <param name="scaleFactor">The factor by which to scale the <see cref="ObjectRect"/>.</param>
    public void Scale(float scaleFactor)
    {
      // Scales about the origin, not the rectangle's centre, so the position changes along with
      // the size.
      this.left *= scaleFactor;
      this.right *= scaleFactor;
      this.top *= scaleFactor;
      this.bottom *= scaleFactor;
    }

    /// <summary>
    /// Scales this <see cref="ObjectRect"/> by the specified X and Y factors.
    /// </summary>
    /// <param name="scaleX">The horizontal factor by which to scale the <see cref="ObjectRect"/>.</param>
    /// <param name="scaleY">The vertical factor by which to scale the <see cref="ObjectRect"/>.</param>
    public void Scale(float scaleX, float scaleY)
    {
      this.left *= scaleX;
      this.right *= scaleX;
      this.top *= scaleY;
      this.bottom *= scaleY;
    }
  }
}
