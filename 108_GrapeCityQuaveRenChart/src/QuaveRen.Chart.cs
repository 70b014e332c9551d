namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Defines axis types for <see cref="GrapeCity.QuaveRen.Chart.IAxis"/> interface
  /// </summary>
  public enum AxisType
  {
    /// <summary>
    /// If an axis is built for categorical data of any data type.
    /// </summary>
    Categorical,
    /// <summary>
    /// If axis is built for continuous numerical data.
    /// </summary>
    Numerical,
    /// <summary>
    /// If axis is built for continuous numerical data with logarithmic scaling.
    /// </summary>
    Logarithmic
  }

  /// <summary>
  /// Represents the available types of the charts rendered.
  /// </summary>
  public enum ChartType
  {
    /// <summary>
    /// Area chart.
    /// </summary>
    Area,
    /// <summary>
    /// 3D Area chart.
    /// </summary>
    Area3D,
    /// <summary>
    /// 2D Bar chart.
    /// </summary>
    Bar2D,
    /// <summary>
    /// 3D Bar chart.
    /// </summary>
    Bar3D,
    /// <summary>
    /// Bezier chart.
    /// </summary>
    Bezier,
    /// <summary>
    /// Bezier XY chart.
    /// </summary>
    BezierXY,
    /// <summary>
    /// Bezier XY 3D chart.
    /// </summary>
    BezierXY3D,
    /// <summary>
    /// Bezier 3D chart.
    /// </summary>
    Bezier3D,
    /// <summary>
    /// Bubble chart.
    /// </summary>
    Bubble,
    /// <summary>
    /// Bubble XY chart.
    /// </summary>
    BubbleXY,
    /// <summary>
    /// Candle chart.
    /// </summary>
    Candle,
    /// <summary>
    /// Clustered Bar chart.
    /// </summary>
    ClusteredBar,
    /// <summary>
    /// Doughnut chart.
    /// </summary>
    Doughnut,
    /// <summary>
    /// 3D Doughnut chart.
    /// </summary>
    Doughnut3D,
    /// <summary>
    /// Funnel chart.
    /// </summary>
    Funnel,
    /// <summary>
    /// 3D Funnel chart.
    /// </summary>
    Funnel3D,
    /// <summary>
    /// Gantt chart.
    /// </summary>
    Gantt,
    /// <summary>
    /// 3D Gantt chart.
    /// </summary>
    Gantt3D,
    /// <summary>
    /// HiLo chart.
    /// </summary>
    HiLo,
    /// <summary>
    /// HiLo Open-Close chart.
    /// </summary>
    HiLoOpenClose,
    /// <summary>
    /// Horizontal Bar chart.
    /// </summary>
    HorizontalBar,
    /// <summary>
    /// 3D Horizontal Bar chart.
    /// </summary>
    HorizontalBar3D,
    /// <summary>
    /// Kagi chart.
    /// </summary>
    Kagi,
    /// <summary>
    /// 3D Kagi chart.
    /// </summary>
    Kagi3D,
    /// <summary>
    /// Line chart.
    /// </summary>
    Line,
    /// <summary>
    /// 3D Line chart.
    /// </summary>
    Line3D,
    /// <summary>
    /// Line XY chart.
    /// </summary>
    LineXY,
    /// <summary>
    /// 3D Line XY chart.
    /// </summary>
    LineXY3D,
    /// <summary>
    /// Plot XY chart.
    /// </summary>
    PlotXY,
    /// <summary>
    /// Point And Figure chart.
    /// </summary>
    PointAndFigure,
    /// <summary>
    /// Pyramid chart.
    /// </summary>
    Pyramid,
    /// <summary>
    /// 3D Pyramid chart.
    /// </summary>
    Pyramid3D,
    /// <summary>
    /// Renko chart.
    /// </summary>
    Renko,
    /// <summary>
    /// 3D Renko chart.
    /// </summary>
    Renko3D,
    /// <summary>
    /// Scatter chart.
    /// </summary>
    Scatter,
    /// <summary>
    /// Stacked Area chart.
    /// </summary>
    StackedArea,
    /// <summary>
    /// 3D Stacked Area chart.
    /// </summary>
    StackedArea3D,
    /// <summary>
    /// Stacked Bar chart.
    /// </summary>
    StackedBar,
    /// <summary>
    /// 3D Stacked Bar chart.
    /// </summary>
    StackedBar3D,
    /// <summary>
    /// 100% Stacked Area chart.
    /// </summary>
    StackedArea100Pct,
    /// <summary>
    /// 3D 100% Stacked Area chart.
    /// </summary>
    StackedArea3D100Pct,
    /// <summary>
    /// 100% Stacked Bar chart.
    /// </summary>
    StackedBar100Pct,
    /// <summary>
    /// 3D 100% Stacked Bar chart.
    /// </summary>
    StackedBar3D100Pct,
    /// <summary>
    /// Three Line Break chart.
    /// </summary>
    ThreeLineBreak,
    /// <summary>
    /// 3D Three Line Break chart.
    /// </summary>
    ThreeLineBreak3D
  }

  /// <summary>
  /// Represents the style of funnel chart: Y is width or Y is height.
  /// </summary>
  public enum FunnelStyle
  {
    /// <summary>
    /// Y is width.
    /// </summary>
    YIsWidth,
    /// <summary>
    /// Y is height.
    /// </summary>
    YIsHeight
  }

  /// <summary>
  /// Represents the arrow style of axis.
  /// </summary>
  public enum ArrowType
  {
    /// <summary>
    /// None.
    /// </summary>
    None,
    /// <summary>
    /// Triangle.
    /// </summary>
    Triangle,
    /// <summary>
    /// Lines.
    /// </summary>
    Lines
  }

  /// <summary>
  /// What part of the cell to draw the customly drawn item on.
  /// </summary>
  public enum Alignment
  {
    /// <summary>
    /// Center.
    /// </summary>
    Center = 1,
    /// <summary>
    /// Top.
    /// </summary>
    Top,
    /// <summary>
    /// Bottom.
    /// </summary>
	Bottom,
    /// <summary>
    /// Left.
    /// </summary>
    Left,
    /// <summary>
    /// Right.
    /// </summary>
    Right,
    /// <summary>
    /// Top left.
    /// </summary>
    TopLeft,
    /// <summary>
    /// Top right.
    /// </summary>
    TopRight,
    /// <summary>
    /// Bottom left.
    /// </summary>
    BottomLeft,
    /// <summary>
    /// Bottom right.
    /// </summary>
    BottomRight
  }

  /// <summary>
  /// Represents the types of shapes that can be used for 3D bar/funnel/pyramid column drawing.
  /// </summary>
  public enum BarType
  {
    /// <summary>
    /// Bar.
    /// </summary>
    Bar,
    /// <summary>
    /// Cone.
    /// </summary>
    Cone = 2,
    /// <summary>
    /// Custom.
    /// </summary>
    Custom = 4,
    /// <summary>
    /// Cylinder.
    /// </summary>
    Cylinder = 1,
    /// <summary>
    /// Pyramid.
    /// </summary>
    Pyramid = 3
  }

  /// <summary>
  /// Represents the style of 3D base to be drawn for charts like Pie, Doughnut, Funnel and Pyramid.
  /// </summary>
  public enum BaseStyle
  {
    /// <summary>
    /// Circular base.
    /// </summary>
    CircularBase,
    /// <summary>
    /// Square base.
    /// </summary>
    SquareBase
  }

  #region Charts
 
  /// <summary>
  /// This is a delegate for a Mouse entered or left <see cref="GrapeCity.QuaveRen.Chart.Data.DataPoint"/>
  /// event
  /// </summary>
  /// <param name="sender">The object fired the event.</param>
  /// <param name="e">Event argument provides information about the event raised.</param>
  public delegate void GraphMouseEventHandler(object sender, GraphMouseEventArgs e);
  #endregion

  #region Custom drawing support

  /// <summary>
  /// Represents a palette usable by charts.
  /// </summary>
  public enum ColorPalette
  {
    /// <summary>
    /// None.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    None    = 0,
    /// <summary>
    /// Default palette.
    /// </summary>
    Default = 1,
    /// <summary>
    /// Cascade palette.
    /// </summary>
    Cascade     = 2,
    /// <summary>
    /// Springtime palette.
    /// </summary>
    Springtime  = 3,
    /// <summary>
    /// This value is deprecated and will be removed in the future versions. Please use ColorPalette.Iceberg instead.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    Iceburg  = 4,
	/// <summary>
    /// Iceberg palette.
    /// </summary>
    Iceberg     = 5,
    /// <summary>
    /// Confetti palette.
    /// </summary>
    Confetti    = 6,
    /// <summary>
    /// Greens palette.
    /// </summary>
    Greens      = 7,
    /// <summary>
    /// Berries palette.
    /// </summary>
    Berries     = 8,
    /// <summary>
    /// Autumn palette.
    /// </summary>
    Autumn      = 9,
    /// <summary>
    /// Murphy palette.
    /// </summary>
    Murphy      = 10
  };

	/// <summary>
	/// Represents device modes.
	/// </summary>
	[System.Flags]
	public enum DeviceModes
	{
		/// <summary>
		/// No device modes.
		/// </summary>
		None = 0,
		/// <summary>
		/// BlackWhite mode.
		/// </summary>	
		BlackWhite = 1
	}

  /// <summary>
  /// Defines dock type for the object.
  /// </summary>
  public enum DockType
  {
    /// <summary>
    /// Top position
    /// </summary>
    Top,
    /// <summary>
    /// Bottom position
    /// </summary>
    Bottom,
    /// <summary>
    /// Left position
    /// </summary>
    Left,
    /// <summary>
    /// Right position
    /// </summary>
    Right
  }

  #region ICustomDrawer, custom drawing declarations

  /// <summary>
  /// Represents the method that handles the custom drawing event
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">Event data</param>
  public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

  /// <summary>
  /// Represents the interface to custom drawing
  /// </summary>
  public interface ICustomDrawer
  {

    /// <summary>
    /// Represents the event that occurs before an element is drawn
    /// </summary>
    event CustomDrawEventHandler PreDraw;

    /// <summary>
    /// Represents the event that occurs after an element is drawn
    /// </summary>
    event CustomDrawEventHandler PostDraw;
  }

  /// <summary>
  /// Represents the interface to drawing the custom border.
  /// </summary>
  /// <remarks>You can implement the interface when want to.
  /// Don't forget that the border will be indentended for the outer border of all charts on the plane. 
  /// If you use any model or style, it should be clear what side of your chart has been drawn.
  /// </remarks>
  public interface ICustomBorderDrawer
  {
    /// <summary>
    ///  Returns border sizes for the outside borders.
    /// </summary>
    ///<remarks>
    ///Do not measure borders inside the plane.
    ///</remarks>
    ///<returns>BorderSizes structure</returns>
    ///<see cref="GrapeCity.QuaveRen.Chart.BorderSizes"/>
    BorderSizes MeasureBorder();

    /// <summary>
    /// Draws the border inside the dedicated space.
    /// </summary>
    ///<param name="drawSpace">Represents the space intended for the border.</param>
    ///<param name="drawer">The drawer to draw the border.</param>
    void DrawBorder(System.Drawing.RectangleF drawSpace,object drawer);
  }

  #endregion

  #endregion

  #region Property validation


  /// <summary>
  /// Represents the interface to custom property values validator.
  /// </summary>
  public interface ICustomPropertyValueValidator
  {

    /// <summary>
    /// Validates the value passed.
    /// </summary>
    /// <param name="value">The value must be validated</param>
    /// <exception cref="ArgumentException">Invalid argument</exception>
    void Validate(object value);

    /// <summary>
    /// Gets any valid value.
    /// </summary>
    /// <remarks>The value is for designer only.</remarks>
    /// <returns>Any valid value</returns>
    object GetAnyValidValue();
  }

  #endregion
}
