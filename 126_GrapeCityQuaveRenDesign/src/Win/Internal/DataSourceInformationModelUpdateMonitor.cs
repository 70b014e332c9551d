/*
 * Turns the schema provider's paired started and completed notifications into UpdateStarted and
 * UpdateStopped events. The constructor looks up an IDataSourceSchemaProvider from the service
 * provider and subscribes to its eight events. Schema, parameter and query-validation events pass
 * through a per-data-set counter, so overlapping operations on one data set yield a single
 * start/stop pair. Data source validation events are forwarded directly with no data set. The
 * counters are shared by all handlers under a lock, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal sealed class DataSourceInformationModelUpdateMonitor : IDisposable, IDataSourceInformationModelUpdateMonitor
	{
		#region Fields (5)

		/// <summary>
		/// Provider whose events are subscribed; stays null when the service provider offers none,
		/// and then no events are ever raised.
		/// </summary>
		private IDataSourceSchemaProvider _dataSourceSchemaProvider;

		private bool _isDisposed;

		private readonly IServiceProvider _serviceProvider;

		private readonly object SyncRoot = new object();

        /// <summary>
        /// Number of operations in progress per data set, keyed only by the data set; entries are
        /// never removed, so a finished data set stays at 0.
        /// </summary>
        private readonly Dictionary<IDataSet, int> _updateCounters = new Dictionary<IDataSet, int>();
		#endregion Fields

		#region Constructors (1)

		public DataSourceInformationModelUpdateMonitor(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			
            _serviceProvider = serviceProvider;
            
            // The as cast gives null if the service is missing or of another type; Initialize then
            // attaches nothing instead of throwing.
            var service = _serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
            Initialize(service);
		}

		#endregion Constructors

		#region Events (2)

		public event DataSourceInformationModelUpdateEventHanlder UpdateStarted;

		public event DataSourceInformationModelUpdateEventHanlder UpdateStopped;

		#endregion Events

		#region Methods (18)

		private void OnUpdateStarted(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStarted != null)
			{
				UpdateStarted(this, new DataSourceInformationModelUpdateEventArgs(dataSource, dataSet));
			}
		}

		private void OnUpdateStopped(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStopped != null)
			{
				UpdateStopped(this, new DataSourceInformationModelUpdateEventArgs(dataSource, dataSet));
			}
		}

		#region Private Methods (14)

		private void AttachEvents()
		{
			if (_dataSourceSchemaProvider == null)
			{
				return;
			}

			_dataSourceSchemaProvider.GetSchemaStarted +=
				GetSchemaStartedHandler;
			_dataSourceSchemaProvider.GetSchemaCompleted +=
				GetSchemaCompletedHandler;
			_dataSourceSchemaProvider.GetParametersStarted +=
				GetParametersStartedHandler;
			_dataSourceSchemaProvider.GetParametersCompleted +=
				GetParametersCompletedHandler;
			_dataSourceSchemaProvider.ValidateQueryStarted +=
				ValidateQueryStartedHandler;
			_dataSourceSchemaProvider.ValidateQueryCompleted +=
				ValidateQueryCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceCompleted +=
				ValidateDataSourceCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceStarted +=
				ValidateDataSourceStartedHandler;
		}

		/// <summary>
		/// Data source validation has no data set and skips the counters, so each started and
		/// completed notification is forwarded one to one with a null data set.
		/// </summary>
		private void ValidateDataSourceStartedHandler(object sender,
			DataSourceValidationEventArgs args)
		{
			if (args != null)
			{
				OnUpdateStarted(args.DataSource, null);
			}
		}

		private void ValidateDataSourceCompletedHandler(object sender,
			DataSourceValidationEventArgs args)
		{
			if (args != null)
			{
				OnUpdateStopped(args.DataSource, null);
			}
		}

		#region Private Methods (11)

		/// <summary>
		/// Events lacking args, data source or data set are dropped here and in the other dataset
		/// handlers, so they never touch a counter.
		/// </summary>
		private void GetSchemaCompletedHandler(object sender, DataSetInformationModelUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetSchemaStartedHandler(object sender, DataSetInformationModelUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersCompletedHandler(object sender,
			DataSetParametersUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void ValidateQueryCompletedHandler(object sender, DataSetQueryUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersStartedHandler(object sender,
			DataSetParametersUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		/// <summary>
		/// Raises UpdateStopped only when the last overlapping operation ends; e.g. schema and
		/// parameter loads overlap: starts take the count 0→1 (Started raised) and 1→2, completions
		/// take it 2→1 and 1→0 (Stopped raised).
		/// </summary>
		private void UpdateCompletedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (DecrementCounter(dataSource, dataSet) == 0)
			{
				OnUpdateStopped(dataSource, dataSet);
			}
		}

		/// <summary>
		/// Raises UpdateStarted only for the first operation, when the count goes from 0 to 1.
		/// </summary>
		private void UpdateStartedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (IncrementCounter(dataSource, dataSet) == 1)
			{
				OnUpdateStarted(dataSource, dataSet);
			}
		}

		private void ValidateQueryStartedHandler(object sender, DataSetQueryUpdateEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
			{
				return;
			}

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		/// <summary>
		/// Returns the new count; for a data set with no entry, count keeps its default 0 and is
		/// returned unchanged, so UpdateCompletedHandler still raises UpdateStopped.
		/// </summary>
		private int DecrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				int count;
				if (_updateCounters.TryGetValue(dataSet, out count))
				{
					_updateCounters[dataSet] = --count;
				}

				return count;
			}
		}

		/// <summary>
		/// Adds the entry with count 1 on first use; the lock covers only the counter update, and
		/// the caller raises events after it is released.
		/// </summary>
		private int IncrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				int count;
				if (_updateCounters.TryGetValue(dataSet, out count))
				{
					_updateCounters[dataSet] = ++count;
				}
				else
				{
					_updateCounters.Add(dataSet, ++count);
				}

				return count;
			}
		}

		private void DetachEvents()
		{
			if (_dataSourceSchemaProvider == null)
			{
				return;
			}

			_dataSourceSchemaProvider.GetSchemaStarted -=
				GetSchemaStartedHandler;
			_dataSourceSchemaProvider.GetSchemaCompleted -=
				GetSchemaCompletedHandler;
			_dataSourceSchemaProvider.GetParametersStarted -=
				GetParametersStartedHandler;
			_dataSourceSchemaProvider.GetParametersCompleted -=
				GetParametersCompletedHandler;
			_dataSourceSchemaProvider.ValidateQueryStarted -=
				ValidateQueryStartedHandler;
			_dataSourceSchemaProvider.ValidateQueryCompleted -=
				ValidateQueryCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceCompleted -=
				ValidateDataSourceCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceStarted -=
				ValidateDataSourceStartedHandler;
		}
		#endregion Private Methods

		#endregion Private Methods

		/// <summary>
		/// Unsubscribes only on the first call; later calls just set the flag again.
		/// </summary>
		public void Dispose()
		{
			if (!_isDisposed)
			{
				DetachEvents();
			}

			_isDisposed = true;
		}

		private void Initialize(IDataSourceSchemaProvider dataSourceSchemaProvider)
		{
			// Unhooks any provider held before; at construction none is held, so this does
			// nothing.
			DetachEvents();
			if (dataSourceSchemaProvider == null)
			{
				return;
			}

			_dataSourceSchemaProvider =
				dataSourceSchemaProvider;
			// Counting restarts from empty for the newly attached provider.
			_updateCounters.Clear();
			AttachEvents();
		}

		#endregion Methods
	}
}
