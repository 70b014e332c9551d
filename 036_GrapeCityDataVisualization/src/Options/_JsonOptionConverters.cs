/*
 * Three converters turn chart option JSON into typed lists: data transforms, value encodings, and
 * pixel or star sizes. Each public _fromJson returns an empty list for null or undefined input,
 * turns the input into a sequence of elements (an array is expanded, a single value is wrapped),
 * then passes each element to a private per-element parser. The element parsers pick a concrete
 * option class, either from an explicit "type" enum or from which keys are present, and hand the
 * element to that class's _fromJsonOrNull. Failures are reported through _processError with
 * ErrorCode.ValueShouldBeOfType, but each converter treats a null element result differently.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.Json;
using static GrapeCity.DataVisualization.Chart._NativeExtension;
using static GrapeCity.DataVisualization.Chart._ViewUtility;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    using GrapeCity.DataVisualization.TypeScript;
    using GrapeCity.DataVisualization.Chart;
    using static System.Math;
    using static GrapeCity.DataVisualization.TypeScript.Functions;
    using static GrapeCity.DataVisualization.Chart._NativeExtension;
    using static GrapeCity.DataVisualization.Chart._ViewUtility;
/// <summary>
/// Builds the list of transform options. Elements that cannot be resolved are dropped from the
/// result.
/// </summary>
public class _TransformOptionOrNullConverter : global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter<List<ITransformOption>>
{
    public _TransformOptionOrNullConverter(bool strictMode):base(strictMode)
    {
    }
    /// <summary>
    /// A non-array value such as a single object is wrapped into a one-item list, so one transform
    /// and an array of transforms parse the same way. A null from _transformOption is skipped here
    /// without a second report.
    /// </summary>
    public override List<ITransformOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
    {
        if(_isNullOrUndefined(json))
        {
            return new List<ITransformOption>();
        }
        List<JsonElement> jsons=new List<JsonElement> ();
        if(json.ValueKind == JsonValueKind.Array)
        {
            jsons=json.ToArray();
        }
        else
        {
            jsons=new List<JsonElement>(){json};
        }
        List<ITransformOption> ret=new List<ITransformOption> ();
        foreach(var item in jsons)
        {
            var elm = _transformOption(item, settings);
            if(elm != null )
            {
                ret.push(elm);
            }
        }
        return ret;
    }
    /// <summary>
    /// An explicit "type" is checked first. Without one, the kind is inferred from keys in a fixed
    /// order: aggregate, bin, calculate, unpivot. For example, an object with "calculates" and
    /// "fields" but no "type" becomes a calculate transform, unless it also has "aggregates", which
    /// is checked earlier and wins.
    /// </summary>
    private ITransformOption _transformOption(JsonElement _, _JsonDeserializerSettings settings)
    {
        if(_isNullOrUndefined(_))
        {
            return null;
        }

        if (_.ValueKind == JsonValueKind.Object)
        {
            // rawType is null when the key is absent or the enum converter gives no value. Either
            // way the code falls through to key-based inference below.
            var rawType = _._has("type") ? new _EnumConverter(_strictMode, typeof(TransformType))._fromJson(_._get("type"), settings) : null;
            var type = rawType != null ? rawType.Value._enumValueToEnum<TransformType>(typeof(TransformType)) : (TransformType?)null;
            if(type != null )
            {
                switch ((TransformType)(type))
                {
                    case TransformType.Aggregate: return new _AggregateTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    case TransformType.Bin: return new _BinTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    case TransformType.Calculate: return new _CalculateTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    case TransformType.Unpivot: return new _UnpivotTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    // Reached for an enum member outside the four handled kinds. The element is
                    // reported and dropped instead of being inferred from its keys.
                    default: _processError(_, settings, ErrorCode.ValueShouldBeOfType); return null;
                }
            }

            // The parsed option gets its type set afterwards, so a transform inferred from its
            // keys carries the same kind as one that declared it.
            if(_._has("aggregates") )
            {
                var aggregateTransformOption=new _AggregateTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                aggregateTransformOption.type=TransformType.Aggregate;
                return aggregateTransformOption;
            }
            // A bin transform needs all three keys. An object with only "bins" and "fields" falls
            // through to the later checks.
            if(_._has("bins") && _._has("bin_mins") && _._has("fields") )
            {
                var binTransformOption = new _BinTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                binTransformOption.type=TransformType.Bin;
                return binTransformOption;
            }
            if(_._has("calculates") && _._has("fields") )
            {
                var calculateTransformOption=new _CalculateTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                calculateTransformOption.type=TransformType.Calculate;
                return calculateTransformOption;
            }
            if(_._has("unpivot") && _._has("as") && _._has("fields") )
            {
                var unpivotTransformOption = new _UnpivotTransformOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                unpivotTransformOption.type=TransformType.Unpivot;
                return unpivotTransformOption;
            }

            // Any non-null strictMode, true or false, reports an object that matched no shape.
            // With no strict setting the object is dropped silently.
            if(settings.strictMode.HasValue )
            {
                _processError(_, settings, ErrorCode.ValueShouldBeOfType);
            }

            return null;
        }

        // Objects are handled above, so non-object elements such as strings, numbers or booleans
        // reach this report.
        _processError(_, settings, ErrorCode.ValueShouldBeOfType);
        return null;
    }
}
public class _ValueEncodingOptionsConverter : global::GrapeCity.DataVisualization.Chart._BaseOptionConverter<List<IValueEncodingOption>>
{
    public _ValueEncodingOptionsConverter(bool strictMode):base(strictMode)
    {
    }
    /// <summary>
    /// In an array, an element that yields null is reported and skipped, so the list holds only
    /// resolved encodings. A single non-array value that fails is reported and gives an empty list.
    /// </summary>
    public override List<IValueEncodingOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
    {
        if (_isNullOrUndefined(json))
        {
            return new List<IValueEncodingOption>();
        }
        if (json.ValueKind == JsonValueKind.Array)
        {
            var ret = new List<IValueEncodingOption>();
            foreach(var item in json.ToArray() )
            {
                var valueEncodingOption = _valueEncodingElement(item, settings);
                if (valueEncodingOption == null )
                {
                    _processError(item,settings,ErrorCode.ValueShouldBeOfType);
                    continue;
                }
                ret.push(valueEncodingOption);
            }
            return ret;
        }
        var _valueEncodingOption=_valueEncodingElement(json, settings);
        if(_valueEncodingOption != null )
        {
            return new List<IValueEncodingOption>() {
                _valueEncodingOption
            };
        }
        _processError(json, settings, ErrorCode.ValueShouldBeOfType);
        return new List<IValueEncodingOption>();
    }
    /// <summary>
    /// Only objects with a "field" key can resolve. The kind of "field" picks the class: a string
    /// selects the fields encoding, and an object selects the range-field encoding. Objects without
    /// "field", and non-objects, return null here, and the caller reports them.
    /// </summary>
    private IValueEncodingOption _valueEncodingElement(JsonElement _,_JsonDeserializerSettings settings)
    {
        if (_isNullOrUndefined(_))
        {
            return null;
        }
        if(_.ValueKind == JsonValueKind.Object )
        {
            if(_._has("field"))
            {
                var rawField = _._get("field");
                if(rawField.ValueKind == JsonValueKind.String)
                {
                    var fieldsEncoding = new _FieldsValueEncodingOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    // When the fields parse leaves field null, control falls through to the
                    // strict-mode report below and null is returned.
                    if(fieldsEncoding.field != null )
                    {
                        return fieldsEncoding;
                    }
                }
                else if(rawField.ValueKind == JsonValueKind.Object)
                {
                    var encoding = new _RangeFieldValueEncodingOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                    if(encoding.field != null )
                    {
                        return encoding;
                    }
                    // An object-valued "field" that the range-field parse cannot resolve falls
                    // back to the generic value encoding, so this branch gives a result and does
                    // not fall through.
                    return new _ValueEncodingOption(null, settings.strictMode)._fromJsonOrNull(_, settings);
                }

                // Unlike the transform converter, this report needs strictMode to be exactly true.
                // For example, a numeric "field" is only reported under strict mode.
                if (settings.strictMode == true)
                {
                    _processError(rawField, settings, ErrorCode.ValueShouldBeOfType);
                }
                return null;
            }
        }
        return null;
    }
}
public class _ValueOptionPixelStarConverter : global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter<List<IValueOption>>
{
    public _ValueOptionPixelStarConverter(bool strictMode):base(strictMode)
    {
    }
    /// <summary>
    /// Strings and objects are wrapped and arrays are expanded. A top-level number or boolean is
    /// reported and yields an empty list, even though a number inside an array parses as a pixel
    /// value.
    /// </summary>
    public override List<IValueOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
    {
        if (_isNullOrUndefined(json))
        {
            return new List<IValueOption>();
        }
        List<JsonElement> jsons=new List<JsonElement>();
        if (json.ValueKind == JsonValueKind.String)
        {
            jsons.push(json);
        }else if (json.ValueKind == JsonValueKind.Array)
        {
            jsons = json.ToArray();
        }else if (json.ValueKind == JsonValueKind.Object)
        {
            jsons.push(json);
        } else
        {
            _processError(json, settings, ErrorCode.ValueShouldBeOfType);
        }
        var ret=new List<IValueOption>();
        foreach (var item in jsons)
        {
            var _item = _valuePixelStarOption(item, settings);
            // A null result is reported but still appended, so the output list has one entry per
            // input element, possibly null.
            if(_item == null )
            {
                _processError(item, settings, ErrorCode.ValueShouldBeOfType);
            }
            ret.push(_item);
        }
        return ret;
    }
    /// <summary>
    /// A string is tried against the unit "*" first, then "px", then an empty unit. The first
    /// non-NaN number decides: "*" gives a star value, and the other two give a pixel value. A bare
    /// number is always a pixel value.
    /// </summary>
    private IValueOption _valuePixelStarOption(JsonElement _, _JsonDeserializerSettings settings)
    {
        if(_isNullOrUndefined(_))
        {
            return null;
        }
        if (_.ValueKind == JsonValueKind.String)
        {
            var value = _.To<string>();
            // An empty string returns null instead of being parsed, and the caller then reports
            // it.
            if(_NativeExtension._isNullOrEmptyString(value))
            {
                return null;
            }
            var number = _ValueOptionExtension._parseValueWithUnit(value, "*");
            if(!isNaN(number) )
            {
                return _ValueOptionExtension._starValueOption(number);
            }
            number = _ValueOptionExtension._parseValueWithUnit(value, "px");
            if(!isNaN(number) )
            {
                return _ValueOptionExtension._pixelValueOption(number);
            }
            number = _ValueOptionExtension._parseValueWithUnit(value, "");
            if (!isNaN(number))
            {
                return _ValueOptionExtension._pixelValueOption(number);
            }
            return null;
        }else if (_.ValueKind == JsonValueKind.Number)
        {
            var value = _.To<double>();
            if(isNaN(value))
            {
                return null;
            }
            return _ValueOptionExtension._pixelValueOption(value);
        }else if (_.ValueKind == JsonValueKind.Object )
        {
            if(_._has("type"))
            {
                var rawType = _._get("type");
                var type = new _EnumConverter(_strictMode, typeof(ValueOptionType))._fromJson(rawType, settings);
                if(type != null )
                {
                    var vType=type.Value._enumValueToEnum<ValueOptionType >(typeof(ValueOptionType));
                    // Only the Pixel type with a numeric "value" produces a result here. Any other
                    // enum type, or a missing or NaN value, returns null without a report at this
                    // level.
                    if(vType == ValueOptionType.Pixel&& _._has("value") )
                    {
                        var value=new _NumberConverter(_strictMode, null, false, ErrorCode.ValueShouldBeNumber)._fromJson(_._get("value"), settings);
                        if(value != null )
                        {
                            if(!isNaN(value))
                            {
                                return new _ValueOption(null, settings.strictMode)
                                {
                                    type = vType,
                                    value = value.Value
                                };
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Booleans and arrays are reported here. The caller reports the resulting null a
            // second time and still adds it to the list.
            _processError(_, settings, ErrorCode.ValueShouldBeOfType);
        }
        return null;
    }
}
}
