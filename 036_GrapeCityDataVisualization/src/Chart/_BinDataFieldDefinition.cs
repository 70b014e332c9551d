/*
 * Data field definition for bin fields that adds only a typed accessor to the base definition.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _BinDataFieldDefinition : _DataFieldDefinition, IBinDataFieldDefinition
    {
        public _BinDataFieldDefinition(IBinDataField dataField, string format, string label) : base(dataField, format, label)
        {
        }

        /// <summary>
        /// The constructor takes an IBinDataField, so through it this cast never yields null.
        /// </summary>
        public IBinDataField binDataField()
        {
            return this._dataField as IBinDataField;
        }
    }
}
