using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>
	/// Implementation of IDataParameter interface
	/// </summary>
	public sealed class DataParameter : IDataParameter
	{
		#region Fields
		/// <summary>
		/// Both fields stay null until set; no validation is done on name or value.
		/// </summary>
		private string _parameterName;
		private object _value;
		#endregion
		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public DataParameter()
		{
		}
		/// <summary>
		/// Constructrot with parameters
		/// </summary>
		/// <param name="parameterName">Name of the parameter</param>
		/// <param name="value">Parameter value</param>
		public DataParameter(string parameterName, object value)
		{
			// Name and value are stored as given, null included.
			_parameterName = parameterName;
			_value = value;
		}
		#endregion

		#region Implementation of IDataParameter interface

		/// <summary>
		/// ParameterName implementation of IDataParameter interface
		/// </summary>
		public string ParameterName
		{
			get { return _parameterName; }
			set { _parameterName = value; }
		}

		/// <summary>
		/// Value implementation of IDataParameter interface
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}
		#endregion
	}
}
