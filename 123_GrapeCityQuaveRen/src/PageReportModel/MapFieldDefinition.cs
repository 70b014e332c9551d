namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// This type describes .rdl fields collection child elements e.g. field elements.
	/// </summary>
	public sealed class MapFieldDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapFieldDefinition"/> class.
		/// </summary>
		public MapFieldDefinition() { }

		/// <summary>
		/// Gets or sets a <see cref="string"/> that represents the name of this field.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Gets or sets a value of <see cref="MapDataType"/> enumeration which that represents a list of data type
		/// for this field.
		/// </summary>
		public MapDataType DataType { get; set; }
	}
}
