namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Provides an extension to <see cref="System.Data.Common.DbProviderFactory"/> so that they can provide schema.
	/// </summary>
	public interface IDataProviderFactoryExtended
	{
		/// <summary>
		/// Creates a schema provider object.
		/// </summary>
		/// <returns>An object which corresponds to a <see cref="System.Data.Common.DbProviderFactory"/> and can provide schema.</returns>
		IDbSchemaProvider CreateSchemaProvider();
	}
}
