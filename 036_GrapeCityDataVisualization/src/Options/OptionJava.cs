/*
 * Defines chart option classes that hold stock-series field names, a stock value encoding,
 * per-side stroke widths, shape styling and a sunburst radius, each of which can be filled from an
 * optional JSON element. Every constructor first writes its fields' defaults. Then, only when a
 * JSON element is given, it passes itself to _option_modules._JSONDecodeOption, and each property
 * carries a _JsonDeserializerConverter attribute that names its converter. Numeric and dash-array
 * setters run the incoming value through a validator built with the same arguments as the
 * property's Validator attribute, and they store whatever that validator returns. _StyleOption
 * also exposes plain getters and setters that reach its fields without that validation.
 */
using GrapeCity.DataVisualization.Chart;
using System;
using System.Text.Json;
using GrapeCity.Common;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Options {
/// <summary>
/// Holds five string names (high, low, open, close and x) with no validation; each starts as null
/// and stays null unless it is set or decoded.
/// </summary>
public class _StockFieldOption : _Option, IStockFieldOption /* Implements IOption */
{
    private string _high;
    [_JsonDeserializerConverter(typeof(_StringConverter), false)]
    public string high
    {
        get
        {
            return this._high;
        }
        set
        {
            // String != compares by value, so assigning an equal string leaves the field
            // untouched.
            if (this._high != value)
            {
                this._high = value;
            }
        }
    }

    private string _low;
    [_JsonDeserializerConverter(typeof(_StringConverter), false)]
    public string low
    {
        get
        {
            return this._low;
        }
        set
        {
            if (this._low != value)
            {
                this._low = value;
            }
        }
    }

    private string _open;
    [_JsonDeserializerConverter(typeof(_StringConverter), false)]
    public string open
    {
        get
        {
            return this._open;
        }
        set
        {
            if (this._open != value)
            {
                this._open = value;
            }
        }
    }

    private string _close;
    [_JsonDeserializerConverter(typeof(_StringConverter), false)]
    public string close
    {
        get
        {
            return this._close;
        }
        set
        {
            if (this._close != value)
            {
                this._close = value;
            }
        }
    }

    private string _x;
    [_JsonDeserializerConverter(typeof(_StringConverter), false)]
    public string x
    {
        get
        {
            return this._x;
        }
        set
        {
            if (this._x != value)
            {
                this._x = value;
            }
        }
    }

    /// <summary>
    /// The base receives null instead of option, and decoding runs at the end of this body. The
    /// body first resets every field to null, so any value decoded before that reset would be
    /// overwritten.
    /// </summary>
    public _StockFieldOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
    {
        this._high = null;
        this._low = null;
        this._open = null;
        this._close = null;
        this._x = null;
        if (option != null)
        {
            _option_modules._JSONDecodeOption(this, option, strictMode);
        }
    }
}


/// <summary>
/// Encodes a value as a stock field set plus an optional aggregate and a flag for excluding nulls.
/// </summary>
public class _StockFieldValueEncodingOption : _ValueEncodingOption, IStockFieldValueEncodingOption /* Implements IValueEncodingOption,IOption */
{
    /// <summary>
    /// Reports this class's own name as its type string.
    /// </summary>
    public override string type => @"_StockFieldValueEncodingOption";
    
    private IStockFieldOption _field; 
    /// <summary>
    /// The third argument names _StockFieldOption, which is the class in this file that implements
    /// IStockFieldOption.
    /// </summary>
    [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_StockFieldOption")]
    public IStockFieldOption field
    {
        get
        {
            return this._field;
        }
        set
        {
            // The field has an interface type, so != compares references; assigning a different
            // object with equal contents still replaces the field.
            if (this._field != value)
            {
                this._field = value;
            }
        }
    }

    /// <summary>
    /// Null means no aggregate was given; the enum converter is given typeof(Aggregate) to map JSON
    /// into this enum.
    /// </summary>
    private System.Nullable<Aggregate> _aggregate;
    [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Aggregate))]
    public Aggregate? aggregate
    {
        get
        {
            return this._aggregate;
        }
        set
        {
            if (this._aggregate != value)
            {
                this._aggregate = value;
            }
        }
    }

    private bool _excludeNulls;
    /// <summary>
    /// The false passed to the converter matches the default that the constructor writes.
    /// </summary>
    [_JsonDeserializerConverter(typeof(_BooleanConverter), true, false)]
    public bool excludeNulls
    {
        get
        {
            return this._excludeNulls;
        }
        set
        {
            if (this._excludeNulls != value)
            {
                this._excludeNulls = value;
            }
        }
    }

    public _StockFieldValueEncodingOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
    {
        this._field = null;
        this._aggregate = null;
        this._excludeNulls = false;
        if (option != null)
        {
            _option_modules._JSONDecodeOption(this, option, strictMode);
        }
    }
}


