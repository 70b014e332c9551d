/*
 * Carries the radius argument of a radial cartesian layout plugin, with a default of 0.75 in both
 * the constructor and the converter attribute.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _RadialCartesianCoordinateSystemLayoutPluginArgumentsOption : _Option, IRadialCartesianCoordinateSystemLayoutPluginArgumentsOption
  {
    private double _radius;

    [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[]
    {
      true,
      0.75
    })]
    [Validator(typeof(_NumberValidator), new object[]
    {
      true,
      0,
      1,
      true
    })]
    public double radius
    {
      get
      {
        return this._radius;
      }
      set
      {
        // The assigned value goes through _NumberValidator, with the layout's name and this
        // instance, and its return value is stored, so the stored radius may differ from the
        // input.
        value = new _NumberValidator(true, 0, 1, true).validate(value, "radial-cartesian-coordinate-system-layout", this);
        if (this._radius != value)
        {
          this._radius = value;
        }
      }
    }

    public _RadialCartesianCoordinateSystemLayoutPluginArgumentsOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      // This writes the field directly, so the default skips the validator in the setter.
      this._radius = 0.75;
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
