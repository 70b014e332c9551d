namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Fields used as part of Collected MXD layers when created based on data.</summary>
	public sealed class MapFieldDefinition
	{
		/// <summary>Initializes a new instance of the MapFieldDefinition class</summary>
		public MapFieldDefinition()
		{
		}
		/// <summary>Gets or sets the Mx Field Definition name. This property must match the name property in the MetaData structure.</summary>
		public string Name { get; set; }

		/// <summary>Gets or sets the Mx Field Definition data type. This property must match the type property in the MetaData structure.</summary>
		public MapDataType DataType { get; set; }
	}
}
