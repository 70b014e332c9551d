namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// How the command string is to be interpreted.
	/// </summary>
	public enum CommandType
	{
		/// <summary>
		/// The SQL text command mostly on relational databases.
		/// </summary>
		Text = 1,

		/// <summary>
		/// The name of a stored procedure.
		/// </summary>
		StoredProcedure = 4,

		/// <summary>
		/// The name of a table.
		/// </summary>
		TableDirect = 0x200
	}
}
