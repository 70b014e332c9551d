/*
 * Builder variant that accepts only number fields. It reuses the base class's splitting, schema
 * lookup and format handling, and overrides just the final creation step.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberDataFieldDefinitionBuilder : _DataFieldDefinitionBuilder
    {
        /// <summary>
        /// Any other field kind gives null. So _buildDataFieldDefinition on this builder returns
        /// null for a non-number field that exists in the schema.
        /// </summary>
        protected override IDataFieldDefinition _createDataFieldDefinition(IDataField dataField, string format, string label)
        {
            if (dataField is INumberDataField)
            {
                return new _NumberDataFieldDefinition((INumberDataField)dataField, format, label);
            };

            return null;
        }

        public static readonly _NumberDataFieldDefinitionBuilder _numberDataFieldDefinitionBuilder = new _NumberDataFieldDefinitionBuilder();
    }
}
