/*
 * Builder variant that accepts only date fields. It reuses the base class's splitting, schema
 * lookup and format handling, and overrides only the final creation step.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DateDataFieldDefinitionBuilder : _DataFieldDefinitionBuilder
    {
        /// <summary>
        /// Any other field kind gives null. So _buildDataFieldDefinition on this builder returns
        /// null for a non-date field even when it exists in the schema.
        /// </summary>
        protected override IDataFieldDefinition _createDataFieldDefinition(IDataField dataField, string format, string label)
        {
            if (dataField is IDateDataField)
            {
                return new _DateDataFieldDefinition((IDateDataField)dataField, format, label);
            };

            return null;
        }

        public static readonly _DateDataFieldDefinitionBuilder _dateDataFieldDefinitionBuilder = new _DateDataFieldDefinitionBuilder();
    }
}
