using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Proivides the database schema.
    /// </summary>
    public interface IDbSchemaProvider
    {
        /// <summary>
        /// Gets database schema.
        /// </summary>
        /// <param name="connection">Connection to database server.</param>
        /// <returns>Database schema object.</returns>
        DataSchema GetSchema(IDbConnection connection);
    }
}
