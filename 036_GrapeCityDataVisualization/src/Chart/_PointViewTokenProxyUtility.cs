/*
 * Reads the text-token properties Label, Value and AggregateLabel for a point view, and for color
 * also DisplayValue, from one of four sources: the content field encodings passed in, or the
 * color, shape or size encoding of the point's plot definition. Each method picks a field
 * definition and an aggregate, then returns the field's label, the point's aggregated value for
 * that field, or the aggregate's label, wrapped as a _DataValueInfo with the given string
 * formatting. Unknown properties, unhandled definition kinds and null results give null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PointViewTokenProxyUtility
    {
        /// <summary>
        /// Finds the content encoding whose data field name equals the token and reads the
        /// requested property from it. For token "Sales", property "Value" and definitions for
        /// Region and for Sales with a Sum aggregate, Region is skipped and the point's Sum of
        /// Sales is returned. contentDefinitions must be non-null, because foreach on null throws.
        /// </summary>
        public static IValue _getTokenProperty(string token, IPointView pointView, List<IAggregateFieldEncodingDefinition> contentDefinitions, IStringFormatting stringFormatting, string tokenProperty)
        {
            // Definitions are tried in list order; an empty list gives null.
            foreach (IAggregateFieldEncodingDefinition fieldDef in contentDefinitions)
            {
                // Names are compared exactly, and the first matching definition decides the result
                // for the three known properties.
                var regResult = fieldDef._dataFieldDefinition._dataField._name == token;
                if (regResult)
                {
                    // A matched field with no label returns null at once, without trying later
                    // definitions with the same name.
                    var regResult1 = tokenProperty == "Label";
                    if (regResult1)
                    {
                        var label = fieldDef._dataFieldDefinition._label;
                        var regResult2 = label != null;
                        if (regResult2)
                        {
                            // The label is passed to _DataValueInfo with the caller's string
                            // formatting, the same wrapper used for values.
                            return (new _DataValueInfo(label, stringFormatting)) as IValue;
                        }
                        return null;
                    }
                    else
                    {
                        var regResult3 = tokenProperty == "Value";
                        if (regResult3)
                        {
                            // The point view computes the value from both the field and this
                            // definition's aggregate; only a null value yields null.
                            var value = pointView._getAggregateValue(fieldDef._dataFieldDefinition._dataField, fieldDef._aggregate);
                            var regResult4 = value != null;
                            if (regResult4)
                            {
                                return (new _DataValueInfo(value, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                        else
                        {
                            // When the property is none of the three names, no branch returns and
                            // the loop goes on to later definitions, ending in null.
                            var regResult5 = tokenProperty == "AggregateLabel";
                            if (regResult5)
                            {
                                // The label comes from the aggregate through
                                // aggregateExtensions.getLabel, not from the field definition; a
                                // null label gives null.
                                var label = aggregateExtensions.getLabel(fieldDef._aggregate);
                                var regResult6 = label != null;
                                if (regResult6)
                                {
                                    return (new _DataValueInfo(label, stringFormatting)) as IValue;
                                }
                                return null;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads a token property from the color encoding of the point's plot. Three definition
        /// kinds are handled in the same way: Label, Value and AggregateLabel come from the kind's
        /// field definition and aggregate, and DisplayValue returns the point's legend color. Any
        /// other kind, including a null definition, gives null because every is test fails.
        /// </summary>
        public static IValue _getColorFieldProperty(IPointView pointView, IStringFormatting stringFormatting, string tokenProperty)
        {
            // Each call in this chain is made on the previous result without a null check, so only
            // the final color definition may be null.
            var legendDef = pointView._getPlotView()._getDefinition()._getEncodingsDefinition()._getColorEncodingDefinition();
            var regResult = legendDef is _ItemizedSingleDataFieldLegendEncodingDefinition;
            if (regResult)
            {
                // Label is the legend field definition's label; a missing label returns null
                // without trying other properties.
                var regResult1 = tokenProperty == "Label";
                if (regResult1)
                {
                    var label = (legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._fieldDefinition()._label;
                    var regResult2 = label != null;
                    if (regResult2)
                    {
                        return (new _DataValueInfo(label, stringFormatting)) as IValue;
                    }
                    return null;
                }
                else
                {
                    var regResult3 = tokenProperty == "Value";
                    if (regResult3)
                    {
                        // The field and the aggregate both come from the legend definition, not
                        // from the content encodings used by _getTokenProperty.
                        var value = pointView._getAggregateValue((legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._fieldDefinition()._dataField, (legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._aggregate());
                        var regResult4 = value != null;
                        if (regResult4)
                        {
                            return (new _DataValueInfo(value, stringFormatting)) as IValue;
                        }
                        return null;
                    }
                    else
                    {
                        var regResult5 = tokenProperty == "AggregateLabel";
                        if (regResult5)
                        {
                            // AggregateLabel is taken from the color legend definition's own
                            // aggregate.
                            var label = aggregateExtensions.getLabel((legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._aggregate());
                            var regResult6 = label != null;
                            if (regResult6)
                            {
                                return (new _DataValueInfo(label, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                        else
                        {
                            // DisplayValue does not use the string formatting: the legend color is
                            // wrapped in a _ColorValueInfo, which takes no formatting argument.
                            var regResult7 = tokenProperty == "DisplayValue";
                            if (regResult7)
                            {
                                // The color is read from the point view through _getLegendColor,
                                // not from the legend definition.
                                var label = pointView._getLegendColor();
                                var regResult8 = label != null;
                                if (regResult8)
                                {
                                    return (new _ColorValueInfo(label)) as IValue;
                                }
                                return null;
                            }
                        }
                    }
                }
            }
            else
            {
                // Numeric legends support the same four properties as the itemized case above,
                // through their own field definition and aggregate.
                var regResult9 = legendDef is _NumbericLegendEncodingDefinition;
                if (regResult9)
                {
                    var regResult10 = tokenProperty == "Label";
                    if (regResult10)
                    {
                        var label = (legendDef as _NumbericLegendEncodingDefinition)._fieldDefinition()._label;
                        var regResult11 = label != null;
                        if (regResult11)
                        {
                            return (new _DataValueInfo(label, stringFormatting)) as IValue;
                        }
                        return null;
                    }
                    else
                    {
                        var regResult12 = tokenProperty == "Value";
                        if (regResult12)
                        {
                            var value = pointView._getAggregateValue((legendDef as _NumbericLegendEncodingDefinition)._fieldDefinition()._dataField, (legendDef as _NumbericLegendEncodingDefinition)._aggregate());
                            var regResult13 = value != null;
                            if (regResult13)
                            {
                                return (new _DataValueInfo(value, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                        else
                        {
                            var regResult14 = tokenProperty == "AggregateLabel";
                            if (regResult14)
                            {
                                var label = aggregateExtensions.getLabel((legendDef as _NumbericLegendEncodingDefinition)._aggregate());
                                var regResult15 = label != null;
                                if (regResult15)
                                {
                                    return (new _DataValueInfo(label, stringFormatting)) as IValue;
                                }
                                return null;
                            }
                            else
                            {
                                var regResult16 = tokenProperty == "DisplayValue";
                                if (regResult16)
                                {
                                    // The legend color is read through the same point view call
                                    // for all three legend kinds.
                                    var label = pointView._getLegendColor();
                                    var regResult17 = label != null;
                                    if (regResult17)
                                    {
                                        return (new _ColorValueInfo(label)) as IValue;
                                    }
                                    return null;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Binned range legends are the last kind tried; an unrecognised definition or
                    // property falls through to the final null.
                    var regResult18 = legendDef is _BinItemizedRangeLegendEncodingDefinition;
                    if (regResult18)
                    {
                        var regResult19 = tokenProperty == "Label";
                        if (regResult19)
                        {
                            var label = (legendDef as _BinItemizedRangeLegendEncodingDefinition)._fieldDefinition()._label;
                            var regResult20 = label != null;
                            if (regResult20)
                            {
                                return (new _DataValueInfo(label, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                        else
                        {
                            var regResult21 = tokenProperty == "Value";
                            if (regResult21)
                            {
                                // For a binned legend, Value is the point's aggregated field value
                                // from _getAggregateValue, read the same way as for the other two
                                // kinds.
                                var value = pointView._getAggregateValue((legendDef as _BinItemizedRangeLegendEncodingDefinition)._fieldDefinition()._dataField, (legendDef as _BinItemizedRangeLegendEncodingDefinition)._aggregate());
                                var regResult22 = value != null;
                                if (regResult22)
                                {
                                    return (new _DataValueInfo(value, stringFormatting)) as IValue;
                                }
                                return null;
                            }
                            else
                            {
                                var regResult23 = tokenProperty == "AggregateLabel";
                                if (regResult23)
                                {
                                    var label = aggregateExtensions.getLabel((legendDef as _BinItemizedRangeLegendEncodingDefinition)._aggregate());
                                    var regResult24 = label != null;
                                    if (regResult24)
                                    {
                                        return (new _DataValueInfo(label, stringFormatting)) as IValue;
                                    }
                                    return null;
                                }
                                else
                                {
                                    var regResult25 = tokenProperty == "DisplayValue";
                                    if (regResult25)
                                    {
                                        // DisplayValue again returns the legend color, and a null
                                        // color gives null.
                                        var label = pointView._getLegendColor();
                                        var regResult26 = label != null;
                                        if (regResult26)
                                        {
                                            return (new _ColorValueInfo(label)) as IValue;
                                        }
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads a token property from the shape encoding. Only the itemized single-field legend
        /// kind is handled. DisplayValue is not supported here, so it returns null like any other
        /// unknown property.
        /// </summary>
        public static IValue _getShapeFieldProperty(IPointView pointView, IStringFormatting stringFormatting, string tokenProperty)
        {
            // Each call in this chain runs without a null check; only the shape definition itself
            // may be null, which fails the is test.
            var legendDef = pointView._getPlotView()._getDefinition()._getEncodingsDefinition()._getShapeEncodingDefinition();
            var regResult = legendDef is _ItemizedSingleDataFieldLegendEncodingDefinition;
            if (regResult)
            {
                // Label, Value and AggregateLabel follow the same rules as in the color case: a
                // null result from the field or the aggregate gives null.
                var regResult1 = tokenProperty == "Label";
                if (regResult1)
                {
                    var label = (legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._fieldDefinition()._label;
                    var regResult2 = label != null;
                    if (regResult2)
                    {
                        return (new _DataValueInfo(label, stringFormatting)) as IValue;
                    }
                    return null;
                }
                else
                {
                    var regResult3 = tokenProperty == "Value";
                    if (regResult3)
                    {
                        // Value is the point's aggregate of the shape field under the shape
                        // legend's aggregate.
                        var value = pointView._getAggregateValue((legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._fieldDefinition()._dataField, (legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._aggregate());
                        var regResult4 = value != null;
                        if (regResult4)
                        {
                            return (new _DataValueInfo(value, stringFormatting)) as IValue;
                        }
                        return null;
                    }
                    else
                    {
                        var regResult5 = tokenProperty == "AggregateLabel";
                        if (regResult5)
                        {
                            var label = aggregateExtensions.getLabel((legendDef as _ItemizedSingleDataFieldLegendEncodingDefinition)._aggregate());
                            var regResult6 = label != null;
                            if (regResult6)
                            {
                                return (new _DataValueInfo(label, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reads a token property from the size encoding, which is recognised only as an itemized
        /// range legend. Other kinds, a null definition and the DisplayValue property give null.
        /// </summary>
        public static IValue _getSizeFieldProperty(IPointView pointView, IStringFormatting stringFormatting, string tokenProperty)
        {
            // Size uses a different legend kind from color and shape, so an itemized single-field
            // definition here is not matched.
            var legendDef = pointView._getPlotView()._getDefinition()._getEncodingsDefinition()._getSizeEncodingDefinition();
            var regResult = legendDef is _ItemizedRangeLegendEncodingDefinition;
            if (regResult)
            {
                var regResult1 = tokenProperty == "Label";
                if (regResult1)
                {
                    var label = (legendDef as _ItemizedRangeLegendEncodingDefinition)._fieldDefinition()._label;
                    var regResult2 = label != null;
                    if (regResult2)
                    {
                        return (new _DataValueInfo(label, stringFormatting)) as IValue;
                    }
                    return null;
                }
                else
                {
                    var regResult3 = tokenProperty == "Value";
                    if (regResult3)
                    {
                        // As for color and shape, the point view aggregates the value from the
                        // size legend's field and aggregate; a null result returns null.
                        var value = pointView._getAggregateValue((legendDef as _ItemizedRangeLegendEncodingDefinition)._fieldDefinition()._dataField, (legendDef as _ItemizedRangeLegendEncodingDefinition)._aggregate());
                        var regResult4 = value != null;
                        if (regResult4)
                        {
                            return (new _DataValueInfo(value, stringFormatting)) as IValue;
                        }
                        return null;
                    }
                    else
                    {
                        var regResult5 = tokenProperty == "AggregateLabel";
                        if (regResult5)
                        {
                            // AggregateLabel reads the size legend's aggregate label; a null label
                            // gives null.
                            var label = aggregateExtensions.getLabel((legendDef as _ItemizedRangeLegendEncodingDefinition)._aggregate());
                            var regResult6 = label != null;
                            if (regResult6)
                            {
                                return (new _DataValueInfo(label, stringFormatting)) as IValue;
                            }
                            return null;
                        }
                    }
                }
            }
            return null;
        }
    }
}
