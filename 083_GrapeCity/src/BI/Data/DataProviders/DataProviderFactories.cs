/*
 * Resolves a provider name to a factory instance by scanning the configured DataProviderInfo
 * entries for a matching invariant name, loading the entry's type by its assembly-qualified name
 * and creating it through its parameterless constructor. Every failure along the way is traced
 * through DiagContext.Data and reported to the caller as null rather than thrown. A created
 * factory that implements the optional connection-context or resource-locator interfaces receives
 * those values before it is returned.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
    using GrapeCity.QuaveRen.Diagnostics;
    using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;

    /// <summary>
    /// This class provides built-in data provider factoires.
    /// </summary>
    /// <remarks>
    /// See also <seealso cref="DataProviderFactory"/>, <seealso cref="DataProviderInfo"/>.
    /// </remarks>
    public sealed class DataProviderFactories
    {
        #region Construction, no public constructors.

        /// <summary>
        /// The private constructor keeps this static-only helper from being instantiated.
        /// </summary>
        private DataProviderFactories() { }

        #endregion

        /// <summary>
        /// Gets data provider factory by provider name.
        /// </summary>
        /// <param name="providerName">Provider name to get factory for.</param>
        /// <param name="dataProviders">Data providers.</param>
        /// <param name="resourceLocator">A resource locator.</param>
        /// <returns>Data provider factory, if provider name can be resolved, null otherwise.</returns>
        public static DataProviderFactory GetFactory(string providerName, DataProviderInfo[] dataProviders, ResourceLocator resourceLocator = null)
        {
            // Public callers cannot supply a connection context, so null is passed and the context
            // injection step is skipped.
            return GetFactory(providerName, dataProviders, null, resourceLocator);
        }

        internal static DataProviderFactory GetFactory(string providerName, DataProviderInfo[] dataProviders, IDataSourceConnectionContext dsConnectionContext, ResourceLocator resourceLocator = null)
        {
            if (string.IsNullOrEmpty(providerName))
            {
                DiagContext.Data.TraceWarning("DataProviderFactory requsted for null/empty provider.");
                return null;
            }

            foreach (DataProviderInfo info in dataProviders)
            {
                // The comparison is case-sensitive, so "JSON" does not match "Json"; the first
                // matching entry wins even when names repeat.
                if (string.Equals(providerName, info.InvariantName, StringComparison.InvariantCulture))
                {
                    return GetDataProviderFactory(info, resourceLocator, dsConnectionContext);
                }
            }

            // Must error, since provider name is inconsistent.
            DiagContext.Data.TraceError("Provider name '{0}' is not configured and could not be resolved.", providerName);

            // Signal inconsistency
            return null;
        }

        internal static DataProviderFactory GetDataProviderFactory(DataProviderInfo info, ResourceLocator resourceLocator = null, IDataSourceConnectionContext dsConnectionContext = null)
        {
            // With throwOnError false, an unresolvable name yields null instead of an exception,
            // which the check below turns into a traced null result.
            Type providerType = Type.GetType(info.AssemblyQualifiedName, false);
            if (providerType == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be resolved.", info.AssemblyQualifiedName, info.InvariantName);
                DiagContext.Data.TraceError(message, new ArgumentException(message, "providerName"));
                return null;
            }

            DataProviderFactory factory;

            try
            {
                // The "as" cast gives null when the created object is not a DataProviderFactory;
                // constructor exceptions are caught below.
                factory = Activator.CreateInstance(providerType) as DataProviderFactory;
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error creating instance of type '{0}':'{1}'", providerType.FullName, ex.ToString());
                DiagContext.Data.TraceError(message);
                return null;
            }

            // No return here: a null factory falls through, both type-pattern checks fail on null,
            // and null is still returned.
            if (factory == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", info.AssemblyQualifiedName, info.InvariantName, typeof(DataProviderFactory).FullName);
                DiagContext.Data.TraceError(message, new ArgumentException(message, "providerName"));
            }

            // The connection context is injected before the resource locator, and only into
            // factories that implement the matching interface.
            if (dsConnectionContext != null)
            {
                if (factory is IDataSourceConnectionProvider dataSourceConnectionProvider)
                {
                    dataSourceConnectionProvider.DataSourceConnectionContext = dsConnectionContext;
                }
            }

            if (resourceLocator != null)
            {
                // For example, JsonDataProviderFactory implements IResourceLocatorEnabled and
                // passes the locator to each JsonConnection it creates.
                if (factory is IResourceLocatorEnabled resourceLocatorProvider)
                {
                    resourceLocatorProvider.SetResourceLocator(resourceLocator);
                }
            }

            return factory;
        }
    }
}
