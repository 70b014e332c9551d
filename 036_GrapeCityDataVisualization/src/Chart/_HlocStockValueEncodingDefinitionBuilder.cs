/*
 * Shared singleton that turns a value encoding option into an HLOC stock value encoding for two
 * option types and returns null for every other type. The "htlocValueStock" type reads a
 * comma-separated field list and assigns fields by position. The "htPriceValueStock" type reads
 * named high, open, low and close entries. Each field is resolved against the plot's data schema
 * by the number data field builder. When a field cannot be resolved, that slot stays null.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>收、高、开、低stock值编码定义构建器</summary>
    public class _HlocStockValueEncodingDefinitionBuilder : IValueEncodingDefinitionBuilder
    {
        ///<summary>收、高、开、低stock值编码定义构建器</summary>
        public static readonly _HlocStockValueEncodingDefinitionBuilder _valueEncodingDefinitionBuilder = new _HlocStockValueEncodingDefinitionBuilder();

        ///<summary>构建编码定义</summary>
        ///<param name="plotDefinition">绘图定义</param>
        ///<param name="option">选项</param>
        ///<returns>值编码定义</returns>
        public IValueEncodingDefinition _buildValueEncodingDefinition(IPlotDefinition plotDefinition, IValueEncodingOption option)
        {
            if (option != null && option.type == "htlocValueStock")
            {
                var _option = option as IFieldsValueEncodingOption;
                IDataFieldDefinition high1 = null;
                IDataFieldDefinition high2 = null;
                IDataFieldDefinition low1 = null;
                IDataFieldDefinition low2 = null;
                // The option's field string is split on commas by the escaped-character utility.
                var fields = _EscapedCharacterStringUtility._split(_option.field, ",");
                // Each field fills the first empty slot in the order high1, high2, low1, low2. A
                // field that builds to null is tried again for each later empty slot, then
                // dropped. Once all four slots are filled, any further fields are ignored.
                foreach (var field in fields)
                {
                    if (high1 == null)
                    {
                        high1 = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema, null);
                        if (high1 != null)
                        {
                            continue;
                        }
                    }
                    if (high2 == null)
                    {
                        high2 = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema, null);
                        if (high2 != null)
                        {
                            continue;
                        }
                    }
                    if (low1 == null)
                    {
                        low1 = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema, null);
                        if (low1 != null)
                        {
                            continue;
                        }
                    }
                    if (low2 == null)
                    {
                        low2 = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(field, plotDefinition._dataSchema, null);
                    }
                }
                // At least the first two slots must resolve, otherwise no definition is produced;
                // the third and fourth may stay null.
                if (high1 != null && high2 != null)
                {
                    // Slots map positionally: the first field becomes high, the second low, the
                    // third open and the fourth close. For example, "a,b,c,d" gives high=a, low=b,
                    // open=c, close=d.
                    return new _HlocStockValueEncodingDefinition(plotDefinition, high1 != null ? (INumberDataFieldDefinition)high1 : null, high2 != null ? (INumberDataFieldDefinition)high2 : null, low1 != null ? (INumberDataFieldDefinition)low1 : null, low2 != null ? (INumberDataFieldDefinition)low2 : null, _option.excludeNulls);
                }
                return null;
            }
            if (option != null && option.type == "htPriceValueStock")
            {
                var _option = option as IStockFieldValueEncodingOption;
                // Each named entry is built independently. A missing or unresolvable entry becomes
                // null, and there is no minimum-count check on this path.
                var high = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.high, plotDefinition._dataSchema, null);
                var open = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.open, plotDefinition._dataSchema, null);
                var low = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.low, plotDefinition._dataSchema, null);
                var close = _NumberDataFieldDefinitionBuilder._numberDataFieldDefinitionBuilder._buildDataFieldDefinition(_option.field.close, plotDefinition._dataSchema, null);
                // The constructor's parameter order is high, low, open, close, which differs from
                // the order the locals are built in.
                return new _HlocStockValueEncodingDefinition(plotDefinition, high != null ? (INumberDataFieldDefinition)high : null, low != null ? (INumberDataFieldDefinition)low : null, open != null ? (INumberDataFieldDefinition)open : null, close != null ? (INumberDataFieldDefinition)close : null, _option.excludeNulls);
            }
            // A null option or an unrecognised type yields null.
            return null;
        }
    }
}
