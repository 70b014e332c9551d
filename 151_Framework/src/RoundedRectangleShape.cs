/*
 * Rounded rectangle outline with the same lazy two-way link between Bounds and ContentBounds as
 * the plain rectangle shape, plus a corner diameter. Padding starts at 3 on every side, so
 * converting between the rectangles applies it unless it is changed. CreatePath traces the outline
 * as four straight edges joined by quarter arcs. CreateRegion asks Win32 for a round-rect region
 * with the same bounds and corner size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

class RoundedRectangleShape : ElementShape
{
    /// <summary>
    /// Default corner diameter; CreatePath halves it into the arc radius, and CreateRegion passes
    /// it as the corner ellipse width and height.
    /// </summary>
    const int DEFAULT_ROUNDDIAMETER=0x0b;
    private int roundDiameter =DEFAULT_ROUNDDIAMETER;
    private bool bounds = true;
    private bool contentBounds = true;
    private Rectangle foundRectangle = Rectangle.Empty;
    private Rectangle foundContentBounds = Rectangle.Empty;

    public RoundedRectangleShape()
    {
        // Uniform padding makes Padding.All 3, so the Bounds and ContentBounds conversions add or
        // remove it. Example: ContentBounds (0,0,100,40) with no border reads back as Bounds
        // (-3,-3,106,46).
        this.Padding = new Padding(3);
    }
    public int RoundDiameter
    {
        get
        {
            return this.roundDiameter;
        }
        set
        {
            // Not range checked; a change affects only later CreatePath or CreateRegion calls.
            this.roundDiameter = value;
        }
    }

    public override Rectangle Bounds
    {
        get
        {
            if (!this.bounds)
            {
                Rectangle rectangle = this.foundContentBounds;
                if (this.Padding.All != 0)
                {
                    rectangle.X -= this.Padding.Left;
                    rectangle.Y -= this.Padding.Top;
                    rectangle.Width += this.Padding.Horizontal;
                    rectangle.Height += this.Padding.Vertical;
                }
                if (this.BorderSize.All != 0)
                {
                    rectangle.X -= this.BorderSize.Left;
                    rectangle.Y -= this.BorderSize.Top;
                    rectangle.Width += this.BorderSize.Horizontal;
                    rectangle.Height += this.BorderSize.Vertical;
                }
                this.foundRectangle = rectangle;
                this.bounds = true;
            }
            return this.foundRectangle;
        }
        set
        {
            // Comparing against the current Bounds may rebuild it first; an equal value changes
            // nothing.
            if (this.Bounds != value)
            {
                this.contentBounds = false;
                this.foundRectangle = value;
            }
        }

    }

    public override Rectangle ContentBounds
    {
        get
        {
            if (!this.contentBounds)
            {
                Rectangle rectangle = this.foundRectangle;
                if (this.Padding.All != 0)
                {
                    rectangle.X += this.Padding.Left;
                    rectangle.Y += this.Padding.Top;
                    rectangle.Width -= this.Padding.Horizontal;
                    rectangle.Height -= this.Padding.Vertical;
                }
                if (this.BorderSize.All != 0)
                {
                    rectangle.X += this.BorderSize.Left;
                    rectangle.Y += this.BorderSize.Top;
                    rectangle.Width -= this.BorderSize.Horizontal;
                    rectangle.Height -= this.BorderSize.Vertical;
                }
                this.foundContentBounds = rectangle;
                this.contentBounds = true;
            }
            return this.foundContentBounds;
        }
        set
        {
            // As with Bounds, reading ContentBounds first may rebuild it, and only a different
            // value marks Bounds stale.
            if (this.ContentBounds != value)
            {
                this.bounds = false;
                this.foundContentBounds = value;
            }
        }

    }
    public override GraphicsPath CreatePath()
    {
        GraphicsPath path = new GraphicsPath();
        Rectangle rectangle = this.Bounds;
        // Example: diameter 11 gives radius 5.5. With Bounds (0,0,100,40) the top edge runs from x
        // 5.5 to 94.5, and the top-right arc sits in the box (89,0,11,11).
        float radious = this.RoundDiameter / 2.0f;
        float radious2 = radious;
        // Segments are added clockwise from the top-left corner. Each arc sweeps 90 degrees
        // starting where the previous line ends, so the figure stays connected.
        path.AddLine(rectangle.Left + radious, rectangle.Top, rectangle.Right - radious, rectangle.Top);
        path.AddArc(rectangle.Right - radious - radious, rectangle.Top, radious + radious, radious2 + radious2, -90f, 90f);
        path.AddLine(rectangle.Right, rectangle.Top + radious2, rectangle.Right, rectangle.Bottom - radious2);
        path.AddArc(rectangle.Right - radious - radious, rectangle.Bottom - radious2 - radious2, radious + radious, radious2 + radious2, 0f, 90f);
        path.AddLine(rectangle.Right - radious, rectangle.Bottom, rectangle.Left + radious, rectangle.Bottom);
        path.AddArc(rectangle.Left, rectangle.Bottom - radious2 - radious2, radious + radious, radious2 + radious2,90f, 90f);
        path.AddLine(rectangle.Left, rectangle.Bottom - radious2, rectangle.Left, rectangle.Top + radious2);
        // The last arc starts at -180 degrees, on the left side, and ends at the top, meeting the
        // first line.
        path.AddArc(rectangle.Left, rectangle.Top , radious + radious, radious2 + radious2, -180f, 90f);
        path.CloseFigure();
        return path;
    }

    public override Region CreateRegion()
    {
        Rectangle rectangle = this.Bounds;
        IntPtr ptr = NativeMethods.CreateRoundRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, this.RoundDiameter, this.RoundDiameter);
        // The GDI region handle is deleted once the Region has been built from it.
        Region region = Region.FromHrgn(ptr);
        NativeMethods.DeleteObject(ptr);
        return region;
    }
}
