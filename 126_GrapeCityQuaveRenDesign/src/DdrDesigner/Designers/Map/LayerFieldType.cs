namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// Types of available fields for binding to data.
	/// </summary>
	internal enum LayerFieldType
	{
		/// <summary>
		/// All data fields are not analytical and not spatial.
		/// </summary>
		All = 0,

		/// <summary>
		/// Analytical data fields.
		/// </summary>
		Analytical = 1,

		/// <summary>
		/// Spatial data fields.
		/// </summary>
		Spatial = 2,

		/// <summary>
		/// Dataset fields.
		/// </summary>
		Dataset = 3
	}
}
