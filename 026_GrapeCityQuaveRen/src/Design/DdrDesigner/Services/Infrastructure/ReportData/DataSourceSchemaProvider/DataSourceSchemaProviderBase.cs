/*
 * Base for schema providers: subclasses supply query execution, query and data source validation,
 * schema and parameter retrieval. Public overloads that take a data set wrap each operation in a
 * Started and a Completed event. Synchronous forms raise both events on the caller's thread. The
 * async void forms raise Started on the caller's thread, then run the work and Completed inside
 * Task.Run. Only the two validation completions are sent through the result's invoker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;
using CommandBehavior = System.Data.CommandBehavior;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using DataTable = GrapeCity.QuaveRen.Extensibility.Data.DataTable;
using IDataParameter = GrapeCity.QuaveRen.Extensibility.Data.IDataParameter;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.DataSourceSchemaProvider
{
	internal abstract class DataSourceSchemaProviderBase : IDataSourceSchemaProvider
	{
		protected abstract DataTable Execute(DataSource dataSource, Credentials credentials, Query query, CommandBehavior commandBehavior, int previewLimit);
		protected abstract QueryValidation ValidateQuery(DataSource dataSource, Query query, Credentials credentials, ISynchronizeInvoke invoker);
		protected abstract DataSourceValidation ValidateDataSource(DataSource dataSource, Credentials credentials, ISynchronizeInvoke invoker);

		/// <summary>
		/// Runs the query with SingleResult and the caller's preview limit.
		/// </summary>
		public virtual DataTable Execute(DataSource dataSource, Credentials credentials, Query query, int previewLimit)
		{
			return Execute(dataSource, credentials, query, CommandBehavior.SingleResult, previewLimit);
		}

		/// <summary>
		/// Runs the query with SingleRow and a preview limit of 0.
		/// </summary>
		public virtual DataTable Validate(DataSource dataSource, Credentials credentials, Query query)
		{
			return Execute(dataSource, credentials, query, CommandBehavior.SingleRow, 0);
		}

		public event ValidateQueryCompletedEventHandler ValidateQueryStarted;
		public event ValidateQueryCompletedEventHandler ValidateQueryCompleted;
		/// <summary>
		/// Started is raised before the check and Completed after it, so if the check throws,
		/// ValidateQueryCompleted is not raised. dataSet must be non-null, because its Query is
		/// read only after Started has been raised.
		/// </summary>
		public virtual QueryValidation ValidateQuery(DataSource dataSource, IDataSet dataSet, Credentials credentials)
		{
			OnValidateQueryStarted(dataSource, dataSet);
			var result = ValidateQuery(dataSource, dataSet.Query, credentials);
			OnValidateQueryCompleted(dataSource, dataSet, result);
			return result;
		}
		public virtual QueryValidation ValidateQuery(DataSource dataSource, Query query, Credentials credentials)
		{
			return ValidateQuery(dataSource, query, credentials, null);
		}
		/// <summary>
		/// The caller regains control at the await; exceptions thrown inside the task are not
		/// returned to it, because the method is async void.
		/// </summary>
		public virtual async void ValidateQueryAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker)
		{
			OnValidateQueryStarted(dataSource, dataSet);
			await Task.Run(() =>
												{
													var res = ValidateQuery(dataSource, dataSet.Query, credentials, invoker);
													OnValidateQueryCompleted(dataSource, dataSet, res);
												});
		}

		private void OnValidateQueryStarted(DataSource dataSource, IDataSet dataSet)
		{
			if (ValidateQueryStarted == null)
				return;
			// No result exists yet, so the Started arguments carry a default QueryValidation.
			var args = new ValidateQueryCompletedEventArgs(dataSource, dataSet, default(QueryValidation));
			ValidateQueryStarted(this, args);
		}

		private void OnValidateQueryCompleted(DataSource dataSource, IDataSet dataSet, QueryValidation result)
		{
			if (ValidateQueryCompleted == null)
				return;
			var args = new ValidateQueryCompletedEventArgs(dataSource, dataSet, result);
			// When the result carries an invoker, Invoke runs the handlers synchronously on that
			// invoker's thread whether or not InvokeRequired is true. Otherwise they run on the
			// current thread, which is the task's thread in the async path.
			if (result.Invoker != null)
				result.Invoker.Invoke(ValidateQueryCompleted, new object[] { this, args });
			else
				ValidateQueryCompleted(this, args);
		}

		public event ValidateDataSourceCompletedEventHandler ValidateDataSourceStarted;
		public event ValidateDataSourceCompletedEventHandler ValidateDataSourceCompleted;
		public virtual DataSourceValidation ValidateDataSource(DataSource dataSource, Credentials credentials)
		{
			return ValidateDataSource(dataSource, credentials, null);
		}
		public virtual async void ValidateDataSourceAsync(DataSource dataSource, Credentials credentials, ISynchronizeInvoke invoker)
		{
			OnValidateDataSourceStarted(dataSource);
			await Task.Run(() =>
												{
													var res = ValidateDataSource(dataSource, credentials, invoker);
													OnValidateDataSourceCompleted(dataSource, res);
												});
		}
		private void OnValidateDataSourceStarted(DataSource dataSource)
		{
			ValidateDataSourceStarted?.Invoke(this, new ValidateDataSourceCompletedEventArgs(dataSource, default(DataSourceValidation)));
		}
		private void OnValidateDataSourceCompleted(DataSource dataSource, DataSourceValidation result)
		{
			if (ValidateDataSourceCompleted == null)
				return;
			var args = new ValidateDataSourceCompletedEventArgs(dataSource, result);
			// Marshals only when the invoker reports InvokeRequired, and otherwise calls the
			// handlers directly on the current thread.
			if (result.Invoker != null && result.Invoker.InvokeRequired)
			{
				result.Invoker.Invoke(ValidateDataSourceCompleted, new object[] { this, args });
			}
			else
			{
				ValidateDataSourceCompleted(this, args);
			}
		}

		public event GetSchemaCompletedEventHandler GetSchemaStarted;
		public event GetSchemaCompletedEventHandler GetSchemaCompleted;
		public virtual ISchemaView GetSchema(DataSource dataSource, IDataSet dataSet, Credentials credentials)
		{
			OnGetSchemaStarted(dataSource, dataSet);
			var view = GetSchema(dataSource, dataSet.Query, credentials);
			OnGetSchemaCompleted(view, dataSource, dataSet);
			return view;
		}
		public virtual async void GetSchemaAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker)
		{
			OnGetSchemaStarted(dataSource, dataSet);
			// Both the schema retrieval and GetSchemaCompleted run on the task's thread, with no
			// marshalling through the invoker.
			await Task.Run(() =>
												{
													var view = GetSchema(dataSource, dataSet.Query, credentials);
													OnGetSchemaCompleted(view, dataSource, dataSet);
												});
		}
		private void OnGetSchemaStarted(DataSource dataSource, IDataSet dataSet)
		{
			GetSchemaStarted?.Invoke(this, new GetSchemaCompletedEventArgs(null, dataSource, dataSet));
		}
		private void OnGetSchemaCompleted(ISchemaView view, DataSource dataSource, IDataSet dataSet)
		{
			GetSchemaCompleted?.Invoke(this, new GetSchemaCompletedEventArgs(view, dataSource, dataSet));
		}
		/// <summary>
		/// Schema for the whole data source; it raises no Started or Completed event.
		/// </summary>
		public abstract DataSchema GetSchema(DataSource dataSource, Credentials credentials);

		public event GetParametersEventHandler GetParametersStarted;
		public event GetParametersEventHandler GetParametersCompleted;
		public virtual ICollection<IDataParameter> GetParameters(DataSource dataSource, IDataSet dataSet, Credentials credentials)
		{
			OnGetParametersStarted(dataSource, dataSet);
			var parameters = GetParameters(dataSource, dataSet.Query, credentials);
			OnGetParametersCompleted(dataSource, dataSet, parameters);
			return parameters;
		}
		public virtual async void GetParametersAsync(DataSource dataSource, IDataSet dataSet, Credentials credentials, ISynchronizeInvoke invoker)
		{
			OnGetParametersStarted(dataSource, dataSet);
			await Task.Run(() =>
												{
													var parameters = GetParameters(dataSource, dataSet.Query, credentials);
													OnGetParametersCompleted(dataSource, dataSet, parameters);
												});
		}
		private void OnGetParametersStarted(DataSource dataSource, IDataSet dataSet)
		{
			if (GetParametersStarted == null)
				return;
			// The Started arguments carry null parameters, because none have been retrieved yet.
			var args = new GetParametersEventArgs(dataSource, dataSet, null);
			GetParametersStarted(this, args);
		}
		private void OnGetParametersCompleted(DataSource dataSource, IDataSet dataSet, ICollection<IDataParameter> parameters)
		{
			if (GetParametersCompleted == null)
				return;
			var args = new GetParametersEventArgs(dataSource, dataSet, parameters);
			GetParametersCompleted(this, args);
		}
		public abstract ISchemaView GetSchema(DataSource dataSource, Query query, Credentials credentials);
		public abstract ICollection<IDataParameter> GetParameters(DataSource dataSource, Query query, Credentials credentials);

		public abstract DataProviderInfo[] AvailableDataProviders { get; }

		/// <summary>
		/// Read-only view over the given field array. ReadOnlyCollection wraps the array rather
		/// than copying it, so later writes to that array show through Fields.
		/// </summary>
		protected sealed class SchemaView : ISchemaView
		{
			public ReadOnlyCollection<ISchemaField> Fields { get; private set; }

			public SchemaView(ISchemaField[] fields)
			{
				Fields = new ReadOnlyCollection<ISchemaField>(fields);
			}
		}

		/// <summary>
		/// Name and type of one schema field, fixed once constructed.
		/// </summary>
		protected sealed class SchemaField : ISchemaField
		{
			public string Name { get; private set; }
			public Type DataType { get; private set; }

			public SchemaField(string name, Type dataType)
			{
				Name = name;
				DataType = dataType;
			}
		}
	}
}
