/*
 * Option object for one plot: name, type, data reference, encodings, config and optional nested
 * points. The constructor fills in defaults and, when a JSON element is supplied, passes it to
 * _Initialize.Object; the attributes name the converter used for each property. The encodings and
 * config setters replace null with a new default object, and name replaces null with an empty
 * string, while data, type and points keep null.
 */
namespace GrapeCity.DataVisualization.Options
{
  using System;
  using System.Text.Json;
  using GrapeCity.DataVisualization.Chart;
  using GrapeCity.DataVisualization.TypeScript;

  public class _PlotOption : _Option, IPlotOption
  {
    private string _name;
    private string _type;
    private IPlotEncodingsOption _encodings;
    private IPlotConfigOption _config;
    private string _data;
    private IPlotPointsOption _points;

    [_JsonDeserializerConverter(typeof(_PlotConfigOptionConverter), args: new object[]
    {
      true
    })]
    public IPlotConfigOption config
    {
      get
      {
        return this._config;
      }
      set
      {
        // The constructor sets _config, so it is not null here, and assigning null therefore
        // installs a new default _PlotConfigOption instead of clearing it.
        if (this._config != value)
        {
          if (value == null)
          {
            value = new _PlotConfigOption();
          }
          this._config = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[]
    {
      false,
      "_PlotEncodingsOption"
    })]
    public IPlotEncodingsOption encodings
    {
      get
      {
        return this._encodings;
      }
      set
      {
        if (this._encodings != value)
        {
          if (value == null)
          {
            value = new _PlotEncodingsOption();
          }
          this._encodings = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_StringConverter), args: new object[]
    {
      true
    })]
    public string name
    {
      get
      {
        return this._name;
      }
      set
      {
        // Null is turned into "" before the comparison, so setting null on a name that is already
        // "" changes nothing.
        if (value == null)
        {
          value = "";
        }
        if (this._name != value)
        {
          this._name = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_StringConverter), args: new object[]
    {
      true
    })]
    public string data
    {
      get
      {
        return this._data;
      }
      set
      {
        if (this._data != value)
        {
          this._data = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_OptionConverter), args: new object[]
    {
      false,
      "_PlotPointsOption"
    })]
    public IPlotPointsOption points
    {
      get
      {
        return this._points;
      }
      set
      {
        // points starts null and can be set back to null, so code that reads it has to check for
        // null first.
        if (this._points != value)
        {
          this._points = value;
        }
      }
    }

    [_JsonDeserializerConverter(typeof(_StringConverter), args: new object[]
    {
      true
    })]
    public string type
    {
      get
      {
        return this._type;
      }
      set
      {
        if (this._type != value)
        {
          this._type = value;
        }
      }
    }

    /// <summary>
    /// option is not passed to the base constructor; it is applied here only after every field has
    /// its default.
    /// </summary>
    public _PlotOption(JsonElement? option = null, bool? strictMode = null)
    : base(null, strictMode)
    {
      this._name = "";
      this._type = null;
      this._encodings = new _PlotEncodingsOption();
      this._config = new _PlotConfigOption();
      this._data = null;
      this._points = null;
      if (option != null)
      {
        _Initialize.Object(this, option, strictMode);
      }
    }
  }
}
