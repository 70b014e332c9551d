/*
 * Serves as the shared base for data source smart-panel pages. It holds the edited DataSource,
 * gets optional services from the service provider, and lazily finds the Report through the
 * designer host's root PageReport. While a schema update runs, the page is disabled. The service's
 * start and stop events are moved onto the UI thread with BeginInvoke when a handle exists.
 * Without a handle, the wanted state is recorded in _enabled, and the HandleCreated handler
 * applies it later. Dispose detaches these handlers once and drops cached references.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class DataSourcePageBase : DesignerActionPage
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DataSource _dataSource;
		private Report _report;
		private PropertyDescriptor _propertyDescriptor;
		private readonly IDataSourceSchemaProvider _dataSourceSchemaProvider;
		private readonly IUserMessageProvider _userMessageProvider;
		private readonly IDataSourceSchemaUpdateService _dataSourceSchemaUpdateService;
		private bool _isDisposed;
		private bool _enabled = true;
		/// <summary>
		/// Kept in a field so that the same delegate can be removed in DetachSchemaUpdateEvents.
		/// </summary>
		private EventHandler _handleCreatedAction;

		public DataSourcePageBase(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, string panelName): base(serviceProvider, panelName)
		{
			if(dataSource == null)
			{
				throw new ArgumentNullException("dataSource");
			}

			// Each service may be missing, and the as cast then gives null;
			// AttachSchemaUpdateEvents skips subscribing when there is no update service.
			_dataSourceSchemaProvider = serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
			_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			_dataSourceSchemaUpdateService = ServiceProvider.GetService(typeof(IDataSourceSchemaUpdateService)) as IDataSourceSchemaUpdateService;

			_dataSource = dataSource;
			_handleCreatedAction = (sender, e) =>
			{
				Enabled = _enabled;
			};

			HandleCreated += _handleCreatedAction;

			// Children stack vertically; the manager is registered in ComponentsToDispose so it
			// goes away with the page.
			StackLayoutManager layoutManager = new StackLayoutManager(this, ServiceProvider);
			layoutManager.Direction = StackLayoutDirection.Vertical;
			ComponentsToDispose.Add(layoutManager);

			AttachSchemaUpdateEvents();
		}


		private void AttachSchemaUpdateEvents()
		{
			if (_dataSourceSchemaUpdateService == null)
				return;
			_dataSourceSchemaUpdateService.UpdateStarted += UpdateStartedHandler;
			_dataSourceSchemaUpdateService.UpdateStopped += UpdateStoppedHandler;
		}

		private void DetachSchemaUpdateEvents()
		{
			HandleCreated -= _handleCreatedAction;
			if (_dataSourceSchemaUpdateService == null)
				return;
			_dataSourceSchemaUpdateService.UpdateStarted -= UpdateStartedHandler;
			_dataSourceSchemaUpdateService.UpdateStopped -= UpdateStoppedHandler;
		}

		/// <summary>
		/// Before a handle exists, or while disposing, only the wanted state is stored; the
		/// HandleCreated handler applies it later.
		/// </summary>
		private void UpdateStoppedHandler(object sender, DataSourceSchemaUpdateEventArgs args)
		{
			if (!Disposing && IsHandleCreated)
			{
				BeginInvoke((MethodInvoker) (() =>
				{
					SchemaUpdateStopped();
				}));
			}
			else
			{
				 _enabled = true;
			}
		}

		/// <summary>
		/// Virtual so derived pages can react differently when a schema update starts.
		/// </summary>
		protected virtual void SchemaUpdateStarted()
		{
			Enabled = false;
		}
		private void UpdateStartedHandler(object sender, DataSourceSchemaUpdateEventArgs args)
		{
			if (!Disposing && IsHandleCreated)
			{
				BeginInvoke((MethodInvoker) (() =>
				{
					SchemaUpdateStarted();
				}));
			}
			else
			{
				_enabled = false;
			}
		}

		protected virtual void SchemaUpdateStopped()
		{
			Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls detach handlers and clear caches only once.
			if (!_isDisposed)
			{
				DetachSchemaUpdateEvents();
				_report = null;
				_propertyDescriptor = null;
				_isDisposed = true;
			}
			base.Dispose(disposing);
		}

		public GrapeCity.QuaveRen.PageReportModel.DataSource DataSource
		{
			get
			{
				return _dataSource;
			}
		}

		/// <summary>
		/// Builds a new DataSource carrying the name, connect string, provider, transaction,
		/// integrated security, prompt and reference of the edited one.
		/// </summary>
		public GrapeCity.QuaveRen.PageReportModel.DataSource GetDataSourceClone()
		{
			GrapeCity.QuaveRen.PageReportModel.DataSource result = new GrapeCity.QuaveRen.PageReportModel.DataSource();
			result.Name = this.DataSource.Name;
			result.ConnectionProperties.ConnectString = this.DataSource.ConnectionProperties.ConnectString;
			result.ConnectionProperties.DataProvider = this.DataSource.ConnectionProperties.DataProvider;
			result.Transaction = this.DataSource.Transaction;
			result.ConnectionProperties.IntegratedSecurity = this.DataSource.ConnectionProperties.IntegratedSecurity;
			result.ConnectionProperties.Prompt = this.DataSource.ConnectionProperties.Prompt;
			result.DataSourceReference = this.DataSource.DataSourceReference;
			
			return result;
		}

		/// <summary>
		/// Null when there is no designer host or its root is not a PageReport; a null result is
		/// not cached, so the lookup repeats on the next access.
		/// </summary>
		public Report Report
		{
			get
			{
				if(_report == null)
				{
					_report = GetReport();
				}
				return _report;
			}
		}

		/// <summary>
		/// Descriptor of the Report's DataSources property, looked up once; pages pass it to
		/// ComponentUpdate when they change data sources.
		/// </summary>
		public PropertyDescriptor DataSourcesDescriptor
		{
			get
			{
				if(_propertyDescriptor == null)
				{
					_propertyDescriptor = TypeDescriptor.GetProperties(typeof(Report))["DataSources"];
					Debug.Assert(_propertyDescriptor != null);
				}
				return _propertyDescriptor;
			}
		}

		public IDataSourceSchemaProvider DataSchemaProvider
		{
			get
			{
				return _dataSourceSchemaProvider;
			}
		}

		public IUserMessageProvider UserMessageProvier
		{
			get
			{
				return _userMessageProvider;
			}
		}
		
		private Report GetReport()
		{
			IDesignerHost designerHost = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

			if(designerHost == null)
				return null;

			PageReport pageReport = designerHost.RootComponent as PageReport;

			if(pageReport == null)
				return null;

			return pageReport.Report;
		}
	}
}
