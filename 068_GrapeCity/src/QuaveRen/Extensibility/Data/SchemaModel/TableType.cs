namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	/// <summary>
	/// Specifies the kind of a schema table.
	/// </summary>
	public enum TableType
	{
		/// <summary>
		/// Database table.
		/// </summary>
		Table,

		/// <summary>
		/// Database view.
		/// </summary>
		View
	}
}
