/*
 * Data field definition for date fields that adds only a typed accessor to the base definition.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DateDataFieldDefinition : _DataFieldDefinition, IDateDataFieldDefinition
    {
        public _DateDataFieldDefinition(IDateDataField field, string format, string label)
            : base(field, format, label)
        {
        }

        /// <summary>
        /// The constructor takes an IDateDataField, so through it this cast never yields null.
        /// </summary>
        public IDateDataField dateDataField()
        {
            return this._dataField as IDateDataField;
        }
    }
}
