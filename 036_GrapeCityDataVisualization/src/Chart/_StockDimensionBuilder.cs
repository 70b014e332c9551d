/*
 * Converts a stock value encoding definition into a numeric-scale dimension. The dimension is
 * labelled with the definition's own label. HLOC definitions contribute their present fields, and
 * transaction definitions contribute their single field. A null input, or any other encoding kind,
 * yields null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>stock维度构建器</summary>
    public class _StockDimensionBuilder
    {
        ///<summary>构建</summary>
        ///<param name="encodingDefinition">编码定义</param>
        ///<param name="axisOption">轴选项</param>
        ///<returns>维度</returns>
        public IDimension build(IEncodingDefinition encodingDefinition, IAxisOption axisOption)
        {
            if (encodingDefinition == null)
            {
                return null;
            }
            if (encodingDefinition is IHlocStockValueEncodingDefinition)
            {
                var definition = encodingDefinition as IHlocStockValueEncodingDefinition;
                // Fields are added in the fixed order high, low, open, close, so the dimension
                // keeps that order.
                var fields = new List<INumberDataFieldDefinition>();
                fields.Add(definition._highFieldDefinition);
                fields.Add(definition._lowFieldDefinition);
                fields.Add(definition._openFieldDefinition);
                fields.Add(definition._closeFieldDefinition);
                // Missing fields are dropped, so if only high and close are set, the dimension
                // gets two fields.
                var nonNullFields = fields.filter(a => a != null);
                return new _Dimension(new _DimensionDefinition(encodingDefinition, nonNullFields.asArray<IDataFieldDefinition>(), ValueScaleType.number), definition._getLabel());
            }
            if (encodingDefinition is ITransactionStockValueEncodingDefinition)
            {
                var definition = encodingDefinition as ITransactionStockValueEncodingDefinition;
                // The transaction field is wrapped in a one-element list as is, with no null
                // filtering.
                return new _Dimension(new _DimensionDefinition(encodingDefinition, new List<IDataFieldDefinition> { definition._transactionDataFieldDefinition }, ValueScaleType.number), definition._getLabel());
            }
            return null;
        }
    }
}
