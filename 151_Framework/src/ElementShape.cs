/*
 * Base for element outlines that relate an outer Bounds to an inner ContentBounds and build a path
 * or region from them. Padding and BorderSize, both empty by default, are the gaps subclasses use
 * to convert between the two rectangles.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

[TypeConverter(typeof(ExpandableObjectConverter))]
abstract class ElementShape
{
    private Padding borderSize = Padding.Empty;
    private Padding spacing = Padding.Empty;
    protected ElementShape()
    {
    }
    public abstract Rectangle Bounds
    {
        get;
        set;
    }
    public abstract Rectangle ContentBounds
    {
        get;
        set;
    }
    public abstract GraphicsPath CreatePath();
    public abstract Region CreateRegion();
    public virtual Padding Padding
    {
        get { return this.spacing; }
        set { this.spacing = value; }
    }
    public virtual Padding BorderSize
    {
        get { return this.borderSize; }
        set { this.borderSize = value; }
    }
}
