/*
 * Works out which named connection strings the data source editor can offer, and which provider
 * invariant name each one uses. The constructor picks a configuration manager and maps each
 * installed provider factory to its type's assembly qualified name. It also copies the package
 * service's connection string settings, if that service exists. Without a package service the code
 * is in runtime mode and reads names and providers from ConnectionStringNames instead. Reading
 * ConnectionStringsNames fills a per-instance alias cache, and GetProviderName checks that cache
 * first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.ReportsCore.Data;
using IReportingConfiguration = GrapeCity.QuaveRen.Configuration.IConfigurationProvider;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class ConnectionStringsService : IConnectionStringsService
	{
		private readonly IServiceProvider _provider;

		private IConfigurationManager _reportingConfiguration { get; }

		/// <summary>
		/// Alias connection string name to provider name
		/// </summary>
		private readonly Dictionary<string, string> _providersRenamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private IList<ConnectionStringSettings> _connectionStringsSettings { get; }

		/// <summary>
		/// Invariant of available provider => Assembly Qualified Name
		/// </summary>
		private readonly Dictionary<string, string> _availableProviderFactoriesNames = new Dictionary<string, string>();
		private List<string> _connectionStringsNames = new List<string>();

		private ConnectionStringsService(IServiceProvider serviceProvider)
		{
			// Prefers a registered configuration manager; otherwise wraps a registered
			// configuration provider, or a default one, in ReportingConfiguration.
			_reportingConfiguration = serviceProvider.GetService(typeof(IConfigurationManager)) as IConfigurationManager ??
									new ReportingConfiguration((serviceProvider.GetService(typeof(IReportingConfiguration)) as IReportingConfiguration) ??
																  new DefaultConfigurationProvider());
			foreach (DataRow factory in DbProviderFactories.GetFactoryClasses().Rows)
			{
				var invariantName = (string)factory["InvariantName"];
				// A listed factory that fails to load is skipped, so the map holds only factories
				// that could be created.
				try
				{
					var providerFactory = DbProviderFactories.GetFactory(invariantName);
					_availableProviderFactoriesNames[invariantName] = providerFactory.GetType().AssemblyQualifiedName;
				}
				catch { }
			}

			var packageService = serviceProvider.GetService(typeof(IPackageService)) as IPackageService;
			_provider = serviceProvider;
			_connectionStringsSettings = (packageService?.GetConnectionStringSettings()) ?? new List<ConnectionStringSettings>();
			foreach (var connectionStringsSetting in _connectionStringsSettings)
				_connectionStringsNames.Add(connectionStringsSetting.Name);
		}

		private bool IsRuntimeMode()
		{
			return _provider.GetService(typeof(IPackageService)) as IPackageService == null;
		}

		/// <summary>
		/// Builds a new service on every call, so the alias cache is not shared between callers.
		/// </summary>
		public static ConnectionStringsService Instance(IServiceProvider serviceProvider)
		{
			return new ConnectionStringsService(serviceProvider);
		}

		public IReadOnlyCollection<string> ConnectionStringsNames
		{
			get
			{
				// Names with no provider are kept. A name is dropped if its provider has no
				// installed factory, or if that factory matches no configured data provider by
				// assembly qualified name. For example, name Sales with provider P, whose factory
				// type equals the type of configured provider Q, is kept and cached as Sales to Q.
				var connectionStringsNames = IsRuntimeMode() ? ConnectionStringNames.AllNames : _connectionStringsNames;
				var list = new List<string>(connectionStringsNames.Count());

				foreach (var connectionStringsName in connectionStringsNames)
				{
					if (_providersRenamed.ContainsKey(connectionStringsName))
					{
						list.Add(connectionStringsName);
						continue;
					}

					var invariant = GetProviderName(connectionStringsName);
					if (string.IsNullOrEmpty(invariant))
					{
						list.Add(connectionStringsName);
						continue;
					}

					if (!_availableProviderFactoriesNames.ContainsKey(invariant))
						continue;

					var assemblyInfo = _availableProviderFactoriesNames[invariant];
					var providerInfo =
						_reportingConfiguration.DataProviders.FirstOrDefault(dp =>
							dp.AssemblyQualifiedName == assemblyInfo);
					// FirstOrDefault gives the default value when no configured provider matches,
					// and that is how a miss is detected.
					if (providerInfo.Equals(default(DataProviderInfo)))
						continue;

					// After this, GetProviderName returns the configured invariant name for this
					// name and skips its other lookups.
					_providersRenamed[connectionStringsName] = providerInfo.InvariantName;
					list.Add(connectionStringsName);
				}

				return list;
			}
		}

		public string GetProviderName(string connectionStringName)
		{
			// The loop runs once; break jumps to the shared null return for a null or empty name.
			do
			{
				if (string.IsNullOrEmpty(connectionStringName))
					break;

				if (_providersRenamed.ContainsKey(connectionStringName))
				{
					return _providersRenamed[connectionStringName];
				}

				if (!IsRuntimeMode())
				{
					// An unknown name gives null. A known name whose provider matches no
					// configured invariant name, ignoring case, falls back to its stored provider
					// name.
					var connectionString =
						_connectionStringsSettings.FirstOrDefault(x => x.Name == connectionStringName);
					if (connectionString == null)
						return null;

					var foundProvider =
						_reportingConfiguration.DataProviders.FirstOrDefault(dp =>
							string.Compare(dp.InvariantName, connectionString.ProviderName, StringComparison.OrdinalIgnoreCase) == 0);

					var invariant = string.IsNullOrEmpty(foundProvider.InvariantName)
										? connectionString.ProviderName
										: foundProvider.InvariantName;
					return invariant;
				}

				return ConnectionStringNames.GetProviderName(connectionStringName);
			} while (false);

			return null;
		}
	}
}
