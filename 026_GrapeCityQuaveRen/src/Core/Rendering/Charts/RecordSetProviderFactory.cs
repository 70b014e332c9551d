/*
 * Builds, for each report, two lazy accessors: one turns a data set key into a RecordSet, and one
 * returns an aggregate provider for a data set name. Both accessors get their commands from a
 * builder that resolves shared data sets and shared data sources and can supply prompted
 * credentials. Record buffers from commands judged cacheable go into one dictionary, which every
 * report handled by the same factory shares. Each record set also registers a finalizer that
 * buffers all of its records.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataProcessing.RecordSetProvider;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using TextProvidersBase = GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine;
using Report = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report;
using GrapeCity.Enterprise.Data.Expressions;
using DataSetCommandBuilder = GrapeCity.QuaveRen.Rendering.BuildCommandFn;
using Action = System.Action;
using DataSourceTools = GrapeCity.QuaveRen.Rendering.Tools.DataSourceTools;
using Field = GrapeCity.QuaveRen.PageReportModel.Field;
using DataParameter = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
#pragma warning disable SL2303
	internal static class RecordSetProviderFactory
#pragma warning restore SL2303
	{
		/// <summary>
		/// Returns a function rather than a provider so that the cache created below lives across
		/// reports, while each call builds its own command builder, data set lookup and memoized
		/// accessors.
		/// </summary>
		internal static Func<Report, IExpressionContext, Tuple<Func<RecordSetKey, RecordSet>, Func<string, IAggregateDataProvider>>> CreateRecordSetProvider(
			Func<Report, IDataSet[]> getDataSets, IList<Action> finalizers, Func<string, IExpressionContext, DataSetCommandBuilder> makeCommandBuilder, CancellationToken token)
		{
			ConcurrentDictionary<string, IBuffer<Record>>
				recordSetsCache = new ConcurrentDictionary<string, IBuffer<Record>>();

			return (def,expressionContext) =>
			{
				var commandBuilder = makeCommandBuilder(def.Name,expressionContext);

				// Names are matched case-insensitively, so two data sets whose names differ only
				// in case make ToDictionary throw.
				var dsByName = getDataSets(def).ToDictionary(t => t.Name, t => t, StringComparer.OrdinalIgnoreCase);

				// lazy memoized (cached) record sets
				// for each name...
				Func<RecordSetKey, RecordSet> recordSetAccessor =
					CreateRecordSetAccessor(dsByName, finalizers, commandBuilder, expressionContext, token, recordSetsCache)
					.Memoize();

				Func<string, IAggregateDataProvider>
					aggregateDataProviderAccessor = CreateAggregateProviderAccessor(dsByName, commandBuilder).Memoize();

				return new Tuple<Func<RecordSetKey, RecordSet>, Func<string, IAggregateDataProvider>>(recordSetAccessor, aggregateDataProviderAccessor);
			};
		}

		private static Func<RecordSetKey, RecordSet> CreateRecordSetAccessor(
			IDictionary<string, IDataSet> reportDataSets, IList<Action> finalizers, DataSetCommandBuilder buildCommandFn,
			IExpressionContext expressionContext, CancellationToken token, IDictionary<string,IBuffer<Record>> recordSetsCache)
		{
			return key =>
			{
				// An unknown data set name yields null here, whereas the aggregate accessor
				// indexes its dictionary directly and throws KeyNotFoundException.
				if(!reportDataSets.TryGetValue(key.Name, out var ds))
					return null;
				return CreateRecordSet(finalizers, buildCommandFn, key.Parameters, ds, expressionContext, token, recordSetsCache);
			};
		}

		/// <summary>
		/// simplest heuristics if the records of the command can be cached.
		/// </summary>
		private static bool CanCacheRecords(IDbCommand command, Collection<Field> fields)
		{
			// A command that does not implement IExDbCommand is cacheable only if its runtime
			// type's short name, ignoring namespace, is one of KnownCommandTypeNames.
			var exCommand = command as IExDbCommand;
			if(exCommand == null && !KnownCommandTypeNames.Contains(command.GetType().Name))
				return false;

			if(exCommand != null && !exCommand.CanBeCached)
				return false;

			// TextDbCommand parameters are not read, and a NotSupportedException leaves pars null;
			// both cases count as having no parameters.
			var pars = default(IDataParameterCollection);
			if(!(command is TextProvidersBase.TextDbCommand))
				try
				{
					pars = command.Parameters;
				}
				catch(NotSupportedException) { }

			// Any parameter rules out caching, because GetCacheKey does not include parameter
			// values.
			if(pars?.Count > 0)
				return false;

			// Any field whose Value differs from ExpressionInfo.EmptyString also rules out
			// caching.
			if(fields.Where(f => f.Value != ExpressionInfo.EmptyString).FirstOrDefault() != null)
				return false;

			return true;
		}

		private static readonly string[] KnownCommandTypeNames = {
			"SqlCommand", "OdbcCommand", "OleDbCommand"
		};

		private static string GetCacheKey(IDbCommand command, Collection<Field> fields)
		{
			// XOR makes the hash independent of field order, so fields A,B and B,A give the same
			// key, and two fields with equal names cancel each other out.
			int h = 0;
			foreach(var f in fields)
				h ^= f.Name.GetHashCode();
			// Requires a non-null Connection; the key has the form connection string, then "/",
			// the command text, "/", and the combined hash.
			return command.Connection.ConnectionString + "/" 
				+ command.CommandText + "/" 
				+ h.ToString();
		}

		private static IBuffer<Record> GetRecords(IDbCommand command, Collection<Field> fields, IExpressionContext expressionContext, CancellationToken token,
			IDictionary<string, IBuffer<Record>> recordSetsCache)
		{
			bool isCached = CanCacheRecords(command, fields);

			if(!isCached)
				return RecordsAdapter.FromDbCommand(command, fields, expressionContext, token);

			var key = GetCacheKey(command, fields);
			// On a miss, the buffer is built and stored, so later calls with the same key reuse it
			// instead of running the command again.
			if(recordSetsCache.TryGetValue(key, out var records))
				return records;

			records = RecordsAdapter.FromDbCommand(command, fields, expressionContext, token);

			recordSetsCache[key] = records;
			return records;
		}

		internal static RecordSet CreateRecordSet(
			IList<Action> finalizers, DataSetCommandBuilder buildCommandFn, DataParameter[] parameters, IDataSet dataSet,
			IExpressionContext expressionContext, CancellationToken token, IDictionary<string, IBuffer<Record>> recordSetsCache)
		{
			IBuffer<Record> records = null;
			// The data source argument is passed as null; the builder finds the data source
			// through the data set's query.
			DbCommand cmd = buildCommandFn(dataSet, null, parameters);
			records = GetRecords(cmd, dataSet.Fields, expressionContext, token, recordSetsCache);
			// The finalizer buffers every record later, even for a record set that only partly
			// read its records.
			if(records != null && finalizers != null)
				finalizers.Add(() => records.BufferizeAll());

			// Reading the first record makes the command run now rather than on first use by a
			// caller.
			var _ = records.FirstOrDefault();

			// The aggregate provider is looked up only when requested, reusing this record set's
			// command.
			return new RecordSet(records, () => GetAggregateProvider(cmd));
		}

		private static Func<string, IAggregateDataProvider> CreateAggregateProviderAccessor(IDictionary<string, IDataSet> dataSets, DataSetCommandBuilder buildCommandFn)
		{
			return name => {
				var ds = dataSets[name];
				// Builds a command with no parameters and wraps the provider so that report field
				// names are mapped to data fields.
				if(GetAggregateProvider(buildCommandFn(ds, null, null)) is IAggregateDataProvider prv)
					return new AggregateDataProviderMapper(prv, ds);
				return null;
			};
		}

		private static IAggregateDataProvider GetAggregateProvider(DbCommand command)
		{
			if(command is IAggregateDataProvider provider)
			{
				// The connection is opened only when the command itself is the provider; the
				// factory path leaves opening to the factory.
				command.Connection.Open();
				return provider;
			}

			if(command.Connection is IAggregateDataProviderFactory factory)
				return factory.GetAggregateProvider(command.CommandText);
			return null;
		}

		internal static DataSetCommandBuilder CreateCommandBuilder(DataSource[] dataSources, Func<ExpressionInfo, object> evalFunc, IDataProvidersFactory dbFactories,
			ResourceLocator resourceLocator, Func<IDataSet, IReadOnlyList<DataParameter>, object> locateDataSource,
			Func<DataSource, LoginPasswordCredentials> resolveCredentials)
		{
			return (dataSet, ignoredDataSource, parameters)=>
			{
				string sdsn = null;
				// A shared data set is replaced by its resolved definition, and that definition's
				// query supplies the data source name.
				if(dataSet.SharedDataSet != null)
				{
					dataSet = SharedDataSetResolver.ResolveSharedDataSet(dataSet, resourceLocator);
					sdsn = dataSet.Query.DataSourceName;
				}
				DataSource dataSource;
				// For a shared data set, a DataSource is made that only references the name;
				// otherwise Single throws if zero or several sources match case-insensitively.
				if(!string.IsNullOrEmpty(sdsn))
					dataSource = new DataSource { Name = sdsn, DataSourceReference = sdsn };
				else
					dataSource = dataSources.Single(x => string.Equals(dataSet.Query.DataSourceName, x.Name, StringComparison.OrdinalIgnoreCase));
				DataSource embDataSource;
				if(!string.IsNullOrEmpty(dataSource.DataSourceReference))
				{
					// The original entry is kept so that the error can report the reference that
					// failed to load.
					embDataSource = dataSource;
					dataSource = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSource.DataSourceReference);
					if(dataSource == null)
						throw new DataProcessingException(DataProcessingException.ErrorCodes.SharedDataSourceNotLoaded, embDataSource.DataSourceReference);
				}
				var prop = dataSource.ConnectionProperties;

				if(string.IsNullOrEmpty(prop.DataProvider))
					throw new DataProcessingException(DataProcessingException.ErrorCodes.DataProviderNotSpecified, dataSet.Name);

				var command = dataSet.Query;

				Tuple<string, string> credentials = null;
				// Credentials are requested only when a resolver exists and the provider defines a
				// prompt; otherwise null is passed.
				if(resolveCredentials != null && !string.IsNullOrEmpty(prop.Prompt))
				{
					var cred = resolveCredentials(dataSource);
					credentials = new Tuple<string, string>(cred.Login, cred.Password);
				}
				return dbFactories.CreateCommand(prop, command, evalFunc, parameters, resourceLocator, credentials,
					pars => locateDataSource?.Invoke(dataSet, pars));
			};
		}

		/// <summary>
		/// Translates report field names into their underlying DataField names before asking the
		/// wrapped provider.
		/// </summary>
		private class AggregateDataProviderMapper : IAggregateDataProvider
		{
			private readonly IAggregateDataProvider _original;
			private readonly IDictionary<string, string> _dataFieldsByName;

			public AggregateDataProviderMapper(IAggregateDataProvider original, IDataSet dataSet)
			{
				_original = original;
				// Fields with an empty DataField are left out, and duplicate Names make
				// ToDictionary throw.
				_dataFieldsByName = dataSet.Fields
					.Where(x => !string.IsNullOrEmpty(x.DataField))
					.ToDictionary(x => x.Name, x => x.DataField);
			}

			public AggregateFunction GetAggregateFunction(string fieldName)
			{
				// A field with no mapping gets NoAggregate without consulting the wrapped
				// provider.
				if(!_dataFieldsByName.TryGetValue(fieldName, out var dataField))
					return AggregateDataProviderExtension.NoAggregate;
				return _original.GetAggregateFunction(dataField);
			}
		}
	}
}
