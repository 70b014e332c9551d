/*
 * Holds a schema's name and its fields keyed by field name, both fixed at construction.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataSchema : IDataSchema
    {
        private string _mName;
        /// <summary>
        /// The dictionary passed in is stored by reference, so later changes made by the caller
        /// show here.
        /// </summary>
        private Dictionary<string, IDataField> _mFields;

        public _DataSchema(Dictionary<string, IDataField> fields, string name)
        {
            _fields = fields;
            _name = name;
        }
        public string _name
        {
            get
            {
                return _mName; 
            }
            private set
            {
                _mName = value;
            }
        }
        public Dictionary<string, IDataField> _fields
        {
            get
            {
                return _mFields;
            }
            private set
            {
                _mFields = value;
            }
        }

        public bool equalsWith(IDataSchema other)
        {
            // Equality is by reference only, so two schemas with the same name and fields are
            // still unequal.
            return this == other;
        }
    }
}
