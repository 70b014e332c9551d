/*
 * Ellipse whose outer and inner rectangles are derived from whichever one was set last. The inner
 * rectangle grows by a factor of 1.41 on each axis, so its corners lie on the ellipse. Border and
 * padding are then added around that.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

class EllipseShape : ElementShape
{
    /// <summary>
    /// True when bounds holds the outer rectangle, false when it holds the content rectangle.
    /// </summary>
    private bool visual = true;
    private Rectangle bounds = Rectangle.Empty;

    public override Rectangle Bounds
    {
        get 
        {
            if (this.visual)
            {
                return this.bounds;
            }
            Rectangle foundBounds = this.bounds;
            foundBounds = AlignmentHelper.InflateRectangle(foundBounds, Padding);
            Padding padding;
            padding = new Padding();
            // Example: a 100 by 50 rectangle after padding gives (int)((141-100)/2.0)=20 per side
            // horizontally and (int)(10.25)=10 vertically. Because of truncation, a round trip
            // through ContentBounds may not give back the same rectangle.
            padding.Left = padding.Right = (int)((foundBounds.Width * 1.41 - foundBounds.Width) / 2.0);
            padding.Top = padding.Bottom = (int)((foundBounds.Height * 1.41 - foundBounds.Height) / 2.0);
            foundBounds = AlignmentHelper.InflateRectangle(foundBounds, padding);
            // The border is added last, after the square-root-of-2 growth.
            return AlignmentHelper.InflateRectangle(foundBounds, BorderSize);
        }
        set {
            this.bounds = value;
            this.visual = true;
        }
    }

    public override Rectangle ContentBounds
    {
        get
        {
            if (!this.visual)
            {
                return this.bounds;
            }
            Rectangle foundBounds = this.bounds;
            foundBounds = AlignmentHelper.DeflateRectangle(foundBounds, BorderSize);
            Padding padding;
            padding = new Padding();
            // Inverse of the growth in Bounds: an outer width of 141 leaves
            // (int)((141-100)/2.0)=20 to remove per side.
            padding.Left = padding.Right = (int)((foundBounds.Width-foundBounds.Width/1.41)/2.0);
            padding.Top =padding.Bottom = (int)((foundBounds.Height - foundBounds.Height / 1.41) / 2.0);
            foundBounds = AlignmentHelper.DeflateRectangle(foundBounds, padding);
            return AlignmentHelper.DeflateRectangle(foundBounds, Padding);
        }
        set {
            this.bounds = value;
            this.visual = false;
        }
    }

    public override GraphicsPath CreatePath()
    {
        // Each call builds a new path from Bounds as computed at that moment.
        GraphicsPath path = new GraphicsPath(FillMode.Winding);
        path.AddEllipse(Bounds);
        path.CloseFigure();
        return path;
    
    }

    public override Region CreateRegion()
    {
        return new Region(CreatePath());
    }

}
