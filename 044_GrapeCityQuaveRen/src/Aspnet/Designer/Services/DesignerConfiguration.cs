/*
 * Bundles the resources service, the URL prefix and a data provider factory for the designer
 * handlers.
 */
using GrapeCity.QuaveRen.Aspnet.Designer.Implementation;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.BI.Data.DataProviders;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Services
{
	class DesignerConfiguration
	{
		internal readonly IDataProvidersFactory DataProvidersFactory;
		internal readonly IResourcesService ResourcesService;
		internal readonly string Prefix;

		internal DesignerConfiguration(IResourcesService resourcesService, string prefix, Collection<DataProviderInfo> dataProviders)
		{
			var providers = new ReportingConfiguration(new WebConfigurationProvider());
			// Providers from the configuration file are appended to the caller's collection, which
			// is changed in place. The factory takes the first entry with a matching invariant
			// name, so the caller's own entries win over duplicates.
			foreach (var p in providers.DataProviders)
			{
				dataProviders.Add(new DataProviderInfo(p.InvariantName, p.AssemblyQualifiedName, p.AdapterAssemblyQualifiedName));
			}
			DataProvidersFactory = new CustomDataProvidersFactory(dataProviders);
			ResourcesService = resourcesService;
			Prefix = prefix;
		}
	}
}
