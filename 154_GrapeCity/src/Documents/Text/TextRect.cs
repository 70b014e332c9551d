using System.Drawing;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents a rectangle area in the text area corresponding to a range of code points.
  /// </summary>
  public class TextRect
  {
    private float left;
    private float top;

    private float right;
    private float bottom;

    private readonly int index;
    private int count;

    private readonly bool vertical;
    private readonly bool sideways;
    private readonly bool sidewaysCounterclockwise;
    private readonly bool rtl;

    // x,y: top left corner
    // width, height: can be negative. if so, they are added to x and y and then the absolute value is used.
    // codePointIndex: where the text available in this shape starts
    // codePointCount: available code points in this shape
    public TextRect(int codePointIndex, int codePointCount, float x, float y, float width, float height, bool rightToLeft, bool vertical, bool sideways, bool rotateSidewaysCounterclockwise)
    {
      this.index = codePointIndex;
      this.count = codePointCount;

      // A negative extent is folded into the origin, so left <= right and top <= bottom always
      // hold. Example: x 10, width -4 gives left 6 and right 10.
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
      this.vertical = vertical;
      this.sideways = sideways;
      this.sidewaysCounterclockwise = rotateSidewaysCounterclockwise;
      this.rtl = rightToLeft;
    }

    /// <summary>
    /// Gets the index of the first code point in this range if it is fully included in the text selection, otherwise the index of the first included code point.
    /// </summary>
    public int CodePointIndex
    {
      get { return this.index; }
    }

    /// <summary>
    /// Gets the number of code points in this range if all are fully included in the text selection, otherwise the number of included code points.
    /// </summary>
    public int CodePointCount
    {
      get { return this.count; }
      internal set { this.count = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the text is vertically oriented within the object.
    /// </summary>
    public bool Vertical
    {
      get { return this.vertical; }
    }

    /// <summary>
    /// Gets a value indicating whether this shape contains sideways string.
    /// </summary>
    public bool Sideways
    {
      get { return this.sideways; }
    }

    /// <summary>
    /// Gets a value indicating whether this shape contains sidways string that is rotated counter-clockwise.
    /// </summary>
    public bool RotateSidewaysCounterclockwise
    {
      get { return this.sidewaysCounterclockwise; }
    }

    /// <summary>
    /// Gets a value indicating whether this shape contains RTL string.
    /// </summary>
    public bool RightToLeft
    {
      get { return this.rtl; }
    }

    /// <summary>
    /// Gets X-coordinate of the top left corner.
    /// </summary>
    public float X
    {
      get { return this.left; }
    }

    /// <summary>
    /// The setters can break the left &lt;= right order that the constructor guarantees, which
    /// would make Width negative.
    /// </summary>
    public float Left
    {
      get { return this.left; }
      internal set { this.left = value; }
    }

    public float Right
    {
      get { return this.right; }
      internal set { this.right = value; }
    }

    /// <summary>
    /// Gets Y-coordinate of the top left corner.
    /// </summary>
    public float Y
    {
      get { return this.top; }
    }

    public float Top
    {
      get { return this.top; }
      internal set { this.top = value; }
    }

    public float Bottom
    {
      get { return this.bottom; }
      internal set { this.bottom = value; }
    }

    /// <summary>
    /// Gets width of the rectangle area in this shape.
    /// </summary>
    public float Width
    {
      get { return this.right - this.left; }
    }

    /// <summary>
    /// Gets height of the rectangle area in this shape.
    /// </summary>
    public float Height
    {
      get { return this.bottom - this.top; }
    }

    public RectangleF ToRectangleF()
    {
      return new RectangleF(this.left, this.top, this.right - this.left, this.bottom - this.top);
    }

    public static explicit operator RectangleF(TextRect rect)
    {
      return new RectangleF(rect.left, rect.top, rect.Width, rect.Height);
    }
  }
}
