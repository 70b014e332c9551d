/*
 * Turns the schema provider's started and completed notifications into UpdateStarted and
 * UpdateStopped events. The constructor fetches the provider from the service provider and
 * subscribes to its events; Dispose unsubscribes. Schema, parameter and query operations go
 * through a per-data-set counter, so overlapping operations on one data set raise a single
 * UpdateStarted when the first begins and a single UpdateStopped when the count returns to zero.
 * Data source validation skips the counter and raises both events directly with a null data set.
 * The counter is changed under a lock, and the events are raised after the lock is released.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Services.Infrastructure.ReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	/// <summary>
	/// Event arguments for some events from IDataSourceSchemaUpdateService.
	/// </summary>
	internal sealed class DataSourceSchemaUpdateEventArgs
	{
		/// <summary>
		/// Carried unchanged to UpdateStarted and UpdateStopped subscribers.
		/// </summary>
		private readonly DataSource _dataSource;
		private readonly IDataSet _dataSet;

		/// <summary>
		/// dataSet is null when the event comes from data source validation.
		/// </summary>
		public DataSourceSchemaUpdateEventArgs(DataSource dataSource, IDataSet dataSet)
		{
			_dataSource = dataSource;
			_dataSet = dataSet;
		}

		public DataSource DataSource
		{
			get
			{
				return _dataSource;
			}
		}

		public IDataSet DataSet
		{
			get
			{
				return _dataSet;
			}
		}

	}

	/// <summary>
	/// An implementation of the IDataSourceSchemaUpdateService interface.
	/// </summary>
	internal sealed class DataSourceSchemaManager : IDisposable, IDataSourceSchemaUpdateService
	{
		#region Private fields

		/// <summary>
		/// Stays null when no provider service is registered; then no handlers are attached.
		/// </summary>
		private IDataSourceSchemaProvider _dataSourceSchemaProvider;
		/// <summary>
		/// Number of operations in progress for each data set.
		/// </summary>
		private readonly Dictionary<IDataSet, Int32> _updateCounters = new Dictionary<IDataSet, Int32>();
		private readonly IServiceProvider _serviceProvider;
		/// <summary>
		/// Guards _updateCounters in both counter methods.
		/// </summary>
		private readonly Object SyncRoot = new object();

		/// <summary>
		/// Makes repeated Dispose calls detach only once.
		/// </summary>
		private Boolean _isDisposed;
		#endregion
		#region Constructors

		public DataSourceSchemaManager(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			_serviceProvider = serviceProvider;
			// The as cast gives null when the service is missing or has another type; Initialize
			// then attaches nothing.
			var dataSourceSchemaProvider = _serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
			Initialize(dataSourceSchemaProvider);
		}

		#endregion

		#region Public events

		/// <summary>
		/// Occurs when an update of a data source schema is started.
		/// </summary>
		public event DataSourceSchemaUpdateEventHandler UpdateStarted;

		/// <summary>
		/// Occurs when an update of a data source schema is stopped.
		/// </summary>
		public event DataSourceSchemaUpdateEventHandler UpdateStopped;

		#endregion

		#region Private methods

		private void OnUpdateStarted(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStarted != null)
			{
				UpdateStarted(this, new DataSourceSchemaUpdateEventArgs(dataSource, dataSet));
			}
		}

		private void OnUpdateStopped(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStopped != null)
			{
				UpdateStopped(this, new DataSourceSchemaUpdateEventArgs(dataSource, dataSet));
			}
		}

		/// <summary>
		/// Subscribes one handler per provider event; DetachEvents must remove exactly the same
		/// set.
		/// </summary>
		private void AttachEvents()
		{
			if (_dataSourceSchemaProvider == null)
			{
				return;
			}

			_dataSourceSchemaProvider.GetSchemaStarted += GetSchemaStartedHandler;
			_dataSourceSchemaProvider.GetSchemaCompleted += GetSchemaCompletedHandler;

			_dataSourceSchemaProvider.GetParametersStarted += GetParametersStartedHandler;
			_dataSourceSchemaProvider.GetParametersCompleted += GetParametersCompletedHandler;

			_dataSourceSchemaProvider.ValidateQueryStarted += ValidateQueryStartedHandler;
			_dataSourceSchemaProvider.ValidateQueryCompleted += ValidateQueryCompletedHandler;

			_dataSourceSchemaProvider.ValidateDataSourceCompleted += ValidateDataSourceCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceStarted += ValidateDataSourceStartedHandler;
        }

		/// <summary>
		/// Not counted, so each validation start raises UpdateStarted, even if another operation is
		/// already running.
		/// </summary>
		private void ValidateDataSourceStartedHandler(object sender, ValidateDataSourceCompletedEventArgs args)
		{
			if (args != null)
			{
				OnUpdateStarted(args.DataSource, null);
			}
		}

		private void ValidateDataSourceCompletedHandler(object sender, ValidateDataSourceCompletedEventArgs args)
		{
			if (args != null)
			{
				OnUpdateStopped(args.DataSource, null);
			}
		}

		/// <summary>
		/// Each schema, parameter and query handler ignores events that lack a data source or a
		/// data set, because the data set is the counter key.
		/// </summary>
		private void GetSchemaCompletedHandler(object sender, GetSchemaCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetSchemaStartedHandler(object sender, GetSchemaCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}
			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersCompletedHandler(object sender, GetParametersEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}
			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void ValidateQueryCompletedHandler(object sender, ValidateQueryCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}
			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersStartedHandler(object sender, GetParametersEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}
			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		/// <summary>
		/// Example for data set D: starts count 1 (UpdateStarted) and then 2; completions count 1
		/// and then 0, and only the last raises UpdateStopped.
		/// </summary>
		private void UpdateCompletedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (DecrementCounter(dataSource, dataSet) == 0)
			{
				OnUpdateStopped(dataSource, dataSet);
			}
		}

		/// <summary>
		/// Only the transition from 0 to 1 raises UpdateStarted.
		/// </summary>
		private void UpdateStartedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (IncrementCounter(dataSource, dataSet) == 1)
			{
				OnUpdateStarted(dataSource, dataSet);
			}
		}

		private void ValidateQueryStartedHandler(object sender, ValidateQueryCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}
			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		/// <summary>
		/// With no entry, counter keeps its default 0 and is returned, so a completion without a
		/// matching start still raises UpdateStopped. An entry reaching 0 stays in the dictionary,
		/// and the next start raises UpdateStarted again.
		/// </summary>
		private int DecrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				Int32 counter;
				if (_updateCounters.TryGetValue(dataSet, out counter))
				{
					_updateCounters[dataSet] = --counter;
				}
				return counter;
			}
		}

		/// <summary>
		/// A missing key starts from the default 0, so the first start stores and returns 1.
		/// </summary>
		private int IncrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				Int32 counter;
				if (_updateCounters.TryGetValue(dataSet, out counter))
				{
					_updateCounters[dataSet] = ++counter;
				}
				else
				{
					_updateCounters.Add(dataSet, ++counter);
				}
				return counter;
			}
		}

		private void DetachEvents()
		{
			if (_dataSourceSchemaProvider == null)
			{
				return;
			}

			_dataSourceSchemaProvider.GetSchemaStarted -= GetSchemaStartedHandler;
			_dataSourceSchemaProvider.GetSchemaCompleted -= GetSchemaCompletedHandler;

			_dataSourceSchemaProvider.GetParametersStarted -= GetParametersStartedHandler;
			_dataSourceSchemaProvider.GetParametersCompleted -= GetParametersCompletedHandler;

			_dataSourceSchemaProvider.ValidateQueryStarted -= ValidateQueryStartedHandler;
			_dataSourceSchemaProvider.ValidateQueryCompleted -= ValidateQueryCompletedHandler;

			_dataSourceSchemaProvider.ValidateDataSourceCompleted -= ValidateDataSourceCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceStarted -= ValidateDataSourceStartedHandler;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			if(!_isDisposed)
			{
				DetachEvents();
			}
			_isDisposed = true;
		}

		/// <summary>
		/// Detaches from any earlier provider before switching. A null provider returns early and
		/// leaves the field and counters as they were. A new provider clears the counters and then
		/// gets subscribed.
		/// </summary>
		private void Initialize(IDataSourceSchemaProvider dataSourceSchemaProvider)
		{
			DetachEvents();
			if (dataSourceSchemaProvider == null)
			{
				return;
			}
			_dataSourceSchemaProvider = dataSourceSchemaProvider;
			_updateCounters.Clear();
			AttachEvents();
		}
		#endregion
	}

}
