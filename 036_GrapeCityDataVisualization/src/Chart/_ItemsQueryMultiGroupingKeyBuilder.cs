/*
 * Builds one grouping key from several fields by reading each field's value from the item and
 * joining the values, in the order the definitions are listed, with no separator. For example,
 * "East" and 2020 give "East2020".
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;


namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryMultiGroupingKeyBuilder : IItemsGroupingKeyBuilder<DataValueType>
    {
        private readonly List<IDataFieldDefinition> dataFieldDefinitions;

        public _ItemsQueryMultiGroupingKeyBuilder(List<IDataFieldDefinition> dataFieldDefinitions)
        {
            this.dataFieldDefinitions = dataFieldDefinitions;
        }

        /// <summary>
        /// The result is the joined string and not a date, so dates are never rebuilt by a date
        /// mode here.
        /// </summary>
        public DataValueType _buildGroupingKey(object item)
        {
            List<DataValueType> keyParts = new List<DataValueType>();

			foreach (var dataFieldDefinition in this.dataFieldDefinitions)
            {
                DataValueType key = dataFieldDefinition._dataField._toValue(item);
                keyParts.push(key);
            }
            return keyParts.join("");
        }
    }
}
