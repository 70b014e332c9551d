/*
 * Trendline overlay fixed to type "power", whose only own option is its forecast settings. The
 * constructor writes the type to the inherited __type field and starts forecast as a new
 * _TrendlineForecastOption.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _PowerTrendlineOverlayOption : _TrendlineOverlayOption, IPowerTrendlineOverlayOption
  {
    private ITrendlineForecastOption _forecast;

    [_JsonDeserializerConverter(typeof(_StringConverter), args: new object[]
    {
      true
    })]
    public override string type
    {
      get
      {
        return this.__type;
      }
      // Assignments are ignored, so type reads "power" unless __type is changed somewhere else.
      set
      {
      }
    }

    [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[]
    {
      false,
      "_TrendlineForecastOption"
    })]
    public ITrendlineForecastOption forecast
    {
      get
      {
        return this._forecast;
      }
      set
      {
        // Null becomes a new default forecast option, so the setter never stores null.
        if (this._forecast != value)
        {
          if (value == null)
          {
            value = new _TrendlineForecastOption();
          }
          this._forecast = value;
        }
      }
    }

    public _PowerTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this.__type = "power";
      this._forecast = new _TrendlineForecastOption();
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
