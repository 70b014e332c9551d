/*
 * Builds a resolver that maps a data provider's invariant name to a schema-reading function. It
 * looks the name up in the configured provider list and loads the schema provider type named there
 * by its assembly-qualified name. It then returns that instance's GetSchema bound as a delegate.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    public static class SchemaProvidersFactory
    {
        public static Func<string, Func<DbConnection, DataSchema>> CreateSchemaProvidersFactory(DataProviderInfoCollection config)
        {
            return dataProviderName =>
            {
                // A null or empty name is rejected rather than treated as unmatched.
                if (string.IsNullOrEmpty(dataProviderName)) { throw new ArgumentOutOfRangeException("dataProviderName"); }

                var providerInfo = config.FirstOrDefault(x => string.Equals(x.InvariantName, dataProviderName, StringComparison.OrdinalIgnoreCase));
                // A lookup with no match yields a default entry whose InvariantName is null, so
                // unknown providers give null.
                if (providerInfo.InvariantName == null)
                {
                    return null;
                }

                var factoryType = providerInfo.SchemaProviderAssemblyQualifiedName;

                // A configured provider with no schema provider type also gives null.
                if (string.IsNullOrEmpty(factoryType))
                {
                    return null;
                }

                // A type name that is set but cannot be loaded throws instead of returning null.
                var type = Type.GetType(factoryType);
                if (type == null)
                {
                    throw new Exception("Schema provider type not found: " + factoryType);
                }

                // Each resolver call creates a fresh provider instance.
                return new Func<DbConnection, DataSchema>((Activator.CreateInstance(type) as IDbSchemaProvider).GetSchema);
            };
        }
    }
}
