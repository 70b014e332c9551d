using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core;
using CoreEnums = GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Specify the Lable placement relative to the point.
  /// </summary>
  public enum LabelsPlacement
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
  /// Describes the marker style to use for drawing.
  /// </summary>
  public enum MarkerStyle
  {
    /// <summary>
    /// No marker.
    /// </summary>
    None,
    /// <summary>
    /// Draws a single pixel.
    /// </summary>
    Point,
    /// <summary>
    /// Draws a square as marker.
    /// </summary>
    Square,
    /// <summary>
    /// Draws a circle as marker.
    /// </summary>
    Circle,
    /// <summary>
    /// Draws a Triangle as marker.
    /// </summary>
    Triangle,
    /// <summary>
    /// Draws an upsite down triangle as marker.
    /// </summary>
    InvTriangle,
    /// <summary>
    /// Draws a diamond as marker.
    /// </summary>
    Diamond,
    /// <summary>
    /// Draws a pyramid as marker.
    /// </summary>
    Pyramid,
    /// <summary>
    /// Draws a cross as marker.
    /// </summary>
    Cross
  }

  /// <summary>
  /// Standard axis types
  /// </summary>
  public enum StandardAxis
  {
    /// <summary>
    /// X Axis
    /// </summary>
    AxisX,
    /// <summary>
    /// Secondary X Axis
    /// </summary>
    AxisX2,
    /// <summary>
    /// Y Axis
    /// </summary>
    AxisY,
    /// <summary>
    /// Secondary Y Axis
    /// </summary>
    AxisY2,
    /// <summary>
    /// Z Axis
    /// </summary>
    AxisZ
  }

  /// <summary>
  /// Describes the legend mode.
  /// </summary>
  public enum LegendMode
  {
    /// <summary>
    /// Automatically detect the mode
    /// </summary>
    Auto,
    /// <summary>
    /// Force to Series mode
    /// </summary>
    Series,
    /// <summary>
    /// Force to Points mode
    /// </summary>
    Points
  }

  /// <summary>
  /// Provides intramarker shapes for custom legend items.
  /// </summary>
  public enum StdLegendMarker
  {
    /// <summary>
    /// None marker shape.
    /// </summary>
    None,
    /// <summary>
    /// Line marker shape.
    /// </summary>
    Line,
    /// <summary>
    /// Bar marker shape.
    /// </summary>
    Bar,
    /// <summary>
    /// Area marker shape.
    /// </summary>
    Area
  }

  /// <summary>
  /// Ui commands
  /// </summary>
  public enum UICommand
  {
    /// <summary>
    /// Create a new chart.
    /// </summary>
    New = 1,
    /// <summary>
    /// Open xml chart definition.
    /// </summary>
    OpenXml = 2,
    /// <summary>
    /// Save chart as xml.
    /// </summary>
    SaveXml = 3,
    /// <summary>
    /// open Print-Preview.
    /// </summary>
    PrintPreview = 4,
    /// <summary>
    /// Copy chart contents to clipboard.
    /// </summary>
    Copy = 5,
    /// <summary>
    /// Open Designer.
    /// </summary>
    Designer = Customize,
    /// <summary>
    /// Open Designer.
    /// </summary>
    Customize = 6,
    /// <summary>
    /// Open ChartWizard.
    /// </summary>
    Wizard = 7,
    /// <summary>
    /// Clear all items in chart to initial state.
    /// </summary>
    Clear = 8,
    /// <summary>
    /// Re-measures the data and repaint the chart.
    /// </summary>
    RefreshData = 9
  }

  /// <summary>
  /// Options for UI commands
  /// </summary>
  [Flags]
  public enum UIOptions
  {
    /// <summary>
    /// Empty options. Indicates no options
    /// </summary>
    None = 0,
    /// <summary>
    /// Every time user clicks on the chart, the context menu will popup. Contexts
    /// in designer and finetune panel are not supported.
    /// </summary>
    ContextCustomize = 0x0001,
    /// <summary>
    /// Indicates to use the new inherited template mechanism introduced with version 4
    /// to provide tooltips for ui elements.
    /// </summary>
    UseCustomTooltips = 0x0002,
    /// <summary>
    /// Forces hittesting even if MS Chart control is used.
    /// </summary>
    ForceHitTesting = 0x0004

  }

  /// <summary>
  /// Describes the type of the light source.
  /// </summary>
  public enum LightType
  {
    /// <summary>
    /// Ambient light, has no specific direction.
    /// </summary>
    Ambient,
    /// <summary>
    /// Infinite directional light, with a parallel light ray.
    /// </summary>
    InfiniteDirectional,
    /// <summary>
    /// Finite direcional light, with a non parallel light ray.
    /// </summary>
    FiniteDirectional
  }
}

namespace GrapeCity.QuaveRen.Chart.Core
{
  /// <summary>
  /// Describes the different aggregation of the data points.
  /// </summary>
  internal enum AggregateFunc
  {
    /// <summary>
    /// Counts the number of data points that are not NULL and not EmptyValue
    /// </summary>
    Count,
    /// <summary>
    /// The sum of all values
    /// </summary>
    Sum,
    /// <summary>
    /// The sum of positive values
    /// </summary>
    PosSum,
    /// <summary>
    /// Min value
    /// </summary>
    Min,
    /// <summary>
    /// Max value
    /// </summary>
    Max
  }
}
