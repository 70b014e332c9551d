/*
 * Builder variant that accepts only bin fields. It reuses the base class's splitting, schema
 * lookup and format handling, and overrides just the final creation step.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BinDataFieldDefinitionBuilder : _DataFieldDefinitionBuilder
    {
        /// <summary>
        /// Any other field kind gives null. So _buildDataFieldDefinition on this builder returns
        /// null even for a non-bin field that exists in the schema.
        /// </summary>
        protected override IDataFieldDefinition _createDataFieldDefinition(IDataField dataField, string format, string label)
        {
            if (dataField is IBinDataField)
            {
                return new _BinDataFieldDefinition((IBinDataField)dataField, format, label);
            };

            return null;
        }

        public static readonly _BinDataFieldDefinitionBuilder _binDataFieldDefinitionBuilder = new _BinDataFieldDefinitionBuilder();
    }
}
