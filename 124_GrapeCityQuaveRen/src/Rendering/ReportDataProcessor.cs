/*
 * Turns a report's data sets into record sets and aggregate providers. RecordSetProviderFn returns
 * a factory. For each report definition and expression context, the factory builds a record-set
 * function through MakeRecordSetFn and an aggregate function through MakeDataSetAggFn. It can also
 * prefetch constant queries, and it loads outer records when report fields hold aggregates with a
 * scope or field references. Top-level data sets run through commands built by BuildCommand and
 * read by RecordsAdapter; parameterless commands of known types share one results cache across
 * every factory call. Nested data sets, named "$dataset:parent/field", are read instead by walking
 * field values of their parent records.
 */
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Rendering
{
    internal static class ReportDataProcessor
    {
        #region Constants

        /// <summary>
        /// Splits a nested data source name into parent data set and field. For
        /// "$dataset:Orders/Lines" the parent is "Orders" and the field is "Lines".
        /// </summary>
        private const string DataSetFieldSeparator = "/";

        /// <summary>
        /// Compared against the command's simple type name. This lets plain ADO.NET commands be
        /// cached even when they do not implement IExDbCommand.
        /// </summary>
        private static readonly string[] CacheableCommandTypes = { "SqlCommand", "OdbcCommand", "OleDbCommand" };

        #endregion

        #region Provider factory

        /// <summary>
        /// Each call of the returned factory builds a fresh command builder and a case-insensitive
        /// name-to-data-set dictionary. ToDictionary throws if two data sets share a name that
        /// differs only in case.
        /// </summary>
        internal static Func<Report, IExpressionContext, RecordSetProvider> RecordSetProviderFn(
            Func<Report, IDataSet[]> getDataSets,
            IList<Action> finalizers,
            Func<string, IExpressionContext, BuildCommandFn> makeCommandBuilder,
            CancellationToken token,
            bool prefetchData)
        {
            // Created once, outside the factory, so every report built through the same returned
            // factory shares cached results for cacheable commands.
            var resultsCache = new ConcurrentDictionary<string, IEnumerable<Record>>();
            return (def, expressionContext) =>
            {
                var commandBuilder = makeCommandBuilder(def.Name, expressionContext);
                var reportDataSets = getDataSets(def).ToDictionary(t => t.Name, t => t, StringComparer.OrdinalIgnoreCase);

                var getRecordSets = MakeRecordSetFn(reportDataSets, finalizers, commandBuilder, expressionContext,
                    token, resultsCache).Memoize();

                if (prefetchData)
                {
                    PrefetchData(reportDataSets, getRecordSets, token, expressionContext);
                }

                var getAggregateDataProvider = MakeDataSetAggFn(reportDataSets, commandBuilder).Memoize();

                // Outer records are needed only when a report field holds an aggregate with an
                // explicit scope or an argument that references fields; otherwise outerRecords
                // stays null.
                var anyAggWithFieldRef = def.Content.Fields
                    .SelectMany(x => AggregateHelper.GetAggregates(x, true))
                    .FirstOrDefault(agg => agg.IsScopeSpecified || agg.Arguments.Any(e => e.HasFieldRefs()));
                RecordSet outerRecords;
                if (anyAggWithFieldRef is null)
                {
                    outerRecords = null;
                }
                else
                {
                    var firstDataSet = getDataSets(def).FirstOrDefault();
                    if (firstDataSet is null)
                    {
                        // A report with no data sets cannot evaluate such an aggregate. The
                        // exception carries an ErrorCode and the aggregate text in its Data
                        // dictionary for callers to inspect.
                        throw new Exception($"The aggregate '{anyAggWithFieldRef}' must specify a data set.")
                        {
                            Data = { ["ErrorCode"] = "AggregateMustSpecifyDataSet", ["Aggregate"] = anyAggWithFieldRef.ToString() },
                        };
                    }

                    // Outer records come from the first data set in getDataSets order, queried
                    // with no parameters and no parent record set.
                    outerRecords = getRecordSets(new GetRecordSetArgs(firstDataSet.Name, Array.Empty<DataParameter>(), null, null));
                }

                return RecordSetProvider.Create(getRecordSets, outerRecords, getAggregateDataProvider);
            };
        }

        /// <summary>
        /// Prefetches only top-level data sets whose command text is constant and whose parameter
        /// values have no data-time references, so they can be evaluated now in ctx. Data sets
        /// whose record set exposes an aggregate provider are skipped. The rest are enumerated in a
        /// background task that is not awaited, so loading overlaps report processing.
        /// </summary>
        private static void PrefetchData(
            Dictionary<string, IDataSet> reportDataSets,
            Func<GetRecordSetArgs, RecordSet> recordSetFn,
            CancellationToken token,
            IExpressionContext ctx)
        {
            // prefetch DataSets with const-only query and parameters
            foreach (var dataSet in reportDataSets.Values
                .Where(x => x.Query.CommandText.IsConstant
                    && x.Query.QueryParameters.All(a => !a.Value.HasDataTimeRefs())
                    && !x.IsNested()))
            {
                var paramsValues = dataSet.Query.QueryParameters
                    .Select(qp => new DataParameter(qp.Name, qp.Value.Evaluate(ctx)))
                    .ToArray();
                var recordSet = recordSetFn(new GetRecordSetArgs(dataSet.Name, paramsValues, null, null));
                if (recordSet.AggregateDataProvider != null)
                {
                    continue;
                }
                // Count forces full enumeration; the token both stops the enumeration and can
                // cancel the task before it starts.
                _ = Task.Run(() => recordSet.Records.WithCancellation(token).Count(), token);
            }
        }

        /// <summary>
        /// Resolves a name to a record set. Nested data sets read from their parent's records along
        /// a precomputed path, and top-level ones run a command. An unknown name yields null rather
        /// than an exception.
        /// </summary>
        private static Func<GetRecordSetArgs, RecordSet> MakeRecordSetFn(
            IDictionary<string, IDataSet> reportDataSets,
            IList<Action> finalizers,
            BuildCommandFn buildCommandFn,
            IExpressionContext expressionContext,
            CancellationToken token,
            IDictionary<string, IEnumerable<Record>> recordSetsCache)
        {
            // For each nested data set, builds the chain of ancestors by following parent names,
            // ordered top first. Example: if C is nested in B and B is nested in A, the path is
            // ["$dataset:A", "$dataset:B", "$dataset:C"].
            var dsPaths = reportDataSets
                .Where(x => x.Value.IsNested())
                .ToDictionary(x => x.Key,
                    x => x.Value // data set
                        .Flatten(dataSet => // collect this data set anderlying datasets until top-laying one
                        {
                            var parentDataSetName = dataSet.GetParentDataSetName();
                            return parentDataSetName != null && reportDataSets.TryGetValue(parentDataSetName, out var ds) ? ds : null;
                        })
                        .Reverse() // reverse to get nested-into-nested from top to bottom 
                        .Select(c => "$dataset:" + c.Name) // convert to "$dataset:xxx" paths
                        .ToArray());

            return key =>
            {
                if (!reportDataSets.TryGetValue(key.Name, out var dataSet))
                {
                    return null;
                }

                // DataSet is nested
                if (dataSet.IsNested())
                {
                    // Needs the parent record set and parent name from the caller;
                    // GetNestedRecordSet uses them to find where on the path to start.
                    return GetNestedRecordSet(key.ParentRecordSet, key.ParentDataSetName, dsPaths[dataSet.Name]);
                }

                // The callback gives RecordsAdapter the direct children of a parent: data sets
                // whose data source name starts with "$dataset:parent/". Data sets without a query
                // or data source name are skipped by the null checks.
                return GetRecordSet(finalizers, buildCommandFn, key.Parameters, dataSet, expressionContext, token, recordSetsCache, parent =>
                {
                    var startsWith = "$dataset:" + parent + '/';
                    return reportDataSets.Values
                        .Where(ds => ds.Query?.DataSourceName?.StartsWith(startsWith) == true)
                        .ToArray();
                });
            };
        }

        /// <summary>
        /// Caching is allowed only for an IExDbCommand that reports CanBeCached, or for a listed
        /// command type. The command must also have no parameters, and every field's Value must
        /// equal ExpressionInfo.EmptyString, so calculated fields block caching.
        /// </summary>
        private static bool CanCacheDbCommand(IDbCommand command, Collection<Field> fields)
        {
            var iexCommand = command as IExDbCommand;
            if (iexCommand == null &&
                !CacheableCommandTypes.Contains(command.GetType().Name))
            {
                return false;
            }

            if (iexCommand != null && !iexCommand.CanBeCached)
            {
                return false;
            }

            IDataParameterCollection parameters = null;
            // Parameters are not read for TextDbCommand. A command that throws
            // NotSupportedException when asked for them is treated as having none.
            if (!(command is TextDbCommand))
            {
                try
                {
                    parameters = command.Parameters;
                }
                catch (NotSupportedException)
                {
                }
            }

            if (parameters != null && parameters.Count > 0)
            {
                return false; // Don't cache anything with a parameter.
            }

            if (fields.Where(f => f.Value != ExpressionInfo.EmptyString).FirstOrDefault() != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The key joins connection string, command text and an XOR of field-name hashes. XOR
        /// ignores field order, so fields [A, B] and [B, A] give the same key, and a name listed
        /// twice cancels itself out.
        /// </summary>
        private static string BuildDbCommandCacheKey(IDbCommand command, Collection<Field> fields)
        {
            int fieldsKey = 0;
            foreach (var field in fields)
            {
                fieldsKey ^= field.Name.GetHashCode();
            }

            return command.Connection.ConnectionString + "/" + command.CommandText + "/" + fieldsKey;
        }

        /// <summary>
        /// On a miss the command runs and its record enumerable is stored. Later callers with the
        /// same key get that same enumerable object back instead of running the query again.
        /// </summary>
        private static IEnumerable<Record> FromDbCommandWithCache(
            IDbCommand command,
            IDataSet dataSet,
            IExpressionContext expressionContext,
            CancellationToken token,
            IDictionary<string, IEnumerable<Record>> recordSetsCache,
            Func<string, IDataSet[]> getNestedDataSets)
        {
            if (!CanCacheDbCommand(command, dataSet.Fields))
            {
                return RecordsAdapter.GetRecords(command, dataSet, expressionContext, token, getNestedDataSets);
            }

            var key = BuildDbCommandCacheKey(command, dataSet.Fields);
            IEnumerable<Record> records;
            if (recordSetsCache.TryGetValue(key, out records))
            {
                return records;
            }

            records = RecordsAdapter.GetRecords(command, dataSet, expressionContext, token, getNestedDataSets);
            recordSetsCache[key] = records;

            return records;
        }

        internal static RecordSet GetRecordSet(
            IList<Action> finalizers,
            BuildCommandFn buildCommandFn,
            DataParameter[] parameters,
            IDataSet dataSet,
            IExpressionContext expressionContext,
            CancellationToken token,
            IDictionary<string, IEnumerable<Record>> recordSetsCache,
            Func<string, IDataSet[]> getNestedDataSets)
        {
            // The command is built with no parent argument and the given parameters, which may be
            // null.
            var cmd = buildCommandFn(dataSet, null, parameters);
            var records = FromDbCommandWithCache(cmd, dataSet, expressionContext, token, recordSetsCache, getNestedDataSets);
            // Only buffered enumerables are registered, so a finalizer can finish reading them
            // later.
            if (finalizers != null && records is IBuffer<Record> buffer)
            {
                AddToFinalization(finalizers, buffer);
            }

            // Commands that are aggregate providers get their first record requested right away,
            // so the aggregates are available before any rows are consumed.
            if (cmd is IAggregateDataProvider)
            {
                records.FirstOrDefault(); // execute query to get aggregates
            }

            // create provider for row or back-ref aggregates (must have a dataset)
            return new RecordSet(records, () => GetAggregateDataProvider(cmd));
        }

        /// <summary>
        /// Throws when there is no parent record set. Otherwise the nested records are collected
        /// lazily from the parent's records.
        /// </summary>
        internal static RecordSet GetNestedRecordSet(RecordSet parentRecordSet, string argParentDataSetName, string[] path)
        {
            if (parentRecordSet is null)
            {
                throw new ArgumentNullException("Cannot evaluate nested data set due to the parent recordset is null");
            }

            var data = parentRecordSet.Records;
            // Starts one step past the parent on the path. With path [A, B, C] and parent A, the
            // index is 1, so each A record is expanded through its "$dataset:B" field and then
            // each B record through "$dataset:C". If the parent is not on the path, IndexOf
            // returns -1 and the walk starts at index 0.
            var index = Array.IndexOf(path, "$dataset:" + argParentDataSetName) + 1;
            return new RecordSet(CollectRecords(data, index, path), () => null); // nested: no aggregates support yet
        }

        /// <summary>
        /// Recursively flattens nested collections. Each record's field named by path[i] must hold
        /// an IEnumerable&lt;Record&gt;, otherwise the cast throws. Once the index reaches the path
        /// length, the records at that depth are returned as they are.
        /// </summary>
        private static IEnumerable<Record> CollectRecords(IEnumerable<Record> data, int currentIndexInPath, string[] path)
        {
            if (currentIndexInPath < path.Length)
            {
                return data.Select(record => (IEnumerable<Record>)record[path[currentIndexInPath]].ToObject())
                    .SelectMany(subData => CollectRecords(subData, currentIndexInPath + 1, path));
            }

            return data;
        }

        private static void AddToFinalization(IList<Action> finalizers, IBuffer<Record> buffer)
        {
            // hold the reference weakly so it could be still GC'd if required
            // when reports are generated in a loop/several times so
            // the reference could become a memory leak if
            // RecordsAdapter did not finish enumeration
            // because RecordsAdapter is a async iterator
            var weakRef = new WeakReference<IBuffer<Record>>(buffer);
            // When run, the action finishes buffering only if the buffer has not been collected; a
            // collected buffer is silently skipped.
            finalizers.Add(() =>
            {
                if (weakRef.TryGetTarget(out var result))
                {
                    result.BufferizeAll();
                }
            });
        }

        #endregion

        #region Data set aggregates

        /// <summary>
        /// Looks up the data set with the dictionary indexer, so an unknown name throws
        /// KeyNotFoundException. Data sets whose source starts with "$dataset" get no aggregates.
        /// Others get a new parameterless command, which is wrapped when it is an aggregate
        /// provider.
        /// </summary>
        private static Func<GetAggregateDataProviderArgs, IAggregateDataProvider> MakeDataSetAggFn(
            IDictionary<string, IDataSet> dataSets,
            BuildCommandFn buildCommandFn)
        {
            return args =>
            {
                // get dataset
                var dataSet = dataSets[args.Name];
                if (dataSet.Query.DataSourceName.StartsWith("$dataset"))
                {
                    return null;
                }

                // build provider
                var aggProvider = GetAggregateDataProvider(buildCommandFn(dataSet, null, null));
                return aggProvider == null ? null : new DataSetAggregateProvider(aggProvider, dataSet);
            };
        }

        /// <summary>
        /// Opens the command's connection before returning it, so aggregate queries can run.
        /// Commands that are not aggregate providers yield null, and their connection is not
        /// touched.
        /// </summary>
        private static IAggregateDataProvider GetAggregateDataProvider(DbCommand command)
        {
            // return provider if command is an aggregate provider
            if (command is IAggregateDataProvider aggProvider)
            {
                command.Connection.Open();
                return aggProvider;
            }
            return null;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Returns a command builder. It resolves a shared data set first, then picks a data
        /// source: the shared data set's source as a reference, or the report source with a
        /// matching name compared case-insensitively. A data source reference is then loaded,
        /// credentials are added if needed, and the provider factory creates the command.
        /// </summary>
        internal static BuildCommandFn BuildCommand(
            DataSource[] dataSources,
            Func<ExpressionInfo, object> evalFunc,
            IDataProvidersFactory dbFactories,
            ResourceLocator resourceLocator,
            Func<IDataSet, IReadOnlyList<DataParameter>, object> locateDataSource,
            Func<DataSource, LoginPasswordCredentials> resolveCredentials)
        {
            return (dataSet, _, parameters) =>
            {
                // resolve data set reference
                string sharedDataSetDataSourceName = null;
                if (dataSet.SharedDataSet != null)
                {
                    // After resolution, the shared data set's own data source name is used as a
                    // reference that is loaded below.
                    dataSet = SharedDocumentsManager.ResolveSharedDataSet(dataSet, resourceLocator);
                    sharedDataSetDataSourceName = dataSet.Query.DataSourceName;
                }

                // resolvedDataSources data source
                var dataSource = !string.IsNullOrEmpty(sharedDataSetDataSourceName)
                    ? new DataSource
                    {
                        Name = sharedDataSetDataSourceName,
                        DataSourceReference = sharedDataSetDataSourceName,
                    }
                    : dataSources
                          .SingleOrDefault(x => string.Equals(dataSet.Query.DataSourceName, x.Name, StringComparison.OrdinalIgnoreCase))
                      ?? throw DataProcessingException.DataSourceNotFound(dataSet.Query.DataSourceName);
                // resolve data source reference
                if (!string.IsNullOrEmpty(dataSource.DataSourceReference))
                {
                    // Any data source with a reference is replaced wholesale by the loaded shared
                    // one; if loading returns null, an exception names the reference.
                    var refName = dataSource.DataSourceReference;
                    var loadedDataSource = DataSourceTools.LoadSharedDataSource(resourceLocator, dataSource.DataSourceReference);
                    if (loadedDataSource is null)
                    {
                        throw DataProcessingException.SharedDataSourceNotLoaded(refName);
                    }

                    dataSource = loadedDataSource;
                }

                // get provider
                var dataSourceProperties = dataSource.ConnectionProperties;
                // A data source without a DataProvider cannot produce a command; the error names
                // the data set, not the data source.
                if (string.IsNullOrEmpty(dataSourceProperties.DataProvider))
                {
                    throw DataProcessingException.DataProviderNotSpecified(dataSet.Name);
                }

                // query
                var query = dataSet.Query;
                Tuple<string, string> credentials = null;
                // Credentials are requested only when a resolver exists and the data source
                // defines a Prompt; otherwise null is passed.
                if (resolveCredentials != null && !string.IsNullOrEmpty(dataSourceProperties.Prompt))
                {
                    var loginPassword = resolveCredentials(dataSource);
                    credentials = new Tuple<string, string>(loginPassword.Login, loginPassword.Password);
                }

                // The locate callback is bound to the resolved data set, so the factory only
                // supplies the parameters.
                return dbFactories.CreateCommand(
                    dataSourceProperties,
                    query,
                    evalFunc,
                    parameters,
                    resourceLocator,
                    credentials,
                    locateDataSource != null ? pars => locateDataSource?.Invoke(dataSet, pars) : (Func<DataParameter[], object>)null);
            };
        }

        /// <summary>
        /// True only for data source names with the "$dataset:" prefix, which is case-sensitive and
        /// requires the colon.
        /// </summary>
        internal static bool IsNested(this IDataSet dataSet)
            => dataSet.Query.DataSourceName.StartsWith("$dataset:");

        /// <summary>
        /// For "$dataset:Orders/Lines" the slash is at index 15, so this returns Substring(9, 6),
        /// which is "Orders". It returns null when there is no slash and throws on a trailing
        /// slash. The "$dataset:" prefix is assumed, not checked.
        /// </summary>
        internal static string GetParentDataSetName(this IDataSet dataSet)
        {
            var name = dataSet.Query.DataSourceName;
            var indexOfStart = name?.IndexOf(DataSetFieldSeparator) ?? -1;
            if (indexOfStart < 0)
            {
                return null;
            }

            if (indexOfStart == name.Length - 1)
            {
                throw new ArgumentException("Wrong data source name");
            }

            return name.Substring("$dataset:".Length, indexOfStart - "$dataset:".Length);
        }

        /// <summary>
        /// Returns everything after the first slash, for example "Lines" from
        /// "$dataset:Orders/Lines". It throws when there is no slash or the slash is last.
        /// </summary>
        public static string GetParentDataSetField(this IDataSet dataSet)
        {
            var name = dataSet.Query.DataSourceName;
            var indexOfStart = name?.IndexOf(DataSetFieldSeparator) ?? -1;
            if (indexOfStart < 0 || indexOfStart == name.Length - 1)
            {
                throw new ArgumentException("Wrong data source name");
            }

            return name.Substring(indexOfStart + 1);
        }

        #endregion

        #region Data set aggregates

        /// <summary>
        /// Translates report field names to the underlying DataField names before asking the
        /// wrapped provider. Fields without a DataField are left out, so asking for them returns
        /// NoAggregate. Two fields with the same Name make the constructor throw.
        /// </summary>
        private class DataSetAggregateProvider : IAggregateDataProvider
        {
            private readonly IAggregateDataProvider _original;
            private readonly IDictionary<string, string> _fieldsMap;

            public DataSetAggregateProvider(IAggregateDataProvider original, IDataSet dataSet)
            {
                _original = original;
                _fieldsMap = dataSet.Fields.Where(x => !string.IsNullOrEmpty(x.DataField))
                    .ToDictionary(x => x.Name, x => x.DataField);
            }

            public AggregateFunction GetAggregateFunction(string fieldName)
            {
                return _fieldsMap.TryGetValue(fieldName, out var datasetFieldname)
                    ? _original.GetAggregateFunction(datasetFieldname)
                    : AggregateDataProviderExtension.NoAggregate;
            }
        }

        #endregion
    }
}
