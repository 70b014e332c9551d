/*
 * Rectangle outline that keeps its outer Bounds and inner ContentBounds in step lazily. Setting
 * one rectangle stores it and marks the other stale. The stale one is rebuilt on its next read by
 * adding or removing Padding and then BorderSize. It stays cached until the opposite rectangle is
 * set again.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

class RectangleShape : ElementShape
{
    /// <summary>
    /// True when foundRectangle is current; contentBounds plays the same role for
    /// foundContentBounds.
    /// </summary>
    private bool bounds = true;
    private bool contentBounds = true;
    private Rectangle foundRectangle = Rectangle.Empty;
    private Rectangle foundContentBounds = Rectangle.Empty;
    public override Rectangle Bounds
    {
        get {
            if (!this.bounds)
            {
                Rectangle rectangle = this.foundContentBounds;
                // Padding.All is -1 when sides differ, so this skips only padding that is zero on
                // every side. Example: content (10,10,100,50) with padding 3 and border 1 all
                // round gives Bounds (6,6,108,58).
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
        set {
            // Reading Bounds first may rebuild the cache; assigning an equal value leaves
            // ContentBounds untouched.
            if (this.Bounds != value)
            {
                this.contentBounds = false;
                this.foundRectangle = value;
            }
        }

    }
    public override Rectangle ContentBounds
    {
        get {
            if (!this.contentBounds)
            {
                // Padding and then border are removed, so with the example above Bounds
                // (6,6,108,58) returns to (10,10,100,50).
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
                    rectangle.Y +=this.BorderSize.Top;
                    rectangle.Width -= this.BorderSize.Horizontal;
                    rectangle.Height -= this.BorderSize.Vertical;
                }
                this.foundContentBounds = rectangle;
                this.contentBounds = true;
            }
            return this.foundContentBounds;
        }
        set {
            if (this.ContentBounds != value)
            {
                this.bounds = false;
                this.foundContentBounds = value;
            }
        }
    }
    public override GraphicsPath CreatePath()
    {
        // Path and region both cover the outer Bounds, border included.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(this.Bounds);
        return path;
    }
    public override Region CreateRegion()
    {
        return new Region(this.Bounds);
    }
}
