using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders.Csv
{
    /// <summary>
    /// This extensibility type provides a base for all data provider factory implementations, which provide access to
    /// the underlying data provider's implementation of the connection objects.
    /// </summary>
    internal class CsvDataProviderFactory : DataProviderFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvDataProviderFactory"/> class.
        /// </summary>
        public CsvDataProviderFactory()
        {
        }

        /// <summary>
        /// Creates a new <see cref="IDbCommand"/> object.
        /// </summary>
        /// <returns>A <see cref="IDbCommand"/> object.</returns>
        public override IDbCommand CreateCommand()
        {
            // Each call returns a new instance; the factory keeps no shared state.
            return new CsvCommand();
        }

        /// <summary>
        /// Creates a new <see cref="IDbConnection"/> object.
        /// </summary>
        /// <returns>A <see cref="IDbConnection"/> object.</returns>
        public override IDbConnection CreateConnection()
        {
            return new CsvConnection();
        }
    }
}
