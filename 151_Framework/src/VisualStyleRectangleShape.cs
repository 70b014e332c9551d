using System.Drawing;

/// <summary>
/// Rectangle shape that carries a flag telling renderers whether to draw with the system visual
/// style. The flag defaults to true.
/// </summary>
class VisualStyleRectangleShape : RectangleShape
{
    #region Private Members

    bool useSystemVisualStyle = true;
    /// <summary>
    /// A shared 1x1 bitmap that gives a Graphics which does not depend on any window or screen
    /// device.
    /// </summary>
    static Graphics workingGraphics = Graphics.FromImage(new Bitmap(1, 1));
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="VisualStyleRectangleShape"/> class.
    /// </summary>
    public VisualStyleRectangleShape()
        : this(true)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VisualStyleRectangleShape"/> class.
    /// </summary>
    /// <param name="useVisualStyles">if set to <c>true</c>, visual styles will applied.</param>
    public VisualStyleRectangleShape(bool useVisualStyles)
    {
        this.useSystemVisualStyle = useVisualStyles;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether to use visual styles.
    /// </summary>
    /// <value><c>true</c> if [use visual styles]; otherwise, <c>false</c>.</value>
    public bool UseSystemVisualStyle
    {
        get
        {
            return this.useSystemVisualStyle;
        }
        set
        {
            if (this.useSystemVisualStyle != value)
            {
                this.useSystemVisualStyle = value;
            }
        }
    }

 
    #endregion
}
