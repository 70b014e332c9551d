/*
 * Builds an x-based HLOC stock encoding definition from one of two option shapes. "xyHloc" lists
 * its fields in one comma-separated string and fills the roles by position. "xyStock" names the x,
 * open, high, low and close fields one by one. Both wrap the x field in an
 * _XFieldEncodingDefinition that shares the option's excludeNulls flag. A null option, another
 * type or a missing required field gives null.
 */
using GrapeCity.DataVisualization.Chart;
using Options = GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XyHlocStockValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
    {
        public static readonly _XyHlocStockValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _XyHlocStockValueEncodingDefinitionBuilder();

        public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, Options.IValueEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }
            if (option.type == "xyHloc")
            {
                Options.IFieldsValueEncodingOption _option = option as Options.IFieldsValueEncodingOption;
                IDataFieldDefinition xField = null;
                IDataFieldDefinition highField = null;
                IDataFieldDefinition lowField = null;
                IDataFieldDefinition openField = null;
                IDataFieldDefinition closeField = null;
                // Fields fill the slots in order: x, high, low, open, close. For "d,h,l,o,c" with
                // a non-numeric d: d becomes x, then h, l, o and c fill high, low, open and close.
                // Fields after close is filled are ignored.
                foreach (string _field in _EscapedCharacterStringUtility._split(_option.field, ","))
                {
                    // There is no continue after the x slot, so the same field is also tried for
                    // high. For "1,h,l,o,c", where 1 resolves both as x and as a number, it fills
                    // x and high. Then h becomes low, l becomes open, o becomes close, and c is
                    // ignored.
                    if (xField == null)
                    {
                        xField = _StockXDataFieldDefinitionBuilder._stockXDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                    }
                    if (highField == null)
                    {
                        highField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                        if (highField != null)
                        {
                            continue;
                        }
                    }
                    if (lowField == null)
                    {
                        lowField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                        if (lowField != null)
                        {
                            continue;
                        }
                    }
                    if (openField == null)
                    {
                        openField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                        if (openField != null)
                        {
                            continue;
                        }
                    }
                    // Close is the last slot, so no continue is needed here.
                    if (closeField == null)
                    {
                        closeField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_field, plotDefinition._dataSchema, null);
                    }
                }
                // Only x, high and low are required; open and close may stay null and are passed
                // on as null.
                if (xField == null || highField == null || lowField == null)
                {
                    return null;
                }
                else
                {
                    IXFieldEncodingDefinition xFieldEncodingDefinition = new _XFieldEncodingDefinition(plotDefinition, xField, null, _option.excludeNulls);
                    // Each ternary passes null through unchanged and otherwise casts the number
                    // builder's result to the number field type.
                    return new _XyHlocStockValueEncodingDefinition(plotDefinition, xFieldEncodingDefinition, highField != null ? (INumberDataFieldDefinition)highField : null, lowField != null ? (INumberDataFieldDefinition)lowField : null, openField != null ? (INumberDataFieldDefinition)openField : null, closeField != null ? (INumberDataFieldDefinition)closeField : null, _option.excludeNulls);
                }
            }
            // Here each role is named, so no position rules apply. Only a missing x field returns
            // null; a high, low, open or close field that does not resolve is passed on as null.
            if (option.type == "xyStock")
            {
                Options.IStockFieldValueEncodingOption _option = option as Options.IStockFieldValueEncodingOption;
                IDataFieldDefinition xField = _StockXDataFieldDefinitionBuilder._stockXDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.x, plotDefinition._dataSchema, null);
                if (xField == null)
                {
                    return null;
                }
                IDataFieldDefinition openField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.open, plotDefinition._dataSchema, null);
                IDataFieldDefinition highField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.high, plotDefinition._dataSchema, null);
                IDataFieldDefinition lowField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.low, plotDefinition._dataSchema, null);
                IDataFieldDefinition closeField = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.close, plotDefinition._dataSchema, null);
                IXFieldEncodingDefinition xFieldEncodingDefinition = new _XFieldEncodingDefinition(plotDefinition, xField, null, _option.excludeNulls);
                return new _XyHlocStockValueEncodingDefinition(plotDefinition, xFieldEncodingDefinition, highField != null ? (INumberDataFieldDefinition)highField : null, lowField != null ? (INumberDataFieldDefinition)lowField : null, openField != null ? (INumberDataFieldDefinition)openField : null, closeField != null ? (INumberDataFieldDefinition)closeField : null, _option.excludeNulls);
            }
            // Any other option type gives null, so another builder can handle it.
            return null;
        }
    }
}
