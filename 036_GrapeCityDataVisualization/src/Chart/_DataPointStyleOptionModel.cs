/*
 * Holds the style settings for a chart data point (fill, stroke, opacities, dash patterns, symbol
 * look, border radius and pattern) in nullable fields that are reachable two ways. The public
 * lowercase properties run opacity and width values through _NumberOrNullValidator. They return
 * early when the new value matches the stored one, and otherwise store it and call
 * _onPropertyChanged. This class overrides _onPropertyChanged to raise a customized flag that
 * _isChanged reports. The _get/_set method pairs read and write the same fields directly, with no
 * validation and no notification, so writes made through them leave that flag as it was.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
  public partial class _DataPointStyleOptionModel : _NotifyPropertyChangeOptionModel, IDataPointStyleOption, IInternalDataPointStyleOption
  {
    /// <summary>
    /// Shared by the fillOpacity property and the _getFillOpacity/_setFillOpacity pair. Only the
    /// property passes values through the 0 to 1 validator.
    /// </summary>
    private double? _FillOpacity;

    private double? _StrokeOpacity;

    private IColorOption _Fill;

    private IColorOption _BackgroundColor;

    private IColorOption _Stroke;

    private IStrokeWidthOption _StrokeWidth;

    private string _StrokeDasharray;

    private string _SymbolShape;

    private double? _SymbolOpacity;

    private double? _SymbolStrokeOpacity;

    private IColorOption _SymbolFill;

    private IColorOption _SymbolStroke;

    private double? _SymbolStrokeWidth;

    private string _SymbolStrokeDasharray;

    private double? _SymbolSize;

    private IBorderRadiusOption _BorderRadius;
    private IPatternOption _pattern;

    /// <summary>
    /// Passes null to the constructor, so the instance carries no source JSON element. _isChanged
    /// reports false until a property setter raises a change.
    /// </summary>
    public static _DataPointStyleOptionModel _buildEmptyDataPointStyleOption()
    {
      return new _DataPointStyleOptionModel(null);
    }

    [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
    [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
    public double? fillOpacity
    {
      get
      {
        return this._FillOpacity;
      }
      set
      {
        // The validator's return value replaces the incoming value, so whatever it yields is what
        // gets compared and stored. The attribute above declares the same 0 to 1 range.
        value = new _NumberOrNullValidator(false, 0.0, 1.0, true, false, false, false).validate(value, "fillOpacity", this);
        bool flag;
        // A null value skips the comparison and leaves flag false. Assigning null therefore always
        // stores it and notifies, even when the field is already null.
        if (value.HasValue)
        {
          double? nullable1 = this._FillOpacity;
          double? nullable2 = value;
          // Both the numbers and the presence must match. For example, stored 0.5 and new 0.5
          // returns early. Stored null and new 0 both read 0 from GetValueOrDefault, but their
          // HasValue differs, so the new value is stored.
          flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        }
        else
          flag = false;
        if (flag)
          return;
        this._FillOpacity = value;
        this._onPropertyChanged("fillOpacity");
      }
    }

    [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
    [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
    public double? strokeOpacity
    {
      get
      {
        return this._StrokeOpacity;
      }
      set
      {
        // Follows the same validate, null and compare steps as fillOpacity, with its own property
        // name passed to the validator and to the notification.
        value = new _NumberOrNullValidator(false, 0.0, 1.0, true, false, false, false).validate(value, "strokeOpacity", this);
        bool flag;
        if (value.HasValue)
        {
          double? nullable1 = this._StrokeOpacity;
          double? nullable2 = value;
          flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        }
        else
          flag = false;
        if (flag)
          return;
        this._StrokeOpacity = value;
        this._onPropertyChanged("strokeOpacity");
      }
    }

    [_JsonDeserializerConverter(typeof (_ColorOptionConverter), true)]
    public IColorOption fill
    {
      get
      {
        return this._Fill;
      }
      set
      {
        // Compares references, not colors. A new IColorOption object describing the same color
        // still counts as a change and notifies, and null over null returns early.
        if (object.ReferenceEquals((object) this._Fill, (object) value))
          return;
        this._Fill = value;
        this._onPropertyChanged("fill");
      }
    }

    [_JsonDeserializerConverter(typeof (_ColorOptionConverter), true)]
    public IColorOption backgroundColor
    {
      get
      {
        return this._BackgroundColor;
      }
      set
      {
        if (object.ReferenceEquals((object) this._BackgroundColor, (object) value))
          return;
        this._BackgroundColor = value;
        this._onPropertyChanged("backgroundColor");
      }
    }

    [_JsonDeserializerConverter(typeof (_ColorOptionConverter), true)]
    public IColorOption stroke
    {
      get
      {
        return this._Stroke;
      }
      set
      {
        if (object.ReferenceEquals((object) this._Stroke, (object) value))
          return;
        this._Stroke = value;
        this._onPropertyChanged("stroke");
      }
    }

    [_JsonDeserializerConverter(typeof (_StrokeWidthOptionConverter), false)]
    public IStrokeWidthOption strokeWidth
    {
      get
      {
        return this._StrokeWidth;
      }
      set
      {
        if (object.ReferenceEquals((object) this._StrokeWidth, (object) value))
          return;
        this._StrokeWidth = value;
        this._onPropertyChanged("strokeWidth");
      }
    }

    [_JsonDeserializerConverter(typeof (_StringConverter), false)]
    public string strokeDasharray
    {
      get
      {
        return this._StrokeDasharray;
      }
      set
      {
        // String != compares text, so an equal string held in a different object returns early,
        // and null over null also returns early.
        if (!(this._StrokeDasharray != value))
          return;
        this._StrokeDasharray = value;
        this._onPropertyChanged("strokeDasharray");
      }
    }

    [_JsonDeserializerConverter(typeof (_StringConverter), false)]
    public string symbolShape
    {
      get
      {
        return this._SymbolShape;
      }
      set
      {
        if (!(this._SymbolShape != value))
          return;
        this._SymbolShape = value;
        this._onPropertyChanged("symbolShape");
      }
    }

    [_JsonDeserializerConverter(typeof (_NumberConverter), true)]
    [Validator(typeof (_NumberOrNullValidator), false, 0, 1, true)]
    public double? symbolOpacity
    {
      get
      {
        return this._SymbolOpacity;
      }
      set
      {
        // Passes the same 0 to 1 bounds as fillOpacity, here wrapped explicitly as double? values.
        value = new _NumberOrNullValidator(false, new double?(0.0), new double?(1.0), true, false, false, false).validate(value, "symbolOpacity", this);
        bool flag;
        if (value.HasValue)
        {
          double? nullable1 = this._SymbolOpacity;
          double? nullable2 = value;
          flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        }
        else
          flag = false;
        if (flag)
          return;
        this._SymbolOpacity = value;
        this._onPropertyChanged("symbolOpacity");
      }
    }

    [Validator(typeof (_NumberOrNullValidator), false, 0, 1, true)]
    [_JsonDeserializerConverter(typeof (_NumberConverter), true)]
    public double? symbolStrokeOpacity
    {
      get
      {
        return this._SymbolStrokeOpacity;
      }
      set
      {
        value = new _NumberOrNullValidator(false, new double?(0.0), new double?(1.0), true, false, false, false).validate(value, "symbolStrokeOpacity", this);
        bool flag;
        // Unlike fillOpacity there is no HasValue guard, so assigning null when the field is
        // already null matches and returns without a notification.
        double? nullable1 = this._SymbolStrokeOpacity;
        double? nullable2 = value;
        flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        if (flag)
          return;
        this._SymbolStrokeOpacity = value;
        this._onPropertyChanged("symbolStrokeOpacity");
      }
    }

    [_JsonDeserializerConverter(typeof (_ColorOptionConverter), true)]
    public IColorOption symbolFill
    {
      get
      {
        return this._SymbolFill;
      }
      set
      {
        if (object.ReferenceEquals((object) this._SymbolFill, (object) value))
          return;
        this._SymbolFill = value;
        this._onPropertyChanged("symbolFill");
      }
    }

    [_JsonDeserializerConverter(typeof (_ColorOptionConverter), true)]
    public IColorOption symbolStroke
    {
      get
      {
        return this._SymbolStroke;
      }
      set
      {
        if (object.ReferenceEquals((object) this._SymbolStroke, (object) value))
          return;
        this._SymbolStroke = value;
        this._onPropertyChanged("symbolStroke");
      }
    }

    [_JsonDeserializerConverter(typeof (_NumberConverter), true)]
    [Validator(typeof (_NumberOrNullValidator), false, 0, null, true)]
    public double? symbolStrokeWidth
    {
      get
      {
        return this._SymbolStrokeWidth;
      }
      set
      {
        // Only a lower bound of 0 is passed, and the upper bound is an empty double?, matching the
        // null maximum in the attribute above.
        value = new _NumberOrNullValidator(false, new double?(0.0), new double?(), true, false, false, false).validate(value, "symbolStrokeWidth", this);
        bool flag;
        double? nullable1 = this._SymbolStrokeWidth;
        double? nullable2 = value;
        flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        if (flag)
          return;
        this._SymbolStrokeWidth = value;
        this._onPropertyChanged("symbolStrokeWidth");
      }
    }

    [_JsonDeserializerConverter(typeof (_StringConverter), false)]
    public string symbolStrokeDasharray
    {
      get
      {
        return this._SymbolStrokeDasharray;
      }
      set
      {
        if (!(this._SymbolStrokeDasharray != value))
          return;
        this._SymbolStrokeDasharray = value;
        this._onPropertyChanged("symbolStrokeDasharray");
      }
    }

    [_JsonDeserializerConverter(typeof (_NumberConverter), true)]
    public double? symbolSize
    {
      get
      {
        return this._SymbolSize;
      }
      set
      {
        // No validator runs here, so any number the caller gives is stored. As in fillOpacity,
        // null always stores and notifies.
        bool flag;
        if (value.HasValue)
        {
          double? nullable1 = this._SymbolSize;
          double? nullable2 = value;
          flag = nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable1.HasValue == nullable2.HasValue;
        }
        else
          flag = false;
        if (flag)
          return;
        this._SymbolSize = value;
        this._onPropertyChanged("symbolSize");
      }
    }

    [_JsonDeserializerConverter(typeof (_BorderRadiusOptionConverter), false)]
    public IBorderRadiusOption borderRadius
    {
      get
      {
        return this._BorderRadius;
      }
      set
      {
        // The null check means an early return happens only for the same non-null reference.
        // Assigning null while the field is already null still stores it and notifies, unlike fill
        // or pattern.
        if (this._BorderRadius != null && object.ReferenceEquals((object) this._BorderRadius, (object) value))
          return;
        this._BorderRadius = value;
        this._onPropertyChanged("borderRadius");
      }
    }

    [_JsonDeserializerConverter(typeof (_OptionConverter), false, "_PatternOption")]
    public IPatternOption pattern
    {
      get
      {
        return this._pattern;
      }
      set
      {
        if (object.ReferenceEquals((object) this._pattern, (object) value))
          return;
        this._pattern = value;
        this._onPropertyChanged("pattern");
      }
    }

    public double? _getFillOpacity()
    {
      return this._FillOpacity;
    }

    /// <summary>
    /// Writes the field directly, skipping the validator, the equality check and
    /// _onPropertyChanged, so _isChanged is not affected.
    /// </summary>
    public void _setFillOpacity(double? value)
    {
      this._FillOpacity = value;
    }

    public double? _getStrokeOpacity()
    {
      return this._StrokeOpacity;
    }

    public void _setStrokeOpacity(double? value)
    {
      this._StrokeOpacity = value;
    }

    public IColorOption _getFill()
    {
      return this._Fill;
    }

    public void _setFill(IColorOption value)
    {
      this._Fill = value;
    }

    public IColorOption _getBackgroundColor()
    {
      return this._BackgroundColor;
    }

    public void _setBackgroundColor(IColorOption value)
    {
      this._BackgroundColor = value;
    }

    public IColorOption _getStroke()
    {
      return this._Stroke;
    }

    public void _setStroke(IColorOption value)
    {
      this._Stroke = value;
    }

    public IStrokeWidthOption _getStrokeWidth()
    {
      return this._StrokeWidth;
    }

    /// <summary>
    /// Like the other _set methods, this stores the reference as given and raises no notification.
    /// </summary>
    public void _setStrokeWidth(IStrokeWidthOption value)
    {
      this._StrokeWidth = value;
    }

    public string _getStrokeDasharray()
    {
      return this._StrokeDasharray;
    }

    public void _setStrokeDasharray(string value)
    {
      this._StrokeDasharray = value;
    }

    public string _getSymbolShape()
    {
      return this._SymbolShape;
    }

    public void _setSymbolShape(string value)
    {
      this._SymbolShape = value;
    }

    public double? _getSymbolOpacity()
    {
      return this._SymbolOpacity;
    }

    public void _setSymbolOpacity(double? value)
    {
      this._SymbolOpacity = value;
    }

    public double? _getSymbolStrokeOpacity()
    {
      return this._SymbolStrokeOpacity;
    }

    public void _setSymbolStrokeOpacity(double? value)
    {
      this._SymbolStrokeOpacity = value;
    }

    public IColorOption _getSymbolFill()
    {
      return this._SymbolFill;
    }

    public void _setSymbolFill(IColorOption value)
    {
      this._SymbolFill = value;
    }

    public IColorOption _getSymbolStroke()
    {
      return this._SymbolStroke;
    }

    public void _setSymbolStroke(IColorOption value)
    {
      this._SymbolStroke = value;
    }

    public double? _getSymbolStrokeWidth()
    {
      return this._SymbolStrokeWidth;
    }

    public void _setSymbolStrokeWidth(double? value)
    {
      this._SymbolStrokeWidth = value;
    }

    public string _getSymbolStrokeDasharray()
    {
      return this._SymbolStrokeDasharray;
    }

    public void _setSymbolStrokeDasharray(string value)
    {
      this._SymbolStrokeDasharray = value;
    }

    public double? _getSymbolSize()
    {
      return this._SymbolSize;
    }

    public void _setSymbolSize(double? value)
    {
      this._SymbolSize = value;
    }

    public IBorderRadiusOption _getBorderRadius()
    {
      return this._BorderRadius;
    }

    public void _setBorderRadius(IBorderRadiusOption value)
    {
      this._BorderRadius = value;
    }

    /// <summary>
    /// Only _onPropertyChanged sets this flag, and nothing here clears it, so one notifying change
    /// keeps _isChanged true.
    /// </summary>
    private bool _isCustomized { get; set; } = false;

    /// <summary>
    /// The flag is set before the base notification runs, so any handler that calls _isChanged
    /// during the notification already sees true.
    /// </summary>
    public override void _onPropertyChanged(string propertyName)
    {
      this._isCustomized = true;
      base._onPropertyChanged(propertyName);
    }

    /// <summary>
    /// Reports whether any property setter has raised a change. Writes made through the _set
    /// methods are not counted.
    /// </summary>
    public bool _isChanged()
    {
      return this._isCustomized;
    }

  }
}
