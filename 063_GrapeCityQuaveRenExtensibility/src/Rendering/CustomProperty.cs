namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a name-value pair of custom properties.
	/// </summary>
	public sealed class CustomProperty
	{
		private readonly string _name;
		private readonly object _value;

		/// <summary>
		/// Initializes an instance of the <see cref="CustomProperty"/> class.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="value">The value of the property.</param>
		public CustomProperty(string name, object value)
		{
			// Neither name nor value is checked, so null names are allowed and later match only a
			// null lookup in the collection.
			this._name = name;
			this._value = value;
		}

		/// <summary>
		/// Gets the name of the custom property.
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Gets the value of the custom property.
		/// </summary>
		public object Value => _value;
	}
}
