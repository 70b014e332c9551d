namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	/// <summary>
	/// Table type enumeration.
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
