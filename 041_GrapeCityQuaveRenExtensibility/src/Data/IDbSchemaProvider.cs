using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Interface for DBSchema Provider.
    /// </summary>
    public interface IDbSchemaProvider
    {
        /// <summary>
        /// Gets the DataSchema.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns>DataSchema.</returns>
        DataSchema GetSchema(IDbConnection connection);
    }
}
