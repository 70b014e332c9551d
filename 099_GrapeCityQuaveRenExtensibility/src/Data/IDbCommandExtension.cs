namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Adds support for deriving parameters to IDbCommand objects.
    /// </summary>
    public interface IDbCommandExtension
    {
        /// <summary>
        /// Derives parameters
        /// </summary>
        /// <returns>A collection of parameters for database access for the supplied object.</returns>
        IDataParameterCollection DeriveParameters();
    }
}
