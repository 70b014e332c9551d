/*
 * Holds the axis options for a points plot. axes starts as an empty list, and its attribute names
 * _AxisOption for the items.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _PlotPointsConfigOption : _Option, IPlotPointsConfigOption
  {
    private List<IAxisOption> _axes;

    [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), args: new object[]
    {
      false,
      "_AxisOption"
    })]
    public List<IAxisOption> axes
    {
      get
      {
        return this._axes;
      }
      set
      {
        // Each null assignment installs a new empty list, even when axes is already empty, so any
        // earlier reference to the old list is detached.
        if (value == null)
        {
          this._axes = new List<IAxisOption>();
          return;
        }
        if (this._axes != value)
        {
          this._axes = value;
        }
      }
    }

    public _PlotPointsConfigOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this._axes = new List<IAxisOption>();
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
