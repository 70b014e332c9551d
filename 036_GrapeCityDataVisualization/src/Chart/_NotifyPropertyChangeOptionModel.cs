/*
 * Base for option models that keep the raw JSON element they were built from, stored in __option
 * and returned by option().
 */
using GrapeCity.DataVisualization.Options;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
  public class _NotifyPropertyChangeOptionModel : _NotifyPropertyChange, IOption
  {

    public JsonElement? __option { get; set; }

    public JsonElement? option()
    {
      return __option;
    }

    public _NotifyPropertyChangeOptionModel(JsonElement? option = null) : base()
    {
      __option = option;
    }
  }
}
