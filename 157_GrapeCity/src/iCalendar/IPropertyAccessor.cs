namespace GrapeCity.iCalendar
{
#pragma warning disable CS1591
	/// <summary>
	/// Indicates that a specified class has a method that gets and sets properties
	/// by using the specified property name.
	/// </summary>
	internal interface IPropertyAccessor
	{
		/// <summary>
		/// Get or set a property value based on the specified property name.
		/// </summary>
		object this[string propertyName] { get; set; }
	}
#pragma warning restore
}
