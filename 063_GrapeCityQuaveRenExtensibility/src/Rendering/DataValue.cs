namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a data value item in a collection of data values that are assigned to a data cell.
	/// </summary>
	public sealed class DataValue
	{
		private readonly object _value;
		private readonly string _name;

		/// <summary>
		/// Initializes an instance of the <see cref="DataValue"/> value.
		/// </summary>
		/// <param name="name">The name of the data value.</param>
		/// <param name="value">The value of the data value.</param>
		public DataValue(string name, object value)
		{
			// No validation; both name and value may be null.
			this._name = name;
			this._value = value;
		}

		/// <summary>
		/// Gets the name associated with the data value.
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Gets the value associated with the <see cref="DataValue"/> property.
		/// </summary>
		public object Value => _value;
	}
}
