/*
 * Holds a named query parameter value for the IDataParameter interface; both the name and the
 * untyped value can be set at any time, and the parameterless constructor leaves both null.
 */
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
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
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
