/*
 * Data field definition for number fields that adds only a typed accessor to the base definition.
 */
using String = System.String;
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberDataFieldDefinition : _DataFieldDefinition, INumberDataFieldDefinition
    {
        public _NumberDataFieldDefinition(INumberDataField field, String format, String label)
            : base(field, format, label)
        {
        }

        /// <summary>
        /// The constructor takes an INumberDataField, so through it this cast never yields null.
        /// </summary>
        public INumberDataField numberDataField()
        {
            return this._dataField as INumberDataField;
        }
    }
}
