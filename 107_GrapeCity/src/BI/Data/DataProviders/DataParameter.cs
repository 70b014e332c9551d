using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>
	/// Provides a method of defining a data parameter for data processing extensions.
	/// </summary>
    public sealed class DataParameter : IDataParameter
    {
        private string _parameterName;
        private object _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataParameter"/> class.
        /// </summary>
        public DataParameter() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataParameter"/> class with the specified name and value.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        public DataParameter( string parameterName, object value )
        {
            // The value is stored as given; it is not checked or converted.
            _parameterName = parameterName;
            _value = value;
        }

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string ParameterName
        {
            get { return _parameterName; }
			set { _parameterName = value; }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
