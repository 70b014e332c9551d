/*
 * Uses a data field's name as the binding path and reads values through the base binding. When the
 * field is a date field, string values are turned into dates.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>用于从dataSource中获取DataField对应的value</summary>
    public class _DataFieldBinding : _BaseBinding<DataValueType>
    {
        private readonly IDataField _dataField;
        public _DataFieldBinding(IDataField dataField)
            : base(dataField._name)
        {
            _dataField = dataField;
        }
        protected override List<string> _splitPath(string path)
        {
            // The whole field name is kept as one segment, and a null name gives an empty path.
            if (path != null) {
                return new List<string>() { path };
            }

            return new List<string>();
        }
        protected override DataValueType _convert(object value)
        {
            DataValueType resultValue = value.asDataValue();
            if (_dataField is IDateDataField) {
                IDateDataField dateDataField = (IDateDataField)(object)_dataField as IDateDataField;
                //if null return directly
                if ((object)resultValue == null || resultValue.isNull) {
                    return resultValue;
                }

                // Only string values go through the field's parser. If the parser returns null, or
                // the value is not a string, the converted value is returned as is.
                if (Functions.TypeOf(resultValue) == "string") {
                    Date date = dateDataField._dateParser()._parseDate((string)resultValue);
                    if (date != null) {
                        return (DataValueType)date;
                    }
                }
            }
            return resultValue;
        }
        /// <summary>
        /// Paths the base binding cannot resolve yield no value.
        /// </summary>
        protected override object _getValueFromUnsupportedPath(object obj, string path)
        {
            return null;
        }
    }
}