/// <summary>
/// Holds one stroke width per side; every side defaults to 0 and is validated on every set.
/// </summary>
public class _StrokeWidthOption : _Option, IStrokeWidthOption /* Implements IOption */
{
    private double _left;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
    [Validator(typeof(_NumberValidator), false, 0, null, true)]
    public double left
    {
        get
        {
            return this._left;
        }
        set
        {
            // The outer lambda is invoked on each set, so every assignment builds a new
            // _NumberValidator with the same arguments as the Validator attribute above. validate
            // receives the value, the name "left" and this object, and its return value replaces
            // the incoming value before the change check. For example, setting left to 2 sends 2
            // through validate, and whatever comes back is what gets stored.
            value = ((Func<Func<double,double>>)(() => {
        var validator = new _NumberValidator(false, 0, null, true, false);return (Func<double,double>)(_value => validator.validate(_value, @"left", this));
        }))()(value);
            // This is double comparison, so assigning NaN always rewrites the field, because NaN
            // never equals itself.
            if (this._left != value)
            {
                this._left = value;
            }
        }
    }

    private double _top;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
    [Validator(typeof(_NumberValidator), false, 0, null, true)]
    public double top
    {
        get
        {
            return this._top;
        }
        set
        {
            // This is the same per-set validation as left, with "top" as the name given to the
            // validator.
            value = ((Func<Func<double,double>>)(() => {
var validator = new _NumberValidator(false, 0, null, true, false);return (Func<double,double>)(_value => validator.validate(_value, @"top", this));
}))()(value);
            if (this._top != value)
            {
                this._top = value;
            }
        }
    }

    private double _right;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
    [Validator(typeof(_NumberValidator), false, 0, null, true)]
    public double right
    {
        get
        {
            return this._right;
        }
        set
        {
            // This is the same per-set validation as left, with "right" as the name given to the
            // validator.
            value = ((Func<Func<double,double>>)(() => {
var validator = new _NumberValidator(false, 0, null, true, false);return (Func<double,double>)(_value => validator.validate(_value, @"right", this));
}))()(value);
            if (this._right != value)
            {
                this._right = value;
            }
        }
    }

    private double _bottom;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
    [Validator(typeof(_NumberValidator), false, 0, null, true)]
    public double bottom
    {
        get
        {
            return this._bottom;
        }
        set
        {
            // This is the same per-set validation as left, with "bottom" as the name given to the
            // validator.
            value = ((Func<Func<double,double>>)(() => {
var validator = new _NumberValidator(false, 0, null, true, false);return (Func<double,double>)(_value => validator.validate(_value, @"bottom", this));
}))()(value);
            if (this._bottom != value)
            {
                this._bottom = value;
            }
        }
    }

    /// <summary>
    /// These defaults match the 0 given to each converter attribute; JSON decoding afterwards can
    /// replace them.
    /// </summary>
    public _StrokeWidthOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
    {
        this._left = 0;
        this._top = 0;
        this._right = 0;
        this._bottom = 0;
        if (option != null)
        {
            _option_modules._JSONDecodeOption(this, option, strictMode);
        }
    }
}


