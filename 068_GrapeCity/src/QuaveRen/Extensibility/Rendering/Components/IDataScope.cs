namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents data scope.
	/// </summary>
	public interface IDataScope
	{
		/// <summary>
		/// Gets the name of this data scope.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets array of parent scopes.
		/// </summary>
		IDataScope[] Parents { get; }

		/// <summary>
		/// Gets unique identifier of the data scope object among all data groups of the report.
		/// </summary>
		int Id { get; }
	}
}
