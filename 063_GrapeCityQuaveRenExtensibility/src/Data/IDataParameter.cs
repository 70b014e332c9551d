namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Provides general set of parameter functionality for ADO.NET parameter classes.
	/// </summary>
	public interface IDataParameter
	{
		/// <summary>
		/// Gets or sets the name of the parameter class.
		/// </summary>
		string ParameterName { get; set; }

		/// <summary>
		/// Gets or sets the value of the <see cref="IDataParameter"/>.
		/// </summary>
		object Value { get; set; }
	}
}
