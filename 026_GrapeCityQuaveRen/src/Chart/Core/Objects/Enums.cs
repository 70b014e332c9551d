using System;
using System.Drawing;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Chart.Core;
using CoreEnums=GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
  /// <summary>
  /// Describes the place where the legend is placed, when lables
  /// are left or right.
  /// </summary>
  /// <remarks>
  /// In case the lables are placed at the left and right, the legend is
  /// either on the left or on the right side. This enumeration defines where
  /// the legend is placed in that case.
  /// </remarks>
  internal enum LabelsPlacement
  {
    /// <summary>
    /// Lables appear on the left of the data point.
    /// </summary>
    Left,
    /// <summary>
    /// Lables appear on the rignt of the data point.
    /// </summary>
    Right
  }


  /// <summary>
  /// Describes the base style.
  /// </summary>
  internal enum BaseStyle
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

  /// <summary>
  /// Describes the facets of an <see cref="Axis"> object that can be considered in auto scale calculations.
  /// </summary>
  [Flags]
  internal enum AutoScaleType
  {
    /// <summary>
    /// No auto scale.
    /// </summary>
    None = 0,
    /// <summary>
    /// Min auto scale.
    /// </summary>
    Min = 1,
    /// <summary>
    /// Max auto scale.
    /// </summary>
    Max = 2,
    /// <summary>
    /// Smart label spacing.
    /// </summary>
    SmartLabels = 4,

    /// <summary>
    /// Min and max auto scale.
    /// </summary>
    MinMax = Max | Min,
    /// <summary>
    /// Full auto scale.
    /// </summary>
    Full = SmartLabels | Max | Min
  }

  /// <summary>
  /// Describes standard axis direction types.
  /// </summary>
  internal enum AxisDirection
  {
    /// <summary>
    /// None
    /// </summary>
    None = 0,
    /// <summary>
    /// X Axis
    /// </summary>
    X,
    /// <summary>
    /// Y Axis
    /// </summary>
    Y,
    /// <summary>
    /// Z Axis
    /// </summary>
    Z
  }


#region 3D Marker Styles
  /// <summary>
  /// Describes the style of the 3D bar.
  /// </summary>
  /// <remarks>
  /// Using this setting the bar style in a 3D chart can be switched
  /// from a simple bar to a pyramdic or cylindric barstyle.
  /// </remarks>
  internal enum BarStyle
  {
    /// <summary>
    /// Simple bar.
    /// </summary>
    Bar,
    /// <summary>
    /// Cylindric bar.
    /// </summary>
    Cylinder,
    /// <summary>
    /// Conic shape.
    /// </summary>
    Cone,
    /// <summary>
    /// Pyramidic shape.
    /// </summary>
    Pyramid,
    /// <summary>
    /// Custom.
    /// </summary>
    Custom
  }


#endregion
  /// <summary>
  /// Describes how the funnel width and height are used.
  /// </summary>
  internal enum FunnelStyle
  {
    /// <summary>
    /// Y Value is taken as width.
    /// </summary>
    YIsWidth,
    /// <summary>
    /// Y Value is taken as height.
    /// </summary>
    YIsHeight
  }

  /// <summary>
  /// Describes how a drawing is done.
  /// </summary>
  internal enum DrawType
  {
    /// <summary>
    /// Do not draw.
    /// </summary>
    None,
    /// <summary>
    /// Draw automatically.
    /// </summary>
    Auto,
    /// <summary>
    /// Custom drawing.
    /// </summary>
    Custom
  }

  /// <summary>
  /// Provides names for data points.
  /// </summary>
  internal interface IDataPointNameProvider
  {
    /// <summary>
    /// Gets the name of the specified point.
    /// </summary>
    object GetPointName(int pointNo);
  }

  /// <summary>
  /// Provides information about how an object can be resized.
  /// </summary>
  internal interface IElastic
  {
    /// <summary>
    /// Gets the vertical elasticity.
    /// </summary>
    float VerticalElasticity { get; }

    /// <summary>
    /// Gets the horizontal elasticity.
    /// </summary>
    float HorizontalElasticity { get; }

    /// <summary>
    /// Gets the minimum size.
    /// </summary>
    SizeF MinSize { get; }
  }

  /// <summary>
  /// Provides style overrides per data point.
  /// </summary>
  internal interface IPerPointStyleOverrides
  {
    /// <summary>
    /// Gets the style of the specified point.
    /// </summary>
    DataPointStyle GetPointStyle(int i);
  }


  /// <summary>
  /// Describes the style of line joining.
  /// </summary>
  public enum LineJoin
  {
    /// <summary>
    /// The borders are joined with a miter.
    /// </summary>
    Miter,
    /// <summary>
    /// The borders are joined with a bevel.
    /// </summary>
    Bevel,
    /// <summary>
    /// The borders are joined with a round.
    /// </summary>
    Round,
    /// <summary>
    /// The borders are joined using a clipped miter join.
    /// </summary>
    MiterClipped
  }

  /// <summary>
  /// Describes the arrow line cap drawing style
  /// </summary>
  internal enum ArrowType
  {
    /// <summary>
    /// Do not draw anything.
    /// </summary>
    None,
    /// <summary>
    /// Draw a filled triangle.
    /// </summary>
    Triangle,
    /// <summary>
    /// Draw two lines.
    /// </summary>
    Lines
  }

  /// <summary>
  /// Describes the type of legend item marker that should be drawn.
  /// </summary>
  internal enum StdLegendMarkers
  {
    /// <summary>
    /// Draw no symbol.
    /// </summary>
    None,
    /// <summary>
    /// Draw a line.
    /// </summary>
    Line,
    /// <summary>
    /// Draw a bar.
    /// </summary>
    Bar,
    /// <summary>
    /// Draw an area.
    /// </summary>
    Area
  }

  /// <summary>
  /// Members take implicit values 0 to 9 in declaration order, so Auto is what an unset field of
  /// this type holds. Auto and Center carry the same description, but as enum values they remain
  /// distinct and compare unequal. Inserting or reordering members shifts the number of every later
  /// member. That changes the meaning of any value already stored or cast as an integer.
  /// </summary>
  internal enum Alignment
  {
    /// <summary>
    /// A middle center alignment.
    /// </summary>
    Auto,
    /// <summary>
    /// A middle center alignment.
    /// </summary>
    Center,
    /// <summary>
    /// A top center alignment.
    /// </summary>
    Top,
    /// <summary>
    /// A bottom center alignment.
    /// </summary>
    Bottom,
    /// <summary>
    /// A middle left alignment.
    /// </summary>
    Left,
    /// <summary>
    /// A middle right alignment.
    /// </summary>
    Right,
    /// <summary>
    /// A top left alignment.
    /// </summary>
    TopLeft,
    /// <summary>
    /// A top right alignment.
    /// </summary>
    TopRight,
    /// <summary>
    /// A bottom left alignment.
    /// </summary>
    BottomLeft,
    /// <summary>
    /// A bottom right alignment.
    /// </summary>
    BottomRight
  }
}
