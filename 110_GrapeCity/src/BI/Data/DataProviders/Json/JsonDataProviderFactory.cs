/*
 * Exposes one shared factory instance whose only override creates ObjectDbConnection objects for
 * the JSON data provider.
 */
namespace GrapeCity.BI.Data.DataProviders.Json
{
    using System.Data.Common;

    using GrapeCity.QuaveRen.Core.DataProviders.Compression;

    public class JsonDataProviderFactory : DbProviderFactory
    {
        public override DbConnection CreateConnection() => new ObjectDbConnection();

        public static JsonDataProviderFactory Instance { get; } = new JsonDataProviderFactory();
    }
}
