/*
 * Resolves an ADO.NET DbProviderFactory for a provider name from an array of DataProviderInfo
 * records supplied by the caller. GetFactory rejects empty names and finds the record through Get,
 * which matches invariant names exactly. GetDataProviderFactory then loads the provider type from
 * its assembly-qualified name and takes its static Instance value or a newly created object. An
 * empty name, an unconfigured name or a type that yields no factory is logged through Trace and
 * returns null. A type name that cannot be loaded at all makes Type.GetType throw.
 */
using System;
using System.Diagnostics;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen;

namespace GrapeCity.BI.Data.DataProviders
{
    public static class DataProviderFactories
    {
        public static DbProviderFactory GetFactory(
            string providerName,
            DataProviderInfo[] dataProviders,
            ResourceLocator resourceLocator = null)
        {
            // A null or empty name is reported as a warning and returns before the array is
            // touched.
            if (String.IsNullOrEmpty(providerName))
            {
                Trace.TraceWarning("DataProviderFactory requsted for null/empty provider.");
                return null;
            }

            // DataProviderInfo is a struct, so when no record matches Get returns
            // default(DataProviderInfo), whose InvariantName is null; the next check relies on
            // that to detect an unknown name.
            var info = dataProviders.Get(providerName);

            if (info.InvariantName == null)
            {
                Trace.TraceError("Provider name '{0}' is not configured and could not be resolved.", providerName);
                return null;
            }

            return info.GetDataProviderFactory(resourceLocator);
        }

        internal static DbProviderFactory GetDataProviderFactory(this DataProviderInfo info, ResourceLocator resourceLocator = null)
        {
            // With throwOnError set, Type.GetType raises an exception for a name it cannot load
            // rather than returning null.
            var providerType = Type.GetType(info.AssemblyQualifiedName, throwOnError: true);

            if (providerType == null)
            {
                var message = string.Format(
                    CultureInfo.InvariantCulture,
                    "The provider type '{0}' associated with provider name '{1}' could not be resolved.",
                    info.AssemblyQualifiedName,
                    info.InvariantName);

                Trace.TraceError(message, new ArgumentException(message, "providerName"));
                return null;
            }

            DbProviderFactory providerInstance;
            // A static member named "Instance" is tried first; otherwise the parameterless
            // constructor is used, and the "as" cast turns a type that does not derive from
            // DbProviderFactory into null.
            providerInstance = providerType.GetStaticVal<DbProviderFactory>("Instance") ?? Activator.CreateInstance(providerType) as DbProviderFactory;

            if (providerInstance != null) return providerInstance;

            var messageError = string.Format(
                CultureInfo.InvariantCulture,
                "The provider type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.",
                info.AssemblyQualifiedName,
                info.InvariantName, typeof(DbProviderFactory).FullName);

            Trace.TraceError(messageError, new ArgumentException(messageError, "providerName"));
            return null;
        }

        public static DataProviderInfo Get(this DataProviderInfo[] dataProviders, string name)
        {
            // The comparison is case-sensitive, so "System.Data.SqlClient" does not match
            // "system.data.sqlclient"; with duplicate names the first record in the array wins.
            return dataProviders.FirstOrDefault(x => string.Equals(name, x.InvariantName, StringComparison.InvariantCulture));
        }
    }
}
