/*
 * Groups nested plots with a shared points config: plots holds plot options, and config holds a
 * _PlotPointsConfigOption with its axes. The constructor starts both as non-null defaults, and
 * their setters turn null into a new default, so the setters never store null.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Collections.Generic;
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _PlotPointsOption : _Option, IPlotPointsOption
  {
    private List<IPlotOption> _plots;
    private IPlotPointsConfigOption _config;

    [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[]
    {
      false,
      "_PlotPointsConfigOption"
    })]
    public IPlotPointsConfigOption config
    {
      get
      {
        return this._config;
      }
      set
      {
        if (this._config != value)
        {
          if (value == null)
          {
            value = new _PlotPointsConfigOption();
          }
          this._config = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), args: new object[]
    {
      false,
      "_PlotOption"
    })]
    public List<IPlotOption> plots
    {
      get
      {
        return this._plots;
      }
      set
      {
        // The null check sits inside the inequality test, but _plots is non-null after
        // construction, so assigning null still yields a new empty list.
        if (this._plots != value)
        {
          if (value == null)
          {
            value = new List<IPlotOption>();
          }
          this._plots = value;
        }
      }
    }

    public _PlotPointsOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this._plots = new List<IPlotOption>();
      this._config = new _PlotPointsConfigOption();
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
