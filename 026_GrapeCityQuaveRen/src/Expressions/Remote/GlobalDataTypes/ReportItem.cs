namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// The ReportItem class provides access to item properties by name. Usually it is used as an item in the collection. ReportItems collections can be used by code embedded in the report and by scripts on the viewer.
	/// </summary>
	public sealed class ReportItem
	{
		/// <summary>
		/// Items can only be created inside this assembly; after construction their name and value
		/// cannot be changed from outside the class.
		/// </summary>
		internal ReportItem(string name, object value)
		{
			Value = value;
			Name = name;
		}

		/// <summary>
		/// Represents the value of the item.
		/// </summary>
		public object Value { get; private set; }

		/// <summary>
		/// Represents the item name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Returns the specified property of the item.
		/// </summary>
		/// <param name="name">Property name. Can be 'Name' or 'Value'.</param>
		/// <returns>Item property with the specified name.</returns>
		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public object this[string name] => (string.Equals(name, "Value", System.StringComparison.OrdinalIgnoreCase))?Value:
										   (string.Equals(name,"Name", System.StringComparison.OrdinalIgnoreCase))?Name:
										   (object)null;
	}
}
