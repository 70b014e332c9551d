/*
 * Singleton field definition builder for stock x fields. Date fields get a date field definition,
 * string fields get a plain definition, and every other field type gets null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockXDataFieldDefinitionBuilder : _DataFieldDefinitionBuilder
    {
        public static readonly _StockXDataFieldDefinitionBuilder _stockXDataFieldDefinitionBuilder = new _StockXDataFieldDefinitionBuilder();

        protected override IDataFieldDefinition _createDataFieldDefinition(IDataField dataField, string format, string label)
        {
            if (dataField is IDateDataField)
            {
                return new _DateDataFieldDefinition(dataField as IDateDataField, format, label);
            }
            if (dataField is IStringDataField)
            {
                return new _DataFieldDefinition(dataField, format, label);
            }
            // Numeric and any other field kinds produce null.
            return null;
        }
    }
}
