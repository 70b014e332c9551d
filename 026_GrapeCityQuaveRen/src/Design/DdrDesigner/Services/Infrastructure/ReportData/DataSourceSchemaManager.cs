/*
 * Turns the schema provider's paired started/completed notifications into this class's
 * UpdateStarted and UpdateStopped events. The constructor fetches the provider from the service
 * provider and calls Initialize, which subscribes to its eight events. Schema, parameter and
 * query-validation notifications are counted per data set under a lock, so UpdateStarted fires
 * when a data set's count goes from 0 to 1 and UpdateStopped when a decrement returns 0. Data
 * source validation notifications skip the counters and are forwarded with a null data set.
 * Dispose unsubscribes once.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider;
using GrapeCity.QuaveRen.PageReportModel;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	/// <summary>
	/// It`s recommended to handle events for updates that could happen.
	/// </summary>
	internal sealed class DataSourceSchemaManager : IDisposable, IDataSourceSchemaUpdateService
	{
		/// <summary>
		/// Stays null when the service provider returns no provider, and then no events are ever
		/// subscribed.
		/// </summary>
		private IDataSourceSchemaProvider _dataSourceSchemaProvider = null;
		private bool _isDisposed = false;
		private readonly IServiceProvider _serviceProvider;
		public event DataSourceSchemaUpdateEventHandler UpdateStarted;
		public event DataSourceSchemaUpdateEventHandler UpdateStopped;
		private readonly object SyncRoot = new object();
		/// <summary>
		/// Number of outstanding operations per data set. The key is the data set alone, so the
		/// data source argument does not change any count.
		/// </summary>
		private readonly Dictionary<IDataSet, int> _updateCounters = new Dictionary<IDataSet, int>();

		public DataSourceSchemaManager(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			_serviceProvider = serviceProvider;

			// The `as` cast yields null if the service is missing or of another type, and
			// Initialize then returns without subscribing.
			IDataSourceSchemaProvider dsSchemaProvider = _serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
			Initialize(dsSchemaProvider);
		}

		private void OnUpdateStarted(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStarted != null)
				UpdateStarted(this, new DataSourceSchemaUpdateEventArgs(dataSource, dataSet));
		}
		private void OnUpdateStopped(DataSource dataSource, IDataSet dataSet)
		{
			if (UpdateStopped != null)
				UpdateStopped(this, new DataSourceSchemaUpdateEventArgs(dataSource, dataSet));
		}

		private void AttachEvents()
		{
			if (_dataSourceSchemaProvider == null)
				return;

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
		/// Data source validation is not counted, so each overlapping validation raises its own
		/// UpdateStarted, with a null data set.
		/// </summary>
		private void ValidateDataSourceStartedHandler(object sender, ValidateDataSourceCompletedEventArgs args)
		{
			if (args == null)
				return;
			OnUpdateStarted(args.DataSource, null);
		}

		private void ValidateDataSourceCompletedHandler(object sender, ValidateDataSourceCompletedEventArgs args)
		{
			if (args != null)
				OnUpdateStopped(args.DataSource, null);
		}

		private void GetSchemaCompletedHandler(object sender, GetSchemaCompletedEventArgs args)
		{
			// Arguments missing the data source or the data set are dropped before counting, so
			// they neither raise events nor change any count.
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetSchemaStartedHandler(object sender, GetSchemaCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersCompletedHandler(object sender, GetParametersEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void ValidateQueryCompletedHandler(object sender, ValidateQueryCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateCompletedHandler(args.DataSource, args.DataSet);
		}

		private void GetParametersStartedHandler(object sender, GetParametersEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}
		/// <summary>
		/// Two overlapping schema requests on one data set, for example: started gives 1 and
		/// raises, started gives 2, completed gives 1, and completed gives 0 and raises
		/// UpdateStopped.
		/// </summary>
		private void UpdateCompletedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (DecrementCounter(dataSource, dataSet) == 0)
				OnUpdateStopped(dataSource, dataSet);
		}

		private void UpdateStartedHandler(DataSource dataSource, IDataSet dataSet)
		{
			if (IncrementCounter(dataSource, dataSet) == 1)
				OnUpdateStarted(dataSource, dataSet);
		}

		private void ValidateQueryStartedHandler(object sender, ValidateQueryCompletedEventArgs args)
		{
			if (args == null || args.DataSource == null || args.DataSet == null)
				return;

			UpdateStartedHandler(args.DataSource, args.DataSet);
		}

		private int DecrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			// The provider's async methods raise completions on thread-pool tasks, so counter
			// updates can race with handlers on the caller's thread.
			lock (SyncRoot)
			{
				int res;
				// For a data set with no entry, res stays 0 and nothing is stored, so a completion
				// without a recorded start still returns 0 and raises UpdateStopped.
				if (_updateCounters.TryGetValue(dataSet, out res))
					_updateCounters[dataSet] = --res;
				return res;
			}
		}
		private int IncrementCounter(DataSource dataSource, IDataSet dataSet)
		{
			lock (SyncRoot)
			{
				int res;
				// A first start adds the entry with 1, because ++ runs on the default 0 left by
				// TryGetValue.
				if (_updateCounters.TryGetValue(dataSet, out res))
					_updateCounters[dataSet] = ++res;
				else
					_updateCounters.Add(dataSet, ++res);
				return res;
			}
		}

		private void DetachEvents()
		{
			if (_dataSourceSchemaProvider == null)
				return;

			_dataSourceSchemaProvider.GetSchemaStarted -= GetSchemaStartedHandler;
			_dataSourceSchemaProvider.GetSchemaCompleted -= GetSchemaCompletedHandler;

			_dataSourceSchemaProvider.GetParametersStarted -= GetParametersStartedHandler;
			_dataSourceSchemaProvider.GetParametersCompleted -= GetParametersCompletedHandler;

			_dataSourceSchemaProvider.ValidateQueryStarted -= ValidateQueryStartedHandler;
			_dataSourceSchemaProvider.ValidateQueryCompleted -= ValidateQueryCompletedHandler;

			_dataSourceSchemaProvider.ValidateDataSourceCompleted -= ValidateDataSourceCompletedHandler;
			_dataSourceSchemaProvider.ValidateDataSourceStarted -= ValidateDataSourceStartedHandler;
		}

		public void Dispose()
		{
			// The flag makes a second Dispose call skip DetachEvents.
			if (!_isDisposed)
				DetachEvents();
			_isDisposed = true;
		}

		private void Initialize(IDataSourceSchemaProvider dataSourceSchemaProvider)
		{
			// Unsubscribes from any current provider before replacing it, so its events stop
			// reaching these handlers.
			DetachEvents();

			// A null provider returns here, after the old one was unsubscribed, so the old
			// provider stays stored with no handlers attached.
			if (dataSourceSchemaProvider == null)
				return;

			_dataSourceSchemaProvider = dataSourceSchemaProvider;
			// Counts from the previous provider are dropped, so the new provider starts from zero.
			_updateCounters.Clear();

			AttachEvents();
		}
	}
}
