/*
 * Base for the stem that joins a shape to a point outside it. A subclass reads MainShapeBounds,
 * EndSpot, ConnectedIndent and ConnectedExtent. From AddStem it returns the given path or region
 * with the stem added. The base only stores these values, which start at zero and empty.
 */
using System.Runtime;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

[TypeConverter(typeof(ExpandableObjectConverter))]
abstract class ConnectorBase
{
    #region Private Members

    private Point _endSpot = new Point();
    private Rectangle _mainShapeBounds = Rectangle.Empty;
    private int connectedExtent = 0;
    private int connectedIndent = 0;
    #endregion
    #region Protected Constructors
    protected ConnectorBase()
    {
    }
    #endregion
    #region Public Methods

    public abstract GraphicsPath AddStem(GraphicsPath graphicsPath); 
    public abstract Region AddStem(Region region);
    #endregion

    #region Public Properties

    /// <summary>
    /// Stored as given, with no range check; subclasses decide how it shapes the stem.
    /// </summary>
    public virtual int ConnectedExtent
    {
        get { return this.connectedExtent; }
        set { this.connectedExtent = value; }

    }

    public virtual int ConnectedIndent
    {
        get { return this.connectedIndent; }
        set { this.connectedIndent = value; }
    }

    /// <summary>
    /// Gets or sets the hot spot.
    /// </summary>
    /// <value>The hot spot.</value>
    public virtual Point EndSpot
    {
        get { return this._endSpot; }
        set { this._endSpot = value; }
    }

    public virtual Rectangle MainShapeBounds
    {
        get { return this._mainShapeBounds; }
        set { this._mainShapeBounds = value; }
    }
    #endregion
}
