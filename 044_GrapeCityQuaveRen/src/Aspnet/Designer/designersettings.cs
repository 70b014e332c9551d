/*
 * Collects designer options before startup: the resource store, the route prefix and the data
 * providers. CreateConfiguration copies them into a DataProviderSetup and fails if no store was
 * chosen.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using GrapeCity.QuaveRen.Aspnet.Designer.Internal;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	public class DesignerSettings
	{
		private IResourcesService _resourcesService;

		/// <summary>
		/// Providers build up across UseDataProviders calls, and duplicates are kept.
		/// </summary>
		private Collection<DataProviderInfo> dataProviders = new Collection<DataProviderInfo>();

		public string Prefix { get; set; } = "/api";

		public bool EnabledDataApi = true;

		/// <summary>
		/// UseFileStore and UseCustomStore both replace _resourcesService, so the last call wins.
		/// </summary>
		public void UseFileStore(DirectoryInfo rootPath, bool useTopDirectoryOnly = true)
		{
			_resourcesService = new FileResourcesService(rootPath, useTopDirectoryOnly);
		}

		public void UseDataProviders(DataProviderInfo[] providers)
		{
			// A null array is ignored, leaving the collected providers unchanged.
			if (providers == null)
				return;

			foreach (var provider in providers)
				dataProviders.Add(provider);
		}

		public void UseCustomStore(IResourcesService resourcesService)
		{
			_resourcesService = resourcesService;
		}

		internal DataProviderSetup CreateConfiguration()
		{
			// A plain Exception is thrown when neither store method was called.
			return new DataProviderSetup(
				_resourcesService ?? throw new Exception("Resources service is not properly configured"),
				Prefix,
				dataProviders);
		}
	}
}
