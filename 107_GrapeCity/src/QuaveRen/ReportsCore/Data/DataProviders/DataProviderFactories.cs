/*
 * Resolves a DbProviderFactory from configured DataProviderInfo entries. Get finds an entry by
 * invariant name, and GetDataProviderFactory loads that entry's type and obtains a factory
 * instance. GetFactory chains the two and returns null for an empty provider name or an entry
 * without an invariant name.
 */
using System;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    public static class DataProviderFactories
    {
        public static DbProviderFactory GetFactory(string providerName, DataProviderInfo[] dataProviders, ResourceLocator resourceLocator = null)
        {
            if (string.IsNullOrEmpty(providerName))
                return default;
            var info = GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.DataProviderFactories.Get(dataProviders, providerName);
            if (info.InvariantName is null)
                return default;
            return GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.DataProviderFactories.GetDataProviderFactory(info, resourceLocator);
        }

        internal static DbProviderFactory GetDataProviderFactory(
          this DataProviderInfo info,
          ResourceLocator resourceLocator = null)
        {
            if (!string.IsNullOrEmpty(info.AssemblyQualifiedName))
            {
                // throwOnError is true, so an assembly-qualified name that cannot be resolved
                // throws instead of returning null.
                var providerType = Type.GetType(info.AssemblyQualifiedName, true);
                // A static member named Instance is tried first. If it yields null, a new instance
                // is created through the type's parameterless constructor, and the as cast gives
                // null when that object is not a DbProviderFactory.
                var factory = StaticMemberReader.GetStaticVal<DbProviderFactory>(providerType, "Instance")
                    ?? Activator.CreateInstance(providerType) as DbProviderFactory;
                return factory;
            }
            else
            {
                return default;
            }
        }

        public static DataProviderInfo Get(this DataProviderInfo[] dataProviders, string name)
        {
            // InvariantCulture comparison is case-sensitive, so "System.Data.SqlClient" does not
            // match "system.data.sqlclient".
            return dataProviders.FirstOrDefault(x => string.Equals(name, x.InvariantName, StringComparison.InvariantCulture));
        }
    }
}
