using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
    /// <summary>
    /// The Class Factory for the Object data provider
    /// </summary>
    internal sealed class ObjectDataProviderFactory : DataProviderFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectDataProviderFactory() : base()
        {
        }

        /// <summary>
        /// Create Command new Object Connection
        /// </summary>
        /// <returns>IDbCommand object</returns>
        public override IDbCommand CreateCommand()
        {
            return new Data.DataProviders.ObjectDataSource.ObjectConnection().CreateCommand();
        }

        /// <summary>
        /// Create a new Object connection
        /// </summary>
        /// <returns>Object of ObjectConnection</returns>
        public override IDbConnection CreateConnection()
        {
            return new Data.DataProviders.ObjectDataSource.ObjectConnection();
        }
    }
}
