/*
 * Builds a category encoding for stock charts by reusing the cartesian category builder. The
 * result is kept only when its first category field is a date or string field, and that field
 * serves as the x axis. In every other case the method returns null.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>stock无聚合类别编码定义构建器</summary>
    public class _StockCategoryEncodingDefinitionBuilder : _CartesianCategoryEncodingDefinitionBuilder
    {
        ///<summary>stock单例</summary>
        public static readonly _StockCategoryEncodingDefinitionBuilder _categoryEncodingDefinitionBuilder = new _StockCategoryEncodingDefinitionBuilder();
        ///<summary>构建编码定义</summary>
        ///<param name="plotDefinition">绘图定义</param>
        ///<param name="option">选项</param>
        ///<returns>无聚合类别编码定义</returns>
        public override ICartesianCategoryEncodingDefinition _buildCategoryEncodingDefinition(IPlotDefinition plotDefinition, ICategoryEncodingOption option)
        {
            // If the base builder returns null, that null reaches the final return.
            var categoryEncodingDefinition = base._buildCategoryEncodingDefinition(plotDefinition, option);
            if (categoryEncodingDefinition != null)
            {
                IDataFieldDefinition xDataFieldDefinition = null;
                var fieldDefinitions = categoryEncodingDefinition._dataFieldDefinitions;
                // An empty field list leaves xDataFieldDefinition null, which leads to the final
                // return of null.
                if (fieldDefinitions.Count > 0)
                {
                    //stock图中首个类别轴字段作为x轴
                    xDataFieldDefinition = fieldDefinitions.get(0);
                }
                if (xDataFieldDefinition != null)
                {
                    // Any other field type, such as a numeric one, rejects the whole category
                    // encoding.
                    if (xDataFieldDefinition._dataField is IDateDataField || xDataFieldDefinition._dataField is IStringDataField)
                        return categoryEncodingDefinition;
                }
            }
            return null;
        }
    }
}
