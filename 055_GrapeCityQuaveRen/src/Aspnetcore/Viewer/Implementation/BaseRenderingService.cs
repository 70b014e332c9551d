/*
 * Static helpers for a report viewer that run report data processing, turn the result into a
 * renderable report and export it to HTML, Excel, CSV or JSON. They also describe report
 * parameters to a client and apply the values the client sends. Parameter values take one path
 * through all of them: GetDocumentParameters creates the runtime parameter collection, then
 * ApplyParameters fills it in dependency order, parsing each value by its data type. The filled
 * collection is then either turned into DataParameters for RenderDocument or projected into plain
 * objects for the client. RenderDocument saves the data snapshot to a stream buffer in the
 * background, and a weak wrapper reloads it from the same stream name when needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation.Extensions;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation.Tools;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Document.Section.ReportItem;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core;
using GrapeCity.QuaveRen.Export.Text.Page;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.QuaveRen.Export.Word;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Decryption;
using GrapeCity.Enterprise.Data.DataEngine.ReportCatalog;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Enterprise.Data.DataEngine.ReportCatalog.Resource;
using GrapeCity.Enterprise.Data.DataEngine.Report;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Rendering.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Events;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.ReportWizard;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Html.Page.Splitting;
using GrapeCity.QuaveRen.Export.Html.PageDocument;
using GrapeCity.QuaveRen.Export.Html.PageDocument.MetaData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.QuaveRen.Rendering.Dom;
using GrapeCity.QuaveRen.Rendering.Document.Layout;
using GrapeCity.QuaveRen.Rendering.Engine;
using GrapeCity.QuaveRen.Rendering.Format;
using GrapeCity.QuaveRen.Rendering.Html;
using GrapeCity.QuaveRen.Rendering.Html.Adapters;
using GrapeCity.QuaveRen.Rendering.Html.Adapters.Items;
using GrapeCity.QuaveRen.Rendering.Html.Elements;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Svg;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.RichText;
using GrapeCity.Enterprise.Data.DataEngine.ReportCatalog.Options;
using GrapeCity.QuaveRen.SectionReportModel.Html;
using GrapeCity.QuaveRen.SectionReportModel.Json;
using GrapeCity.QuaveRen.Aspnetcore.Reporting.Implementation.Parameters;
using GrapeCity.QuaveRen.Export.Tiff.Page;
using GrapeCity.QuaveRen.Export.Html.PageDocument.TableOfContents;
using GrapeCity.QuaveRen.Extensions;
using Newtonsoft.Json.Serialization;
using System.Dynamic;
using System.Runtime.CompilerServices;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using ParameterType = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType;
using ParameterState = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterState;


#nullable disable

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
#pragma warning disable CS1591

internal static class BaseRenderingService
{
    /// <summary>
    /// Names of extra streams: ExportHtml writes the table of contents under the first, and
    /// SaveSnapshot writes the snapshot under the second. The snapshot reload in RenderDocument
    /// opens that same name, so the writer and the reader must stay in step.
    /// </summary>
    public const string TocStreamName = ".toc.json";
    public const string SnapshotStreamName = ".data.json";

    public static IReport BuildReport(this RdlDocument rdlDocument, ExportSettings exportSettings)
    {
        // User sorting from the export interactivity settings is applied only when export settings
        // are given; with null settings the stored snapshot is used as is.
        var snapshot = exportSettings != null
            ? ReportDataSnapshotExtensions.ApplyUserSort(rdlDocument.Snapshot, rdlDocument.ReportStore,
                exportSettings.Interactivity, rdlDocument.Parameters, rdlDocument.CustomContext)
            : rdlDocument.Snapshot;
        // The rendering tree builder gets its services from the root report's Site, and
        // interactivity stays null when there are no export settings.
        return GrapeCity.QuaveRen.Rendering.ReportExtensions.BuildReport(rdlDocument.ReportStore, snapshot, rdlDocument.Parameters,
            new RenderingTreeBuilderConfig {Services = rdlDocument.ReportStore.RootReport.Site},
            null, exportSettings?.Interactivity, rdlDocument.CustomContext);
    }

    public static void ExportHtml(this IReport report, Func<StreamSettings, Stream> getOutStreamFn,
        ITextMetricsProvider textMetrics,
        IRenderersFactory renderers, NameValueCollection exportSettings, Action pageRendered)
    {
        // Pages are streamed through a buffering provider over the caller's stream factory, while
        // the TOC stream below is requested from the factory directly.
        var outStreamProvider = new BufferedStreamProvider(getOutStreamFn);
        var rendering = new HtmlRendering(textMetrics, renderers, new HtmlLinkProvider());
        if (pageRendered != null)
        {
            // The caller's callback is raised once for each PageRendered event and receives none
            // of the event arguments.
            rendering.PageRendered += (sender, args) => pageRendered();
        }

        var settings = new HtmlSettings(exportSettings);
        rendering.RenderInStreamingMode(report, outStreamProvider, settings, metadata =>
        {
            // Metadata can be null here; ExtractBookmarks then gets a null entry and yields
            // nothing, so no TOC stream is written.
            var bookmarks = ExtractBookmarks(metadata?[".TOC"]).ToArray();
            if (bookmarks.Length != 0)
            {
                // The using declarations dispose in reverse order, so the JSON writer flushes into
                // the StreamWriter before the underlying stream is closed at the end of the
                // callback.
                using var tocStream = getOutStreamFn(new StreamSettings("application/json", TocStreamName));
                using var tocStreamWriter = new StreamWriter(tocStream);
                using var tocJsonWriter = new JsonTextWriter(tocStreamWriter);
                JsonSerializer.Create().Serialize(tocJsonWriter, new
                {
                    // Info: We need to have a root for the TOC json so that it can be navigated by the jbTreeview control
                    ID = "$root",
                    Kids = bookmarks
                });
            }
        });
    }

    public static void ExportExcel(this IReport report, Func<string, string, Stream> getOutStreamFn,
        ITextMetricsProvider textMetrics,
        IRenderersFactory renderers, ExportSettings settings)
    {
        var renderFunc = new ExcelExport(textMetrics, renderers, null);
        // Galley mode maps to the Galley layout and anything else to Paginated; settings must not
        // be null because its Settings collection is read first.
        var excelExportSettings = new ExcelExportSettings(settings.Settings)
        {
            LayoutMode = settings.GalleyMode ? LayoutMode.Galley : LayoutMode.Paginated
        };
        // The output stream is wrapped in a memory buffer before the export writes to it.
        using var outStream = getOutStreamFn("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                ".xlsx")
            .UseMemoryBuffer();
        renderFunc.Export(report, outStream, excelExportSettings);
    }

    public static void ExportCsv(this IReport report, Func<string, string, Stream> getOutStreamFn,
        NameValueCollection settings)
    {
        // CSV is written with an explicit UTF-8 encoding, and disposing the writer also closes the
        // stream from the factory.
        using var outStream = new StreamWriter(getOutStreamFn("text/csv", ".csv"), Encoding.UTF8);
        CsvExport.Export(report, outStream, new CsvExportSettings(settings));
    }

    public static void ExportJson(this IReport report, Func<string, string, Stream> getOutStreamFn,
        NameValueCollection settings)
    {
        // No encoding is passed here, so the StreamWriter uses its default UTF-8 encoding without
        // a byte order mark.
        using var outStream = new StreamWriter(getOutStreamFn("application/json", ".json"));
        JsonExport.Export(report, outStream, new JsonExportSettings(settings));
    }

    public static RdlDocument RenderDocument(Report report, RenderSettings renderSettings, CancellationToken cancel,
        RdlRenderingConfig config, IStreamBuffer buffer, CustomContext customContext = null)
    {
        // Presorting the report comes before creating parameters and building data, which both
        // read this report.
        report.Presort();
        var reportParameters = GetDocumentParameters(report, config);
        // Client values are applied to a fresh parameter collection for this report before they
        // are turned into data parameters.
        ApplyParameters(reportParameters, renderSettings.Parameters);
        // A parameter with no values becomes null; a multi-value one keeps the whole array;
        // otherwise only the first value is used. For example, values [5] give 5, while a
        // multi-value parameter with [1, 2] gives an object array of both.
        var parameters = reportParameters.Select(x => new DataParameter(x.Name, x.ValuesArray.Length != 0
            ? x.MultiValue ? (object[]) x.ValuesArray : ((object[]) x.ValuesArray)[0]
            : null)).ToArray();
        // The resource locator falls back to a default when the report has no Site or the Site has
        // no locator, but the information service may stay null.
        var reportInformationService = report.Site?.GetService<ResourceLocator>() ?? new DefaultResourceLocator();
        var reportInformationService1 = report.Site?.GetService<IReportInformationService>();
        var reportStore = new ReportStore(report, reportInformationService);
        var treeBuilderConfig = new DataTreeBuilderConfig
        {
            LocateDataSource = config.LocateDataSource,
            ResolveCredentials = config.ResolveCredentials
        };
        // Data for every data set is built here with the resolved parameters, the cancellation
        // token and the optional custom context.
        var snapshot = DataTreeBuilder.BuildData(reportStore, cancel, null, treeBuilderConfig, parameters, null,
            reportInformationService1, customContext?.Context);
        // Saving starts before the document is returned, and the task is exposed as
        // SaveToStreamBuffer so callers can wait for the stream to be complete.
        var saveTask = SaveSnapshot(buffer, snapshot);
        // The weak wrapper keeps the live snapshot while it is referenced; once it is collected,
        // the loader reads it back from the buffer under SnapshotStreamName.
        var weakSnapshot = new Weak<ReportDataSnapshot>(snapshot,
            () => ReportDataSnapshot.Load(buffer.OpenRead(SnapshotStreamName)));
        return new RdlDocument(reportStore, parameters, () => weakSnapshot, customContext)
        {
            SaveToStreamBuffer = saveTask
        };
    }

    /// <summary>
    /// Writes the snapshot compressed on a thread-pool task that Task.Run queues at once, so the
    /// write is already under way when RenderDocument returns.
    /// </summary>
    private static Task SaveSnapshot(IStreamBuffer buffer, ReportDataSnapshot snapshot)
    {
        // Note: The task must start running directly at this point. If it would be delayed until it awaited,
        // we would have a race condition on the file contents.
        return Task.Run(() =>
        {
            using var snapshotStream = buffer.OpenWrite(SnapshotStreamName);
            snapshot.Save(snapshotStream, PersistOptions.Compress);
        });
    }

    public static ReportInfo GetReportInfo(Report report, RdlRenderingConfig config = null)
    {
        // Parameter descriptors from the report definition are paired with a runtime collection
        // that has no client values applied, so dependencies are derived from the definition
        // alone.
        var parameters = ConvertParameters(report.ReportParameters, GetDocumentParameters(report, config));
        var result = new ReportInfo
        {
            GalleyModeAllowed = !report.IsFixedPageReport,
            Parameters = parameters.ToArray(),
            Name = report.Name,
            DisplayType = report.CustomProperties?["DisplayType"]?.Value?.EvalConst()?.ToString(),
            SizeType = report.CustomProperties?["SizeType"]?.Value?.EvalConst()?.ToString(),
        };
        return result;
    }

    /// <summary>
    /// Builds the bookmark tree recursively from TOC metadata. Entries without a layout area are
    /// dropped together with their children. A leaf is marked Expanded, so an entry with two child
    /// bookmarks gets Kids of length two and Expanded false. Anything that is not a metadata
    /// dictionary, including null, yields an empty sequence.
    /// </summary>
    private static IEnumerable<object> ExtractBookmarks(IMetadataDictionaryEntry tocEntry)
    {
        if (tocEntry is IMetadataDictionary metadataDictionary)
        {
            return metadataDictionary
                .Select(entry => new
                {
                    entry, 
                    layoutArea = entry.LayoutArea
                })
                .Where(a => a.layoutArea != null)
                .Select(a => new {a.entry, kids = ExtractBookmarks(a.entry).ToArray()})
                .Select(a => new
                {
                    Title = a.entry.Name,
                    ID = a.entry.ID,
                    PageNumber = a.entry.LayoutArea.Page.PageNumber,
                    Kids = a.kids,
                    Expanded = a.kids.Length == 0
                });
        }

        return Enumerable.Empty<object>();
    }

    /// <summary>
    /// Fills in format-specific export defaults only for keys the caller did not set, so caller
    /// values always win. For example, an "XLSX" request that already has MultiSheet=false keeps it
    /// and only gains UseCompression=true. The export type is lowercased before matching, and
    /// unknown types are left unchanged.
    /// </summary>
    public static void AdjustSettings(ExportSettings settings)
    {
        var ee = settings.Settings;
        switch (settings.ExportType.ToLowerInvariant())
        {
            case "doc":
                ee.AddIfAbsent("UseMhtOutput", "on");
                break;
            case "docx":
                ee.AddIfAbsent("FileFormat", "OOXML");
                break;
            case "xlsx":
                ee.AddIfAbsent("UseCompression", "true")
                    .AddIfAbsent("MultiSheet", "true");
                break;
            case "html":
                ee.AddIfAbsent("MhtOutput", "true")
                    .AddIfAbsent("RenderMode", "Paginated")
                    .AddIfAbsent("Interactivity", "false")
                    .AddIfAbsent("OutputTOC", "false");
                break;
            case "pdf":
                ee.AddIfAbsent("EmbedFonts", "All");
                break;
            case "tiff":
                ee.AddIfAbsent("Pagination", "true")
                    .AddIfAbsent("ImageType", "TIFF")
                    .AddIfAbsent("Compression", "Lzw");
                break;
            case "json":
                ee.AddIfAbsent("Formatted", "true");
                break;
            case "view_html":
                // The on-screen viewer HTML gets a TOC and streaming by default, and its Mode
                // follows the request's galley flag.
                ee.AddIfAbsent("OutputTOC", "true")
                    .AddIfAbsent("Mode", settings.GalleyMode ? "Galley" : "Paginated")
                    .AddIfAbsent("EmbedImages", "false")
                    .AddIfAbsent("IncludePageMargins", "true")
                    .AddIfAbsent("Target", "Screen")
                    .AddIfAbsent("StyleStream", "false")
                    .AddIfAbsent("StreamingEnabled", "true")
                    .AddIfAbsent("WebViewer", "true");
                break;
        }
    }

    /// <summary>
    /// Projects each parameter descriptor into an anonymous object for the client. This is a lazy
    /// iterator, so no work happens until it is enumerated.
    /// </summary>
    private static IEnumerable<object> ConvertParameters(ReportParameterCollection parameters,
        ParameterCollection runtimeParameters)
    {
        foreach (var descriptor in parameters)
        {
            dynamic validValues = new ExpandoObject();

            // Collects the names of runtime parameters whose DependentParameters list contains
            // this descriptor's name; the query runs when ToArray is called below.
            var currentParam = runtimeParameters.Where(p =>
                p.DependentParameters.Any(dp => dp.Name == descriptor.Name));
            var dependentParameters = currentParam.Select(p => p.Name);

            // A data set reference takes precedence over static valid values; when there is
            // neither, the object stays empty and serializes as an empty object.
            if (!string.IsNullOrEmpty(descriptor.ValidValues?.DataSetReference?.DataSetName))
            {
                validValues.dataSet = descriptor.ValidValues.DataSetReference;
            }
            else if (descriptor.ValidValues?.ParameterValues.Count > 0)
            {
                validValues.values = descriptor.ValidValues.ParameterValues.Select(v => new
                {
                    label = v.Label.EvalConst(),
                    value = v.Value.EvalConst()
                });
            }

            dynamic defaultValue = new ExpandoObject();

            // Defaults follow the same rule: a data set reference first, then constant values
            // evaluated now, else an empty object.
            if (!string.IsNullOrEmpty(descriptor.DefaultValue?.DataSetReference?.DataSetName))
            {
                defaultValue.dataSet = descriptor.DefaultValue.DataSetReference;
            }
            else if (descriptor.DefaultValue?.Values?.Count > 0)
            {
                defaultValue.values = descriptor.DefaultValue.Values
                    .Select(v => v.EvalConst()).ToArray();
            }

            yield return new
            {
                descriptor.Name,
                descriptor.Prompt,
                DataType = descriptor.DataType.ToString(),
                descriptor.SelectAllValue,
                descriptor.AllowBlank,
                descriptor.Nullable,
                descriptor.MultiValue,
                descriptor.Multiline,
                descriptor.Hidden,
                UsedInQuery = descriptor.UsedInQuery.ToString(),
                DependentParameters = dependentParameters.ToArray(),
                ValidValues = validValues,
                DefaultValue = defaultValue,
                descriptor.DateOnly
            };
        }
    }

    /// <summary>
    /// Returns a dictionary keyed by parameter name that holds each parameter's valid values and
    /// current values after the client values are applied. A null name array selects every
    /// parameter, and a duplicate parameter name would make ToDictionary throw.
    /// </summary>
    public static object ParameterValues(object report, string[] parametersNames,
        Dictionary<string, object[]> parametersValues, RdlRenderingConfig config = null)
    {
        var reportParameters = GetDocumentParameters((Report) report, config);
        ApplyParameters(reportParameters, parametersValues);
        return reportParameters
            .Where(x => parametersNames == null || parametersNames.Contains(x.Name))
            .Select(parameter => new
            {
                parameterName = parameter.Name,
                data = new
                {
                    validValues = parameter.ValidValues.Cast<ParameterValue>().Select(x =>
                        new
                        {
                            value = x.Value,
                            label = string.IsNullOrEmpty(x.Label) && (x.Value == null || x.Value == DBNull.Value)
                                    ? "(null)"
                                    : x.Label,
                        }),
                    values = parameter.Values.Cast<ParameterValue>().Select(pv => pv.Value)
                }
            })
            .ToDictionary(x => x.parameterName, x => x.data);
    }

    /// <summary>
    /// Orders parameters depth-first: each one is pushed after everything in its
    /// DependentParameters list. A Stack enumerates the last push first, so if A lists B, B is
    /// pushed, then A, and the result yields A before B.
    /// </summary>
    private static IEnumerable<Parameter> SortParameters(ParameterCollection parameters)
    {
        Stack<Parameter> sortedParameters = new Stack<Parameter>();
        SortParameters(parameters, sortedParameters, new HashSet<string>());
        return sortedParameters;
    }

    private static void SortParameters(ParameterCollection reportParameters, Stack<Parameter> sortedParameters, HashSet<string> hashParameters)
    {
        foreach (var p in reportParameters)
        {
            // The name set stops a parameter reached through several dependency lists from being
            // pushed more than once.
            if (!hashParameters.Contains(p.Name))
            {
                SortParameters(p.DependentParameters, sortedParameters, hashParameters);
                sortedParameters.Push(p);
                hashParameters.Add(p.Name);
            }
        }
    }

    /// <summary>
    /// Applies client values in the sorted order; parameters missing from the dictionary keep their
    /// current values. A null dictionary changes nothing. The return is true only when every
    /// parameter has a valid value, and the callers in this class ignore it.
    /// </summary>
    private static bool ApplyParameters(ParameterCollection reportParameters,
        Dictionary<string, object[]> parameterValues)
    {
        if (parameterValues != null)
        {
            foreach (var p in SortParameters(reportParameters))
            {
                if (parameterValues.TryGetValue(p.Name, out var paramValue))
                {
                    p.Values.Clear();
                    // For a parameter that allows blanks, an empty value array becomes one
                    // empty-string value rather than no value.
                    if (p.AllowBlank && paramValue.Length == 0)
                    {
                        p.Values.Add(new ParameterValue {Value = Parse(ParameterType.String, string.Empty)});
                    }
                    else
                    {
                        // Select-all is signalled by a JSON object as the first value whose
                        // selectAll field equals "$selectAll"; the parameter then takes all of its
                        // valid values.
                        var selectAll = paramValue.FirstOrDefault() is JObject o &&
                                        o["selectAll"]?.Value<string>() == "$selectAll";

                        p.Values.AddRange(selectAll
                            ? p.ValidValues.Cast<ParameterValue>().ToArray()
                            : Array.ConvertAll(paramValue, v =>
                                new ParameterValue { Value = Parse(p.DataType, v) }));
                    }
                }
            }
        }

        return reportParameters.All(p => p.State == ParameterState.HasValidValue);
    }

    /// <summary>
    /// Formats the value with the invariant culture, then converts it for Boolean, DateTime,
    /// Integer and Float. For example, "1.5" as Float gives 1.5 whatever the server culture, and
    /// "abc" as Integer fails and comes back as the string "abc". Other types always get the
    /// string, and null stays null.
    /// </summary>
    private static object Parse(ParameterType type, object paramValue)
    {
        if (paramValue == null)
        {
            return null;
        }

        var value = string.Format(CultureInfo.InvariantCulture, "{0}", paramValue);
        try
        {
            switch (type)
            {
                case ParameterType.Boolean:
                    return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                case ParameterType.DateTime:
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                case ParameterType.Integer:
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case ParameterType.Float:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }
        catch (FormatException)
        {
        }

        return value;
    }

    /// <summary>
    /// Builds a parameter manager for the report with the default data providers factory and the
    /// optional data source and credential callbacks from config, then returns its parameter
    /// collection.
    /// </summary>
    private static ParameterCollection GetDocumentParameters(Report report, RdlRenderingConfig config = null)
    {
        var treeBuilderConfig = new DataTreeBuilderConfig()
        {
            DataProviders = GrapeCity.BI.Data.DataProviders.DataProvidersFactory.Instance,
            LocateDataSource = config?.LocateDataSource,
            ResolveCredentials = config?.ResolveCredentials
        };

        var parametersManager = DataTreeBuilder.CreateReportParametersManager(report, null,
            treeBuilderConfig, null, null);

        return parametersManager.Parameters;
    }
}
#pragma warning restore CS1591
}
