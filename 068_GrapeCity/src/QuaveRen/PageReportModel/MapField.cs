namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Contains reference of fields used as part of MXD layers and its associated data into the report.</summary>
	public sealed class MapField
	{
		/// <summary>Initializes a new instance of the MapField class</summary>
		public MapField()
		{
		}
		/// <summary>Gets or sets the field name.</summary>
		public string Name { get; set; }

		/// <summary>Gets or sets the field value.</summary>
		public string Value { get; set; }
	}
}
