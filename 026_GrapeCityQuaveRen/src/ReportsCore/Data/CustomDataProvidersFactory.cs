/*
 * Resolves database provider factories and connection adapters by invariant name from a configured
 * provider list, and falls back to the base factory when the configured lookup yields null.
 * GetFactory and GetAdapter call lookups that the constructor wraps with FuncExtensions.Memoize.
 * An adapter is produced only when the provider type resolves and an adapter type is named.
 * Failures are traced rather than thrown and return null, so the base class handles them.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.BI.Data.DataProviders;
using FuncExtensions = GrapeCity.QuaveRen.Rendering.Tools.FuncExtensions;

namespace GrapeCity.QuaveRen.ReportsCore.Data
{
  public class CustomDataProvidersFactory : DataProvidersFactory
  {
    private readonly DataProviderInfoCollection _config;
    private readonly Func<string, DbProviderFactory> _getCachedFactory;
    private readonly Func<string, IDbConnectionAdapter> _getCachedParamAdapter;

    public CustomDataProvidersFactory(DataProviderInfoCollection config)
    {
      _config = config;
      // Both lookups are built after _config is assigned, because the configure methods read it.
      _getCachedFactory = FuncExtensions.Memoize<string, DbProviderFactory>(ConfigureFactory);
      _getCachedParamAdapter = FuncExtensions.Memoize<string, IDbConnectionAdapter>(ConfigureParamAdapter);
    }

    public override DbProviderFactory GetFactory(string name)
    {
      // A null from the configured lookup, such as for a name that is not listed, passes the name
      // to the base factory.
      return _getCachedFactory(name) ?? base.GetFactory(name);
    }

    public override IDbConnectionAdapter GetAdapter(string name)
    {
      return _getCachedParamAdapter(name) ?? base.GetAdapter(name);
    }

    private DbProviderFactory ConfigureFactory(string name)
    {
      DataProviderInfo dataProviderInfo = _config
        .FirstOrDefault(x => x.InvariantName == name);

      // An entry whose InvariantName is null is treated as no match.
      if (dataProviderInfo.InvariantName == null)
        return null;

      return DataProviderFactories.GetDataProviderFactory(dataProviderInfo);
    }

    private IDbConnectionAdapter ConfigureParamAdapter(string name)
    {
      DataProviderInfo dataProviderInfo = _config
        .FirstOrDefault(x => x.InvariantName == name);

      if (dataProviderInfo.InvariantName != null)
      {
        // The provider type must resolve before an adapter is considered. Type.GetType with false
        // returns null instead of throwing.
        if (Type.GetType(dataProviderInfo.AssemblyQualifiedName, false) == null)
        {
          string errMes = string.Format(
            CultureInfo.InvariantCulture,
            "The adapter type '{0}' associated with provider name '{1}' could not be resolved.",
            dataProviderInfo.AssemblyQualifiedName,
            dataProviderInfo.InvariantName);
          Trace.TraceError(errMes, new ArgumentException(errMes, "providerName"));
          return null;
        }

        // A provider with no adapter type configured yields null, so GetAdapter uses the base
        // adapter.
        if (string.IsNullOrEmpty(dataProviderInfo.AdapterAssemblyQualifiedName))
          return null;

        Type adapterType = Type.GetType(dataProviderInfo.AdapterAssemblyQualifiedName, false);
        // A public static Instance property or field of a compatible type is used first. Otherwise
        // a new instance is created, and the as cast yields null if that instance doesn't
        // implement IDbConnectionAdapter.
        IDbConnectionAdapter adapter = adapterType == null
          ? null
          : adapterType.GetStaticVal<IDbConnectionAdapter>("Instance") ??
            Activator.CreateInstance(adapterType) as IDbConnectionAdapter;

        if (adapter != null)
          return adapter;

        string errMessage = string.Format(
          CultureInfo.InvariantCulture,
          "The adapter type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.",
          dataProviderInfo.AssemblyQualifiedName,
          dataProviderInfo.InvariantName,
          typeof(DbProviderFactory).FullName);
        Trace.TraceError(errMessage, new ArgumentException(errMessage, "providerName"));
      }

      return null;
    }
  }
}
