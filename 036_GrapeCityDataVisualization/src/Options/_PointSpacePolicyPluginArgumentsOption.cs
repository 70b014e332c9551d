/*
 * Carries the single space argument of a point space policy plugin, with a default of 0 in both
 * the constructor and the converter attribute.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;

  public class _PointSpacePolicyPluginArgumentsOption : _Option, IPointSpacePolicyPluginArgumentsOption
  {
    private double _space;

    [_JsonDeserializerConverter(typeof(_NumberConverter), args: new object[]
    {
      true,
      0
    })]
    public double space
    {
      get
      {
        return this._space;
      }
      set
      {
        // Any double is stored with no range check, including negative values; NaN is always
        // stored because it never compares equal.
        if (this._space != value)
        {
          this._space = value;
        }
      }
    }

    public _PointSpacePolicyPluginArgumentsOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this._space = 0;
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
