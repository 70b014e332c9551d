/*
 * A mutable name/value pair implementing IDataParameter. The parameterless constructor leaves both
 * the name and the value null until they are set through the properties.
 */
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    public sealed class DataParameter : IDataParameter
    {
        private string _parameterName;
        private object _value;

        public DataParameter()
        {
        }

        public DataParameter(string parameterName, object value)
        {
            _parameterName = parameterName;
            _value = value;
        }

        public string ParameterName
        {
            get => _parameterName;
            set => _parameterName = value;
        }

        public object Value
        {
            get => _value;
            set => _value = value;
        }
    }
}
