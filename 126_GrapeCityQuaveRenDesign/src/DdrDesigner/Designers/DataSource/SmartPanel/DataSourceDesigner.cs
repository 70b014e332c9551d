/*
 * Wraps a report DataSource for the smart panel, exposing its connection type, provider, name and
 * connection string as properties. The setters write to the model inside ComponentUpdate scopes on
 * the report's DataSources or DataSets property and raise PropertyChanged. The constructor infers
 * the connection type in order: an External connect-string type first, then a non-empty
 * DataSourceReference meaning SharedReference, else Embedded. Setting a connection-string name can
 * cascade into the DataProvider setter when that named string declares a provider. A provider
 * change can in turn clear Transaction for providers on the no-transaction list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourceDesigner : INotifyPropertyChanged
	{
		public enum DataSourceNameValidationResult
		{
			Success = 0,
			InvalidClri = 1,
			ConflictName = 2
		}

		private readonly PageReportModel.DataSource _dataSource;

		private readonly IServiceProvider _serviceProvider;

		private readonly IExpressionContext _expressionContext;

		private readonly PageReportModel.Report _report;

		private readonly IConnectionStringsService _connectionStrings;

		private readonly SmartPanelDataProviderManager _providerManager;

		private readonly bool _isShared;

		private DataSourceConnectionType _dataSourceType;

		private readonly PropertyDescriptor _dataSourcesProperty;

		private PropertyDescriptor _dataSetsProperty;

		public readonly ComponentProperty TransactionProperty;

		/// <summary>
		/// Providers listed here make CanUseTransaction return false.
		/// </summary>
		private static SmartPanelProviderType[] _noTransactionDataProviders = new SmartPanelProviderType[4]
		{
			SmartPanelProviderType.Xml,
			SmartPanelProviderType.Json,
			SmartPanelProviderType.Csv,
			SmartPanelProviderType.Other
		};

		public PageReportModel.DataSource Component => _dataSource;

		public DataSourceConnectionType DataSourceType
		{
			get
			{
				return _dataSourceType;
			}
			set
			{
				if (_dataSourceType == value)
				{
					return;
				}
				// The Site may be null, or the cast may yield null. A using block over null is
				// legal in C#, so the edits then run without a change scope.
				using (_report.Site?.ChangeComponent(_report, _dataSourcesProperty) as ComponentUpdate)
				{
					// Every switch resets the provider to the default and clears the connect
					// string and DataSourceReference. Only the Embedded branch also turns
					// Transaction on.
					_dataSource.ConnectionProperties.DataProvider = _serviceProvider.GetDefaultDataProvider();
					if (value == DataSourceConnectionType.External)
					{
						_dataSource.DataSourceReference = null;
						_dataSource.ConnectionProperties.ConnectString = ExpressionInfo.EmptyString;
						_dataSource.ConnectionProperties.ConnectStringType = ConnectStringType.External;
					}
					else if (value == DataSourceConnectionType.SharedReference)
					{
						_dataSource.DataSourceReference = null;
						_dataSource.ConnectionProperties.ConnectString = ExpressionInfo.EmptyString;
						_dataSource.ConnectionProperties.ConnectStringType = ConnectStringType.Embedded;
					}
					else
					{
						_dataSource.ConnectionProperties.ConnectString = ExpressionInfo.EmptyString;
						_dataSource.ConnectionProperties.ConnectStringType = ConnectStringType.Embedded;
						_dataSource.DataSourceReference = null;
						_dataSource.Transaction = true;
					}
					_dataSourceType = value;
				}
				// CallerMemberName supplies "DataSourceType" as the property name.
				OnPropertyChanged();
			}
		}

		public string DataProvider
		{
			get
			{
				// In External mode, a named connection string that declares a provider overrides
				// the provider stored on the data source.
				if (_dataSourceType == DataSourceConnectionType.External && ConnectionStringSpecifiesDataProvider)
				{
					return ConnectionStringDataProvider;
				}
				return _dataSource.ConnectionProperties.DataProvider;
			}
			set
			{
				if (string.Equals(_dataSource.ConnectionProperties.DataProvider, value))
				{
					return;
				}
				// While the connection string dictates a provider, any different non-null value is
				// ignored, but null still goes through.
				if (_dataSourceType == DataSourceConnectionType.External && ConnectionStringSpecifiesDataProvider && value != null && value != ConnectionStringDataProvider)
				{
					return;
				}
				using (new ComponentUpdate(_report, _dataSourcesProperty))
				{
					_dataSource.ConnectionProperties.DataProvider = value;
					// Outside External mode the connect string is cleared. In External mode it
					// holds a connection-string name, so it is kept.
					if (_dataSourceType != DataSourceConnectionType.External)
					{
						_dataSource.ConnectionProperties.ConnectString = ExpressionInfo.EmptyString;
					}
					// This is the only place the flag is set, and nothing in this class sets it
					// back to false.
					ProviderTypeIsChanged = true;
				}
				// Runs after the update scope closes and forces Transaction off if the new
				// provider cannot use it.
				ResetUseTransaction();
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DataProvider"));
			}
		}

		public bool ProviderTypeIsChanged { get; private set; }

		public string Name
		{
			get
			{
				return _dataSource.Name;
			}
			set
			{
				// This comparison is case-sensitive, so renaming "ds" to "DS" counts as a change.
				if (string.Compare(_dataSource.Name, value) == 0)
				{
					return;
				}
				// Datasets that point at the old name are repointed first, inside a DataSets
				// scope. The data source is renamed afterwards, so the comparison on the next
				// lines still matches against the old name.
				using (new ComponentUpdate(_report, DataSetsProperty))
				{
					foreach (IDataSet dataSet in _report.DataSets)
					{
						if (string.Compare(dataSet.Query.DataSourceName, _dataSource.Name) == 0)
						{
							dataSet.Query.DataSourceName = value;
						}
					}
				}
				_dataSource.Name = value;
			}
		}

		public bool CanUseTransaction
		{
			get
			{
				SmartPanelProviderType[] noTransactionDataProviders = _noTransactionDataProviders;
				foreach (SmartPanelProviderType smartPanelProviderType in noTransactionDataProviders)
				{
					if (smartPanelProviderType == TypeProvider)
					{
						return false;
					}
				}
				return true;
			}
		}

		private SmartPanelProviderType TypeProvider => _providerManager.GetSmartPanelProviderType(_dataSource.ConnectionProperties.DataProvider);

		private PropertyDescriptor DataSetsProperty
		{
			get
			{
				// The DataSets descriptor is looked up once and then cached.
				PropertyDescriptor obj = _dataSetsProperty;
				if (obj == null)
				{
					PropertyDescriptor dataSetsProperty = TypeDescriptor.GetProperties(typeof(PageReportModel.Report))["DataSets"];
					_dataSetsProperty = dataSetsProperty;
					return dataSetsProperty;
				}
				return obj;
			}
		}

		public string ConnectionStringName
		{
			get
			{
				// There are three cases. A plain value is cast directly, and a constant expression
				// is evaluated statically. Anything else is evaluated against the expression
				// context, giving an empty string when the result is null.
				if (!_dataSource.ConnectionProperties.ConnectString.IsExpression)
				{
					return (string)_dataSource.ConnectionProperties.ConnectString;
				}
				if (_dataSource.ConnectionProperties.ConnectString.IsConstant)
				{
					return _dataSource.ConnectionProperties.ConnectString.EvalConstString();
				}
				return _dataSource.ConnectionProperties.ConnectString.Evaluate(_expressionContext)?.ToString() ?? string.Empty;
			}
			set
			{
				// Compares against the evaluated current name, not the raw expression.
				if (ConnectionStringName == value)
				{
					return;
				}
				using (new ComponentUpdate(_report, _dataSourcesProperty))
				{
					_dataSource.ConnectionProperties.ConnectString = (ExpressionInfo)value;
				}
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ConnectionStringName"));
				// If the chosen name declares a provider, the DataProvider setter then runs. That
				// can switch the provider, clear Transaction and raise its own change event.
				if (!string.IsNullOrWhiteSpace(value) && ConnectionStringSpecifiesDataProvider)
				{
					DataProvider = _connectionStrings.GetProviderName(value);
				}
			}
		}

		/// <summary>
		/// Null when the connection-strings service knows no provider for the current name.
		/// </summary>
		private string ConnectionStringDataProvider => _connectionStrings.GetProviderName(ConnectionStringName);

		public bool ConnectionStringSpecifiesDataProvider => ConnectionStringDataProvider != null;

		public IReadOnlyCollection<string> AvailableConnectionStrings => _connectionStrings.ConnectionStringsNames;

		public ComponentProperty NameProperty { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public DataSourceDesigner(PageReportModel.DataSource dataSource, IServiceProvider serviceProvider, PageReportModel.Report report, IConnectionStringsService connectionStrings, bool isShared)
		{
			_dataSource = dataSource;
			_serviceProvider = serviceProvider;
			_report = report;
			_connectionStrings = connectionStrings;
			_isShared = isShared;
			_expressionContext = _serviceProvider.GetService<IExpressionContext>();
			if (_dataSource.ConnectionProperties.ConnectStringType == ConnectStringType.External)
			{
				_dataSourceType = DataSourceConnectionType.External;
			}
			else if (!string.IsNullOrEmpty(_dataSource.DataSourceReference))
			{
				_dataSourceType = DataSourceConnectionType.SharedReference;
			}
			else
			{
				_dataSourceType = DataSourceConnectionType.Embedded;
			}
			_providerManager = SmartPanelDataProviderManager.Create(serviceProvider);
			_dataSourcesProperty = TypeDescriptor.GetProperties(typeof(PageReportModel.Report))["DataSources"];
			// Transaction and Name are exposed as ComponentProperty objects that report their
			// edits as changes to the report's DataSources property.
			TransactionProperty = ComponentProperty.Create(_dataSource, "Transaction");
			TransactionProperty.AddComponentUpdateNotification(report, _dataSourcesProperty);
			NameProperty = ComponentProperty.Create(this, "Name");
			NameProperty.AddComponentUpdateNotification(report, _dataSourcesProperty);
		}

		public DataSourceNameValidationResult ValidateDataSourceName(string name)
		{
			if (!DesignerHelpers.IsValidCLRIdentifier(name))
			{
				return DataSourceNameValidationResult.InvalidClri;
			}
			// Shared data sources skip the conflict check. Otherwise the name is compared
			// case-insensitively under the current culture against every other data source in the
			// report. For example, "Main" conflicts with an existing "main".
			if (!_isShared && _report.DataSources.Any((GrapeCity.QuaveRen.PageReportModel.DataSource dataSourceItem) => (object)dataSourceItem != _dataSource && string.Compare(dataSourceItem.Name, name, ignoreCase: true, CultureInfo.CurrentCulture) == 0))
			{
				return DataSourceNameValidationResult.ConflictName;
			}
			return DataSourceNameValidationResult.Success;
		}

		private void ResetUseTransaction()
		{
			if (!CanUseTransaction)
			{
				_dataSource.Transaction = false;
			}
		}

		public IConnectionBuilder GetConnectionBuilder()
		{
			// Only an Embedded connect string is handed to the builder; any other type gets an
			// empty string.
			string connectionString = ((_dataSource.ConnectionProperties.ConnectStringType == ConnectStringType.Embedded) ? _dataSource.ConnectionProperties.ConnectString : ExpressionInfo.EmptyString);
			return ConnectionBuilderManager.Create(_serviceProvider, connectionString, _dataSource.ConnectionProperties.DataProvider).ConnectionBuilder;
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Returns false and raises nothing when the value is unchanged; otherwise it stores the
		/// value and raises PropertyChanged under the caller's name.
		/// </summary>
		private bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
