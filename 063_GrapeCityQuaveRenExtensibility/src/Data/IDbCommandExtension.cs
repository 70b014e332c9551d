namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents a data provider command extension.
	/// </summary>
	public interface IDbCommandExtension
	{
		/// <summary>
		/// Derives parameter collection.
		/// </summary>
		/// <returns>Parameters collection.</returns>
		IDataParameterCollection DeriveParameters();
	}
}
