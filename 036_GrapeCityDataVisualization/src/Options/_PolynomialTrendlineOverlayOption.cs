/*
 * Trendline overlay fixed to type "polynomial-trendline", with an order, an optional intercept and
 * forecast settings. The constructor sets order 2, no intercept and a new forecast option before
 * any JSON is passed to _Initialize.Object.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _PolynomialTrendlineOverlayOption : _TrendlineOverlayOption, IPolynomialTrendlineOverlayOption
  {
    private double _order;
    private double? _intercept;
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
      // The empty setter ignores every assignment, so type keeps the value the constructor writes
      // to __type.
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
        if (this._forecast != value)
        {
          // Null is replaced by a new default _TrendlineForecastOption, so the setter never stores
          // null.
          if (value == null)
          {
            value = new _TrendlineForecastOption();
          }
          this._forecast = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[]
    {
      true
    })]
    public double? intercept
    {
      get
      {
        return this._intercept;
      }
      set
      {
        // Null is a legal value here and is also the constructor default.
        if (this._intercept != value)
        {
          this._intercept = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[]
    {
      true,
      2,
      true
    })]
    [Validator(typeof(_NumberValidator), new object[]
    {
      false,
      2,
      6,
      true,
      true
    })]
    public double order
    {
      get
      {
        return this._order;
      }
      set
      {
        // Each assigned value goes through _NumberValidator, with the overlay's name and this
        // instance, and the value it returns is what gets stored, so the stored order may differ
        // from the one assigned.
        value = new _NumberValidator(false, 2, 6, true, true).validate(value, "polynomial-trendline-overlay", this);
        if (this._order != value)
        {
          this._order = value;
        }
      }
    }

    public _PolynomialTrendlineOverlayOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this.__type = "polynomial-trendline";
      this._intercept = null;
      // This writes the field directly, so the default skips the validator in the setter.
      this._order = 2;
      this._forecast = new _TrendlineForecastOption();
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
