namespace GrapeCity.QuaveRen.Extensibility.Data
{
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// A description of the results of the query and its effect on the database.
	/// </summary>
	public enum CommandBehavior
	{
		/// <summary>
		/// Indicates that the query returns a single result set.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "single", Justification = "Needs to match ADO.NET 2.0 spec name.")]
		SingleResult = 1,

		/// <summary>
		/// Indicates that the query returns column information only.
		/// </summary>
		SchemaOnly = 2,

		/// <summary>
		/// Indicates that the query returns a single row.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "single", Justification = "Needs to match ADO.NET 2.0 spec name.")]
		SingleRow = 8
	}
}