/// <summary>
/// Styles fill and stroke, where a null numeric field means the value was never given. The
/// IInternalStyleOption accessor pairs at the bottom read and write the same backing fields.
/// </summary>
public class _StyleOption : _Option, IStyleOption, IInternalStyleOption {
    private double? _fillOpacity;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
    [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
    public double? fillOpacity
    {
        get
        {
            return this._fillOpacity;
        }
        set
        {
            // A new _NumberOrNullValidator is built on each set with the same 0 and 1 arguments as
            // the attribute above; null is passed to validate like any other value, and the result
            // is stored.
            value = ((Func<Func<double?,double?>>)(() => {
var validator = new _NumberOrNullValidator(false, 0, 1, true, false, false, false);return (Func<double?,double?>)(_value => validator.validate(_value, @"fillOpacity", this));
}))()(value);
            // Under lifted nullable comparison, null against a number counts as different and two
            // nulls count as equal, so clearing an already-null value does nothing.
            if (this._fillOpacity != value)
            {
                this._fillOpacity = value;
            }
        }
    }

    private double? _strokeOpacity;
    [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
    [Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
    public double? strokeOpacity
    {
        get
        {
            return this._strokeOpacity;
        }
        set
        {
            value = ((Func<Func<double?,double?>>)(() => {
// This is the same per-set validation as fillOpacity, with "strokeOpacity" as the reported name.
var validator = new _NumberOrNullValidator(false, 0, 1, true, false, false, false);return (Func<double?,double?>)(_value => validator.validate(_value, @"strokeOpacity", this));
}))()(value);
            if (this._strokeOpacity != value)
            {
                this._strokeOpacity = value;
            }
        }
    }

    private IColorOption _stroke;
    [_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
    public IColorOption stroke
    {
        get
        {
            return this._stroke;
        }
        set
        {
            // Assigns when the field is null or the reference differs; only an identical non-null
            // reference is skipped.
            if (this._stroke == null || this._stroke != value)
            {
                this._stroke = value;
            }
        }
    }

    private double? _strokeWidth;
    /// <summary>
    /// This is validated like the opacities, except that the attribute and the setter's validator
    /// get null where the opacities get 1.
    /// </summary>
    [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
    [Validator(typeof(_NumberOrNullValidator), false, 0, null, true)]
    public double? strokeWidth
    {
        get
        {
            return this._strokeWidth;
        }
        set
        {
            value = ((Func<Func<double?,double?>>)(() => {
var validator = new _NumberOrNullValidator(false, 0, null, true, false, false, false);return (Func<double?,double?>)(_value => validator.validate(_value, @"strokeWidth", this));
}))()(value);
            if (this._strokeWidth != value)
            {
                this._strokeWidth = value;
            }
        }
    }

    private string _strokeDasharray;
    [_JsonDeserializerConverter(typeof(_StringConverter), true)]
    [Validator(typeof(_StrokeDasharrayValidator), false)]
    public string strokeDasharray
    {
        get
        {
            return this._strokeDasharray;
        }
        set
        {
            // The dash string passes through a new _StrokeDasharrayValidator on each set, and the
            // string it returns is what gets compared and stored.
            value = ((Func<Func<string,string>>)(() => {
var validator = new _StrokeDasharrayValidator(false);return (Func<string,string>)(_value => validator.validate(_value, @"strokeDasharray", this));
}))()(value);
            if (this._strokeDasharray != value)
            {
                this._strokeDasharray = value;
            }
        }
    }

    private IColorOption _fill;
    [_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
    public IColorOption fill
    {
        get
        {
            return this._fill;
        }
        set
        {
            if (this._fill == null || this._fill != value)
            {
                this._fill = value;
            }
        }
    }

    /// <summary>
    /// All six fields start null, so when no option is given every style is left unset.
    /// </summary>
    public _StyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
    {
        this._fillOpacity = null;
        this._strokeOpacity = null;
        this._stroke = null;
        this._strokeWidth = null;
        this._strokeDasharray = null;
        this._fill = null;
        if (option != null)
        {
            _option_modules._JSONDecodeOption(this, option, strictMode);
        }
    }

    /// <summary>
    /// These accessors read and write the backing fields directly; the _set methods skip the
    /// validators that the public property setters apply.
    /// </summary>
    public double? _getFillOpacity()
    {
        return this._fillOpacity;
    }
    /// <summary>
    /// A value stored here is not range-checked, unlike one assigned through fillOpacity.
    /// </summary>
    public void _setFillOpacity(double? value)
    {
        this._fillOpacity = value;
    }
    public double? _getStrokeOpacity()
    {
        return this._strokeOpacity;
    }
    public void _setStrokeOpacity(double? value)
    {
        this._strokeOpacity = value;
    }
    public IColorOption _getStroke()
    {
        return this._stroke;
    }
    public void _setStroke(IColorOption value)
    {
        this._stroke = value;
    }
    public double? _getStrokeWidth()
    {
        return this._strokeWidth;
    }
    public void _setStrokeWidth(double? value)
    {
        this._strokeWidth = value;
    }
    public string _getStrokeDasharray()
    {
        return this._strokeDasharray;
    }
    public void _setStrokeDasharray(string value)
    {
        this._strokeDasharray = value;
    }
    public IColorOption _getFill()
    {
        return this._fill;
    }
    public void _setFill(IColorOption value)
    {
        this._fill = value;
    }
}


/// <summary>
/// Carries the single radius argument used by the sunburst layout plugin option.
/// </summary>
public class _SunburstPlotViewLayoutPluginArgumentsOption : _Option, ISunburstPlotViewLayoutPluginArgumentsOption /* Implements IOption */
{
    private double _radius;
    /// <summary>
    /// The 0.9 given to the converter matches the default that the constructor writes.
    /// </summary>
    [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0.9)]
    [Validator(typeof(_NumberValidator), true, 0, 1, true)]
    public double radius
    {
        get
        {
            return this._radius;
        }
        set
        {
            // Built fresh on each set like the stroke-width validators, but with true as the first
            // argument and 1 in place of null, matching the Validator attribute above.
            value = ((Func<Func<double,double>>)(() => {
        var validator = new _NumberValidator(true, 0, 1, true, false);return (Func<double,double>)(_value => validator.validate(_value, @"radius", this));
        }))()(value);
            if (this._radius != value)
            {
                this._radius = value;
            }
        }
    }

    public _SunburstPlotViewLayoutPluginArgumentsOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
    {
        // The radius starts at 0.9 before any JSON decoding can replace it.
        this._radius = 0.9;
        if (option != null)
        {
            _option_modules._JSONDecodeOption(this, option, strictMode);
        }
    }
}

}
