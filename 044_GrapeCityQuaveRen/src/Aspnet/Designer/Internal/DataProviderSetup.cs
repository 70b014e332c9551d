/*
 * Bundles what is needed to serve data providers: a resources service, a prefix string and a
 * provider factory. The constructor appends every provider listed in the configuration file to the
 * caller's collection, so that Collection instance is modified and each call adds the configured
 * entries again. The factory is then built over the combined list.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.BI.Data.DataProviders;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    internal class DataProviderSetup
    {
        internal readonly IDataProvidersFactory DataProvidersFactory;
        internal readonly IResourcesService ResourcesService;
        internal readonly string Prefix;

        internal DataProviderSetup(IResourcesService resourcesService, string prefix, Collection<DataProviderInfo> dataProviders)
        {
            foreach (var provider in new ReportingConfiguration(new ConfigurationFileProvider()).DataProviders)
            {
                dataProviders.Add(new DataProviderInfo(provider.InvariantName, provider.AssemblyQualifiedName, provider.AdapterAssemblyQualifiedName));
            }
            DataProvidersFactory = new CachedProviderFactory(dataProviders);
            ResourcesService = resourcesService;
            Prefix = prefix;
        }
    }

}
