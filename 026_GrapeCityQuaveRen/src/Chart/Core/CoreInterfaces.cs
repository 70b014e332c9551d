using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Core
{
  /// <summary>
  /// Provides access to a custom border drawer.
  /// </summary>
  internal interface CustomizableBorderDrawer
  {
    /// <summary>
    /// Gets or sets the custom border drawer.
    /// </summary>
    IDrawBorderHandler CustomBorderDrawer { get; set; }
  }

  /// <summary>
  /// Provides events for performing custom drawing.
  /// </summary>
  internal interface CustomizableDrawer
  {
    /// <summary>
    /// Occurs before default drawing takes place.
    /// </summary>
    event DrawEventHandler PreDraw;

    /// <summary>
    /// Occurs after default drawing took place.
    /// </summary>
    event DrawEventHandler PostDraw;
  }

  /// <summary>
  /// Raised when drawing on a device.
  /// </summary>
  internal delegate void DrawEventHandler(object source, GrapeCity.QuaveRen.Chart.Graphics.Device device);

  /// <summary>
  /// Describes the parts to draw.
  /// </summary>
  internal enum DrawParts
  {
    /// <summary>
    /// The chart.
    /// </summary>
    Chart = 1,
    /// <summary>
    /// The tooltips.
    /// </summary>
    Tooltips = 4,
    /// <summary>
    /// All parts.
    /// </summary>
    All = 5
  }

  /// <summary>
  /// Provides functions for measuring and drawing a border.
  /// </summary>
  internal interface IDrawBorderHandler
  {
    /// <summary>
    /// Measures the border.
    /// </summary>
    BorderSizes MeasureBorder();

    /// <summary>
    /// Draws the border on the device.
    /// </summary>
    /// <param name="drawSpace">The space to draw in.</param>
    /// <param name="device">The device to draw on.</param>
    void DrawBorder(RectangleF drawSpace, GrapeCity.QuaveRen.Chart.Graphics.Device device);
  }

  /// <summary>
  /// Provides access to the values of a series.
  /// </summary>
  internal interface ISeriesDataProvider
  {
    /// <summary>
    /// Gets the generation of the data.
    /// </summary>
    int DataGeneration { get; }

    /// <summary>
    /// Gets the number of values.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Gets the value at the specified index.
    /// </summary>
    double this[int index] { get; }

    /// <summary>
    /// Indicates whether the value at the specified index is empty.
    /// </summary>
    bool IsEmpty(int index);

    /// <summary>
    /// Indicates whether the value at the specified index is null.
    /// </summary>
    bool IsNull(int index);

    /// <summary>
    /// Indicates whether the values are date and time values.
    /// </summary>
    bool IsDateTime { get; }
  }
}

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
  /// <summary>
  /// Provides access to the gap between bars.
  /// </summary>
  internal interface IBarKind
  {
    /// <summary>
    /// Gets or sets the bar gap ratio.
    /// </summary>
    float BarGapRatio { get; set; }
  }

  /// <summary>
  /// Provides a function to calculate the range of values.
  /// </summary>
  internal interface ICalculateValuesRange
  {
    /// <summary>
    /// Calculates the minimum and maximum value.
    /// </summary>
    void CalcMinMaxValue(ISeriesDataProvider dataProvider, out double minValue, out double maxValue);
  }

  /// <summary>
  /// Describes indexes of series values.
  /// </summary>
  internal enum SeriesIndexes
  {
    /// <summary>
    /// Count.
    /// </summary>
    Count,
    /// <summary>
    /// Value.
    /// </summary>
    Value,
    /// <summary>
    /// X value.
    /// </summary>
    XValue,
    /// <summary>
    /// Y value.
    /// </summary>
    YValue,
    /// <summary>
    /// Data point index.
    /// </summary>
    DataPointIndex
  }
}
