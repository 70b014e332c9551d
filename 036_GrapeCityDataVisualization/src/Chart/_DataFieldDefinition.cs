/*
 * Pairs a schema data field with an optional format and a display label, and compares definitions
 * by format and field.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataFieldDefinition : IDataFieldDefinition
    {
        private IDataField dataField;
        private string format;
        private string label;

        public IDataField _dataField
        {
            get { return this.dataField; }
            private set { this.dataField = value; }
        }

        public string _format
        {
            get { return this.format; }
            private set { this.format = value; }
        }

        public string _label
        {
            get { return this.label; }
            private set { this.label = value; }
        }

        /// <summary>
        /// All parameters have defaults, but dataField must not be null, because the label fallback
        /// reads its name.
        /// </summary>
        public _DataFieldDefinition(IDataField dataField = default, string format = default, string label = default)
        {
            _dataField = dataField;
            _format = format;
            // A null label falls back to the field's own name. That is why callers can pass null
            // when the option gives no label.
            _label = label == null ? _dataField._name : label;
        }

        /// <summary>
        /// The label takes no part in equality. Two definitions with the same format and equal
        /// fields are equal even when their labels differ.
        /// </summary>
        public bool equalsWith(IDataFieldDefinition definition)
        {
            if (this == definition)
            {
                return true;
            }

            // Only _DataFieldDefinition and its date, number and bin subclasses can compare equal.
            // Any other IDataFieldDefinition implementation never does.
            if (definition is _DataFieldDefinition == false)
            {
                return false;
            }

            if (_format != (definition as _DataFieldDefinition)._format)
            {
                return false;
            }

            // The comparison runs on the other definition's field, with this definition's field as
            // the argument.
            if (!(definition as _DataFieldDefinition)._dataField.equalsWith(_dataField))
            {
                return false;
            }

            return true;
        }
    }
}
