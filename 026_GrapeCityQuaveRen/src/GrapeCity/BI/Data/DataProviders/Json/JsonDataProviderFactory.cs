namespace GrapeCity.BI.Data.DataProviders.Json {
    using System.Data.Common;

    using GrapeCity.QuaveRen.Core.DataProviders.Support;

    /// <summary>
    /// Represents the JSON data provider factory. Allows to get Data Providers instance
    /// </summary>
    public class JsonDataProviderFactory : DbProviderFactory {
        /// <summary>Gets the singleton JSON provider instance</summary>
        public static JsonDataProviderFactory Instance => instance;
        /// <summary>
        /// Creates a specific JsonConnection.
        /// </summary>
        public override DbConnection CreateConnection() => new JsonDbConnection();

        /// <summary>
        /// The single shared instance returned by Instance; CreateConnection still returns a new
        /// connection on each call.
        /// </summary>
        private static readonly JsonDataProviderFactory instance = new JsonDataProviderFactory();
    }
}
