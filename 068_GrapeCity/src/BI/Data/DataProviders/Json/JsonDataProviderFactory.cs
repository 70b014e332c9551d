using System.Data.Common;
using GrapeCity.QuaveRen.Core.DataProviders.Json;

#nullable enable
namespace GrapeCity.BI.Data.DataProviders.Json
{
    /// <summary>
    /// The implementation of JSON data provider factory.
    /// </summary>
    public class JsonDataProviderFactory : DbProviderFactory
    {
        /// <summary>
        /// Gets instance of <see cref="JsonDataProviderFactory" /> class.
        /// </summary>
        public static JsonDataProviderFactory Instance
        {
            get
            {
                return JsonDataProviderFactory.DefaultInstance;
            }
        }

        /// <summary>
        /// Creates the instance of <see cref="JsonDataConnection" /> of this JSON data provider.
        /// </summary>
        /// <returns>A <see cref="JsonDataConnection" /> instance.</returns>
        public override DbConnection CreateConnection()
        {
            return new JsonDataConnection();
        }

        /// <summary>
        /// Single shared instance; CreateConnection still returns a new connection on every call.
        /// </summary>
        private static readonly JsonDataProviderFactory DefaultInstance = new JsonDataProviderFactory();
    }
}
