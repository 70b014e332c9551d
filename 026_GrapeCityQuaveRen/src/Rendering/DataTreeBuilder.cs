/*
 * Builds a report's data query, runs the data engine against a report store to produce a data
 * snapshot, and re-sorts an existing snapshot's result tree. BuildData is the main path: it builds
 * the query when none is given and creates one evaluation context for the root report. It then
 * passes the engine callbacks that map a report name to its data sets, evaluation context,
 * data-source locator and credentials. CreateParamsAndEvalCtx builds each evaluation context
 * together with its parameter manager, because each needs the other. The config and argument
 * classes carry the caller's optional callbacks into these steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using GrapeCity.QuaveRen.Rendering.RenderingTree;
using GrapeCity.QuaveRen.Rendering.ReportParameters;
using GrapeCity.QuaveRen.Rendering.Subreports;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using DataParameter = GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter;
using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using ReportDefinition = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Report;

namespace GrapeCity.QuaveRen.Rendering
{
  /// <summary>
  /// Provides methods to construct report aggregation and result data.
  /// </summary>
  public static class DataTreeBuilder
  {
    /// <summary>
    /// Build a QueryDef with QueryInfos for a given ReportStore.
    /// </summary>
    public static ReportDefinition BuildQuery(this ReportStore reportStore, Tuple<List<string>, Dictionary<int, Dictionary<string,int>>> templates=null)
    {
      // The optional templates go only to the subreport service, which the builder context uses
      // when it reaches subreports of the root report.
      var ss=new SubreportService(reportStore.RootReport, reportStore,templates);

      //build query
      return ReportBuilder.Build(new ReportBuilder.Context(reportStore.RootReport, reportStore.ResourceLocator, reportStore,ss), reportStore.RootReport, true);
    }

    /// <summary>
    /// Cache the result of a LocateDataSource func if the data source name, dataset name and all input DataParameter names are the same.
    /// Otherwise, evaluate the locate func.
    /// </summary>
    private static Func<LocateDataSourceArgs, object> CachedLocateDataSource(Func<LocateDataSourceArgs, object> locateDataSource)
    {
      if (locateDataSource is null)
      {
        return null;
      }

      // This dictionary is captured by the returned closure, so each call of this method starts a
      // separate, empty cache.
      var cache = new Dictionary<string, object>();

      object Locate(LocateDataSourceArgs args)
      {
        string key = BuildLocateDataSourceKey(args);

        object result;
        // The wrapped locator runs inside the lock. Concurrent lookups through one cached function
        // are therefore serialized, and a key is never located twice.
        lock (cache)
        {
          if (cache.TryGetValue(key, out result))
          {
            return result;
          }
          result = locateDataSource(args);
          cache[key] = result;
        }

        return result;
      }

      return Locate;
    }

    private static string BuildLocateDataSourceKey(LocateDataSourceArgs args)
    {
      // The key has the form "report/dataset/hash". A report "Sales" with data set "Orders" and no
      // parameter list gives "Sales/Orders/"; an empty parameter list gives "Sales/Orders/0". Only
      // parameter names enter the hash, never their values.
      var key = new StringBuilder();
      var report = args.Report;
      if (report != null)
      {
        if (args.Report.Name != null)
        {
          key.Append(args.Report.Name);
        }
      }

      key.Append("/");
      if (args.DataSet != null && args.DataSet.Name != null)
      {
        key.Append(args.DataSet.Name);
      }

      key.Append("/");
      if (args.Parameters != null)
      {
        var hash = 0;
        foreach (var p in args.Parameters)
        {
          if (p.Name != null)
          {
            // XOR is order-independent, so the same names in any order give the same key.
            hash ^= p.Name.GetHashCode();
          }
        }

        key.Append(hash);
      }

      return key.ToString();
    }

    /// <summary>
    /// Fetch data for a query definition and a ReportStore. Query definition can be built with <see cref="BuildQuery(GrapeCity.QuaveRen.Rendering.ReportStore,System.Tuple{System.Collections.Generic.List{string},System.Collections.Generic.Dictionary{int,System.Collections.Generic.Dictionary{string,int}}})"/>.
    /// </summary>
    /// <param name="reportQuery">A query or null.</param>
    public static ReportDataSnapshot BuildData(
      this ReportStore reportStore, CancellationToken cancel,
      ReportDefinition reportQuery = null, DataTreeBuilderConfig config = null,DataParameter[] parameters=null,
      InteractiveSortState sortStates = null, IReportInformationService reportInfo = null,
      IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null
      )
    {
      if (config == null)
      {
        config = new DataTreeBuilderConfig();
      }
      var resourceLocator = reportStore.ResourceLocator;
      // Without a supplied query, the full query is rebuilt from the root report on every call.
      reportQuery = reportQuery ?? reportStore.BuildQuery();
      var stopwatch = new Stopwatch();
      stopwatch.Start();
      // The root context is created once here and reused by the engine for the root query, rather
      // than being rebuilt per request.
      var rootEvalCtx=CreateReportEvaluationContext(reportStore.RootReport, resourceLocator, parameters, config, new ReportInformationService(reportInfo), customContext);
      var context = EngineDataProcessor.FetchData(reportQuery,
        DataExecutionContextFn(reportStore.GetReport),
        resourceLocator, (reportQueryDef, dataParams) =>
        {
          // Queries are matched by name. Any other name is treated as a subreport and gets its own
          // context, built from the values the engine supplies.
          if (reportQueryDef.Name == reportQuery.Name)
          {
            return rootEvalCtx;
          }

          var report = reportStore.GetReport(reportQueryDef.Name);

          // Subreports inherit the caller's report folder, or an empty folder when no information
          // service was given.
          var expressionReportInfoService = new ReportInformationService(reportInfo?.ReportFolder ?? String.Empty, reportQueryDef.Name);
          return CreateReportEvaluationContext(report, resourceLocator, dataParams, config, expressionReportInfoService, customContext);
        },
        cancel, null,
        reportName=>LocatorFn(reportStore.GetReport(reportName), CachedLocateDataSource(config.LocateDataSource)),
        reportName=> CredentialsFn(reportStore.GetReport(reportName), config.ResolveCredentials),
        sortStates, config.DataProviders
        );

      stopwatch.Stop();
      Trace.TraceInformation("DATA FETCHED and PROCESSED IN {0}ms", stopwatch.Elapsed.TotalMilliseconds);
      return context;
    }

    /// <summary>
    /// Insert an interaction sort in a result tree. 
    /// </summary>
    public static DataTree<object>.Snapshot RebuildResultTree(ReportDataSnapshot data, DataParameter[] parameters, Func<ReportDefinition, DataParameter[], IExpressionContext> makeExpressionContext, InteractiveSortState sortState)
    {
      // The data-execution factory throws NotSupportedException. The rebuild can therefore only
      // use expression contexts from makeExpressionContext and must not need to fetch data.
      ReportContextFn getContext = ReportContextFactory.CreateReportContextFn(def => throw new NotSupportedException(), makeExpressionContext, null);
      return data.AggregateTree.Transform(data.ResultTree.Definition, sortState, getContext, parameters);
    }
    
    public static DataTree<object>.Snapshot RebuildResultTree(ReportDataSnapshot data, ReportStore reportStore, IExpressionContext rootExpressionContext, DataParameter[] parameters = null, InteractiveSortState sortStates = null, IReadOnlyDictionary<string, object> customContext=null)
    {
      var _getContext = DataExecutionContextFn(reportStore.GetReport);
      // The snapshot's root report reuses the caller's context. Any other report gets a context
      // built from its own data sets, sources and parameters.
      return RebuildResultTree(data, parameters, (reportDef, dataParams) => reportDef.Name == data.ReportDataDefinition.Name ? rootExpressionContext : ExpressionContextBuilder.Build(reportDef.Name, _getContext(reportDef.Name), dataParams,customContext), sortStates);
    }

    internal static Func<string, EngineDataProcessor.DataExecutionContext> DataExecutionContextFn(Func<string, Report> getReport)
    {
      return reportName =>
      {
        // Each call copies the report's current collections into arrays. Data sets of other types
        // are filtered out by OfType.
        var report = getReport(reportName);
        return new EngineDataProcessor.DataExecutionContext
        {
          DataSets = report.DataSets.OfType<GrapeCity.QuaveRen.PageReportModel.DataSet>().ToArray(),
          DataSources = report.DataSources.ToArray(),
          ReportParameters = report.ReportParameters.ToArray()
        };
      };
    }

    /// <summary>
    /// Creates an IExpressionContext for the given report and parameters values.
    /// </summary>
    internal static IEvaluationContext CreateReportEvaluationContext(Report report, ResourceLocator resourceLocator, DataParameter[] parameters, DataTreeBuilderConfig dataBuilderCfg = null, IReportInformationService reportInfo = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
    {
      return CreateParamsAndEvalCtx(report, resourceLocator, parameters, dataBuilderCfg, reportInfo, customContext).Item1;
    }

    public static IEvaluationContext CreateSnapshotEvaluationContext(Report report, DataParameter[] parameters, ResourceLocator resourceLocator, IReportInformationService reportInfo, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext)
    {
      return CreateParamsAndEvalCtx(report, resourceLocator, parameters, null, reportInfo, customContext, true).Item1;
    }

    public static IReportParametersManager CreateReportParametersManager(Report report, DataParameter[] parameters, DataTreeBuilderConfig dataBuilderCfg = null, IReportInformationService reportInfo = null, IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null)
    {
      // The resource locator is taken from the report's site. With no site, or a service of
      // another type, it is null.
      return CreateParamsAndEvalCtx(report, report.Site?.GetService(typeof(ResourceLocator)) as ResourceLocator, parameters, dataBuilderCfg, reportInfo, customContext).Item2;
    }

    internal static Tuple<IEvaluationContext, IReportParametersManager> CreateParamsAndEvalCtx(
      Report report,
      ResourceLocator resourceLocator,
      DataParameter[] parameters,
      DataTreeBuilderConfig dataBuilderCfg = null,
      IReportInformationService reportInfo = null,
      IReadOnlyDictionary<string, Func<CustomContextArgs, object>> customContext = null,
      bool isSnapshot = false)
    {
      IReportParametersManager reportParametersManager;
      // A one-slot array lets the Ctx closure read a context that is assigned only later. Ctx
      // returns null if it is called before that assignment.
      IEvaluationContext[] evalCtxKeeper = new IEvaluationContext[1];
      // for parameter within params
      IEvaluationContext Ctx()
      {
        Debug.Assert(evalCtxKeeper != null);
        return evalCtxKeeper[0];
      }

      if (!isSnapshot)
      {
        // The record-set function receives Ctx rather than a context because the context does not
        // exist yet. Its results are cached so repeated parameter queries reuse one fetch.
        var getRecordSetFn = report.CreateGetRecordSetFn(resourceLocator, Ctx,
          dataBuilderCfg?.DataProviders, LocatorFn(report, dataBuilderCfg?.LocateDataSource),
          CredentialsFn(report, dataBuilderCfg?.ResolveCredentials)).UseCache();

        reportParametersManager = ParametersManagerBuilder.CreateParametersManager(report, resourceLocator, Ctx, getRecordSetFn);
      }
      else
      {
        // snapshot
        reportParametersManager = new ReportParametersManager2(report, Ctx);
      }

      // Parameters are wrapped in Lazy so the manager's parameters are read only when an
      // expression first asks for them, after this assignment has filled the slot.
      evalCtxKeeper[0] = ExpressionContextBuilder.Build(report, new Lazy<Parameters>(() => new Parameters(reportParametersManager.Parameters)), resourceLocator, reportInfo ?? new ReportInformationService("", report.Name), customContext);

      var result = new Tuple<IEvaluationContext, IReportParametersManager>(evalCtxKeeper[0], reportParametersManager);

      ((result.Item2) as ReportParametersManager)?.ValidateAndResolveValues();
      ParameterValueExtensions.SetParametersValues(result.Item2.Parameters, parameters);

      return result;
    }

    private static Func<DataSource, GrapeCity.BI.Data.DataProviders.LoginPasswordCredentials> CredentialsFn(Report report, ResolveCredentials resolveCredentials)
    {
      if (resolveCredentials == null)
      {
        return null;
      }

      // The report name is captured here so the callback can tell which report the data source
      // belongs to.
      return dataSource => resolveCredentials(dataSource, report.Name);
    }

    private static Func<IDataSet, IReadOnlyList<DataParameter>, object> LocatorFn(Report report, Func<LocateDataSourceArgs, object> locateDataSource)
    {
      if (locateDataSource == null)
      {
        return null;
      }
      // Returns null when no callback is set, which BuildData passes to the engine as its locator
      // function.
      return (dataSet, parameters) => locateDataSource(new LocateDataSourceArgs(report, dataSet, parameters));
    }
  }

  /// <summary>
  /// Every member is optional; BuildData substitutes an empty config when it receives null.
  /// </summary>
  public class DataTreeBuilderConfig
  {
    /// <summary>
    /// If null, use the default data providers  
    /// </summary>
    public IDataProvidersFactory DataProviders;
    /// <summary>
    /// If null, don't locate data source.
    /// </summary>
    public Func<LocateDataSourceArgs, object> LocateDataSource;
    /// <summary>
    /// When null, CredentialsFn returns null and no credentials callback is passed on.
    /// </summary>
    public ResolveCredentials ResolveCredentials;
  }

  public class CustomContextArgs
  {
    /// <summary>
    /// Lazy, so the parameters are built on the first read of Parameters, not when the arguments
    /// are created.
    /// </summary>
    readonly Lazy<Parameters> _parameters;

    public CustomContextArgs(Report report, Lazy<Parameters> parameters)
    {
      _parameters = parameters;
      Report = report;
    }

    public Report Report { get; }

    public Parameters Parameters => _parameters.Value;
  }

  /// <summary>
  /// Immutable arguments for the locate callback; the cache key is built from the report name, the
  /// data set name and the parameter names.
  /// </summary>
  public sealed class LocateDataSourceArgs
  {
    public LocateDataSourceArgs(Report report, IDataSet dataSet, IReadOnlyList<DataParameter> parameters)
    {
      DataSet = dataSet;
      Report = report;
      Parameters = parameters;
    }
    public IDataSet DataSet { get; }
    public Report Report { get; }
    public IReadOnlyList<DataParameter> Parameters { get; }
  }
}
