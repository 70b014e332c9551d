/*
 * Tracks whether a data source's connection string is chosen from configuration or entered
 * manually. Two commands switch IsConnectionStringFromConfig, which starts out equal to whether
 * the settings allow configuration strings. The list of configured connection strings comes from
 * the package service on first read and is cached.
 */
using System.Collections.Generic;
using System.Configuration;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class ConnectionSourceViewModel<T> : ActiveModel where T : DataSourceViewModelBase
	{
		private bool _isConnectionStringFromConfig;
		private IList<ConnectionStringSettings> _settings;
		private string _connectionName;
		private IPackageService _packageService;

		public ConnectionSourceViewModel(T dataSourceViewModel, IPackageService packageService, bool settingsAllowsStringsFromConfig)
		{
			DataSourceViewModel = dataSourceViewModel;
			SettingsAllowsStringsFromConfig = settingsAllowsStringsFromConfig;
			_packageService = packageService;
			InitCommand();
			// The starting mode follows the setting, so choosing from configuration is the default
			// only when it is allowed.
			IsConnectionStringFromConfig = settingsAllowsStringsFromConfig;
		}

		private void InitCommand()
		{
			this.SelectExist = new DelegateCommand(() => IsConnectionStringFromConfig = true);
			this.SelectManually = new DelegateCommand(() => IsConnectionStringFromConfig = false);
		}

		public T DataSourceViewModel { get; }

		public IDelegateCommand SelectExist { get; private set; }

		public IDelegateCommand SelectManually { get; private set; }

		public bool IsConnectionStringFromConfig
		{
			get => _isConnectionStringFromConfig;
			set => SetProperty(ref _isConnectionStringFromConfig, value);
		}

		public bool SettingsAllowsStringsFromConfig { get; }

		/// <summary>
		/// The list is filled on first access and then reused, so later changes in the package
		/// service are not picked up.
		/// </summary>
		public IList<ConnectionStringSettings> ConnectionStrings => _settings ?? (_settings = GetConnectionStringSettings());

		public string ConnectionName
		{
			get => _connectionName;
			set => SetProperty(() => this.ConnectionName, ref _connectionName, value);
		}

		private IList<ConnectionStringSettings> GetConnectionStringSettings()
		{
			// With no package service or a null result, an empty list is returned, so
			// ConnectionStrings is never null.
			return _packageService?.GetConnectionStringSettings()  ?? new List<ConnectionStringSettings>();
		}
	}
}
