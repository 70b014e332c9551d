using System.Data.Common;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Provides the schema of a database.
	/// </summary>
	public interface IDbSchemaProvider
	{
		/// <summary>
		/// Gets the schema of the database available through the connection.
		/// </summary>
		/// <param name="connection">Database connection.</param>
		/// <returns>Database schema.</returns>
		DataSchema GetSchema(DbConnection connection);
	}
}
