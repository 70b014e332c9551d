// Moved unchanged out of ReportEval.cs: the evaluation context and the MakeContext entry points name the page
// renderer (ReportItems over layout areas, PageInformationProvider, CumulativeTotals, ColorScaleRenderer), which is not built yet.
using System;
using System.Collections.Generic;
using System.Linq;
using ar = GrapeCity.QuaveRen;
using de = GrapeCity.Enterprise.Data.DataEngine;
using er = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using ee = GrapeCity.Enterprise.Data.Expressions;

using es = GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ur_i = GrapeCity.QuaveRen.Core.Rendering.Charts;
using ur_r = GrapeCity.QuaveRen.Rendering;

using Globalization = System.Globalization;
using Linq = System.Linq;
using Text = System.Text;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using rm = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen
{
    public static partial class ReportEval
    {
        /// <summary>
        /// Creates an evaluation context from the report and page information.
        /// </summary>
        public static ar.Expressions.IEvaluationContext MakeContext(ar.Extensibility.Rendering.IReportInformationService reportInfo,
                                                                    ar.Layout.IPageInformationService pageInfo,
                                                                    IReadOnlyDictionary<string, object> customContext = null,
                                                                    Lazy<ar.Expressions.Remote.GlobalDataTypes.Parameters> parameters = null)
        {
            var globals = new ar.Expressions.Remote.GlobalDataTypes.Globals(reportInfo, pageInfo);
            var user = new ar.Expressions.Remote.GlobalDataTypes.User(reportInfo.UserID, reportInfo.Language);
            var reportItems = new ar.Expressions.Remote.GlobalDataTypes.ReportItems(pageInfo, null);
            // There is no report here, so Theme, DataSources and DataSets are null. Parameters
            // default to an empty collection when none are given.
            return new EvaluationContext(null, parameters, null, 0,
                                         culture: CultureFromLanguage(reportInfo.Language),
                                         globals: globals,
                                         user: user,
                                         reportItems: reportItems,
                                         customContextFields: customContext);
        }

        /// <summary>
        /// Creates an evaluation context for the specified report.
        /// </summary>
        public static ar.Expressions.IEvaluationContext MakeContext(rm.Report report,
                                                                    ar.Expressions.ThemeService themeService,
                                                                    ar.Extensibility.Rendering.IReportInformationService reportInfo,
                                                                    ResourceLocator resourceLocator,
                                                                    Lazy<ar.Expressions.Remote.GlobalDataTypes.Parameters> parameters = null,
                                                                    int themeIndex = 0,
                                                                    IReadOnlyDictionary<string, object> customContext = null)
        {
            // Unlike the report, reportInfo may be null. User then gets a null user ID and
            // language.
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // Page information is built from the report definition itself, because no page
            // information is passed to this overload.
            ar.Layout.IPageInformationService pageInfo = new ur_i.PageInformationService(report);
            return new EvaluationContext(report, parameters, themeService, themeIndex,
                                         resourceLocator: resourceLocator,
                                         culture: CultureFromLanguage(ee.Evaluation.ExpressionExtensions.EvalConstString(report.Language)),
                                         globals: new ar.Expressions.Remote.GlobalDataTypes.Globals(reportInfo, pageInfo),
                                         user: new ar.Expressions.Remote.GlobalDataTypes.User(reportInfo?.UserID, reportInfo?.Language),
                                         reportItems: new ar.Expressions.Remote.GlobalDataTypes.ReportItems(pageInfo, null),
                                         customContextFields: customContext);
        }

        /// <summary>
        /// An empty or null language means the current culture. A name the runtime rejects is
        /// rethrown as ArgumentException with a message that includes the language.
        /// </summary>
        private static Globalization.CultureInfo CultureFromLanguage(string language)
        {
            Globalization.CultureInfo culture;
            if (string.IsNullOrEmpty(language))
            {
                culture = Globalization.CultureInfo.CurrentCulture;
            }
            else
            {
                try
                {
                    culture = new Globalization.CultureInfo(language);
                }
                catch (ArgumentException ex)
                {
                    throw new ArgumentException(string.Format(ur_r.Properties.Resources.InvalidReportLanguageFormat, language), ex);
                }
            }

            // A neutral culture such as "en" is turned into a specific one, so number and date
            // formatting has regional data.
            if (culture.IsNeutralCulture)
                culture = Globalization.CultureInfo.CreateSpecificCulture(culture.Name);
            return culture;
        }

        /// <summary>
        /// The context serves named values (Parameters, Globals, User, ReportItems, Code, Theme,
        /// DataSources, DataSets and custom fields) and built-in functions. Names it does not know
        /// fall through to the custom code object.
        /// </summary>
        private sealed class EvaluationContext : ar.Expressions.IEvaluationContext, er.IExpressionContext, ee.Evaluation.IDynamicObject
        {
            private readonly Lazy<object> _customCode;
            private readonly ar.Layout.IPageInformationService _pageInfo;
            private readonly ResourceLocator _resourceLocator;
            public Globalization.CultureInfo Culture { get; }
            private readonly IDictionary<string, object> _contextValues;
            private readonly Func<int, Lazy<object>> _forkTheme;

            /// <summary>
            /// Returns null lazily when there is no report or theme service, or the index is past
            /// the report's theme list.
            /// </summary>
            static private Lazy<object> CreateTheme(rm.Report report, ar.Expressions.ThemeService themeService, int themeIndex) =>
                new Lazy<object>(() =>
                {
                    if (report == null || themeService == null || themeIndex >= report.Themes.Count)
                        return null;
                    return new ur_i.ThemeAccessor(themeService.LoadTheme(report.Themes[themeIndex]));
                });

            public EvaluationContext(rm.Report report = null,
                                      Lazy<ar.Expressions.Remote.GlobalDataTypes.Parameters> parameters = null,
                                      ar.Expressions.ThemeService themeService = null,
                                      int themeIndex = 0,
                                      ar.Expressions.Remote.GlobalDataTypes.DataSources dataSources = null,
                                      ar.Expressions.Remote.GlobalDataTypes.DataSets dataSets = null,
                                      ar.Layout.IPageInformationService pageInfo = null,
                                      ResourceLocator resourceLocator = null,
                                      Globalization.CultureInfo culture = null,
                                      ar.Expressions.Remote.GlobalDataTypes.Globals globals = null,
                                      ar.Expressions.Remote.GlobalDataTypes.User user = null,
                                      ar.Expressions.Remote.GlobalDataTypes.ReportItems reportItems = null,
                                      IReadOnlyDictionary<string, object> customContextFields = null)
            {
                // "Code" may be given either as a Lazy<object> or as a plain value. A plain value
                // is wrapped so it is read only on first use.
                if (customContextFields != null && customContextFields.ContainsKey("Code"))
                    _customCode = customContextFields["Code"] as Lazy<object> ?? new Lazy<object>(() => customContextFields["Code"]);
                _pageInfo = pageInfo;
                _resourceLocator = resourceLocator;
                Culture = culture;

                _forkTheme = idx => CreateTheme(report, themeService, idx);

                // Explicit data sources take precedence. The report's own list is built only when
                // none were passed and a report exists. Otherwise the value is null.
                var dss = new Lazy<object>(() => dataSources != null || report == null ? dataSources : new ar.Expressions.Remote.GlobalDataTypes.DataSources
                {
                    AllDataSources = Linq.Enumerable.ToList(Linq.Enumerable.Select(report.DataSources, ds => new ar.Expressions.Remote.GlobalDataTypes.DataSource
                    {
                        Name = ds.Name,
                        DataProvider = ds.ConnectionProperties.DataProvider,
                        DataSourceReference = ds.DataSourceReference
                    }))
                });

                // The data set list is built lazily. Rewriting command text evaluates query
                // parameters through this same context, and that can only happen once construction
                // has finished.
                var dsets = new Lazy<object>(() =>
                {
                    if (dataSets != null || report == null)
                        return dataSets;

                    var reportDataSources = Linq.Enumerable.ToArray(report.DataSources);

                    return new ar.Expressions.Remote.GlobalDataTypes.DataSets
                    {
                        AllDataSets = Linq.Enumerable.ToList(Linq.Enumerable.Select(report.DataSets, ds => CreateDataSet(ds, reportDataSources, this)))
                    };
                });

                // Names are matched ignoring case, so "parameters" finds "Parameters". Lazy
                // entries are computed once, on first read.
                _contextValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    {"Parameters", new Lazy<object>(() => parameters?.Value ?? new ar.Expressions.Remote.GlobalDataTypes.Parameters(new ar.Expressions.ExpressionObjectModel.ParameterCollection())) },
                    {"Globals", globals},
                    {"User", user},
                    {"ReportItems", reportItems},
                    {"Code", _customCode},
                    {"Theme", CreateTheme(report, themeService, themeIndex) },
                    {"DataSources", dss },
                    {"DataSets", dsets }
                };

                // "Code" is skipped because it is already present. Any other custom key that
                // equals a built-in name ignoring case makes Add throw ArgumentException.
                if (customContextFields != null)
                    foreach (var field in customContextFields)
                        if (field.Key != "Code")
                            _contextValues.Add(field);
            }

            /// <summary>
            /// The dictionary is copied, so the fork's Globals, ReportItems and Theme do not affect
            /// the parent. Other Lazy entries are the same instances, so their values are computed
            /// once for the parent and all forks.
            /// </summary>
            private EvaluationContext(EvaluationContext current, ar.Expressions.RenderingContext renderingContext)
            {
                _contextValues = new Dictionary<string, object>(current._contextValues)
                {
                    ["Globals"] = ((ar.Expressions.Remote.GlobalDataTypes.Globals)current._contextValues["Globals"]).Fork(renderingContext.PageInfo),
                    ["ReportItems"] = new ar.Expressions.Remote.GlobalDataTypes.ReportItems(renderingContext.PageInfo, renderingContext.LayoutArea),
                    ["Theme"] = current._forkTheme(renderingContext.ThemeIndex)
                };
                _pageInfo = renderingContext.PageInfo;
                _customCode = current._customCode;
                _forkTheme = current._forkTheme;
                Culture = current.Culture;
            }

            public ar.Expressions.IEvaluationContext Fork(ar.Expressions.RenderingContext renderingContext)
                => new EvaluationContext(this, renderingContext ?? throw new ArgumentNullException(nameof(renderingContext)));

            public object GetValue(string name)
            {
                object x;
                // Lazy entries are unwrapped on read. Plain entries, including null ones, are
                // returned as they are.
                if (_contextValues.TryGetValue(name, out x))
                {
                    var xValue = x as Lazy<object>;
                    return xValue != null ? xValue.Value : x;
                }

                // For unknown names, the value comes from the custom code object when it is an
                // IDynamicObject. Otherwise the result is null.
                var d = _customCode != null ? _customCode.Value : null;
                var dynamicObject = d as ee.Evaluation.IDynamicObject;
                if (dynamicObject == null)
                    return null;

                return dynamicObject.GetValue(name);
            }

            /// <summary>
            /// Built-in function names are matched ignoring case. ColorScale3 needs exactly 7
            /// arguments and ColorScale2 exactly 5. Any other count gives "Transparent". Numeric
            /// arguments that are null or do not parse become 0. Colour arguments are cast to
            /// string.
            /// </summary>
            public object Invoke(string name, object[] args)
            {
                if (string.Equals(name, "CumulativeTotal", StringComparison.OrdinalIgnoreCase))
                {
                    // Totals need page data, so the result is null unless the page info is a
                    // PageInformationProvider.
                    var provider = _pageInfo as ur_i.PageInformationProvider;
                    if (provider == null)
                        return null;
                    return ur_i.CumulativeTotals.Calculate(provider, args);
                }
                else if (string.Equals(name, "RunningValue", StringComparison.OrdinalIgnoreCase))
                {
                    var provider = _pageInfo as ur_i.PageInformationProvider;
                    if (provider == null)
                        return null;
                    return ur_i.CumulativeTotals.Calculate(provider, args);
                }
                else if(string.Equals(name, "IconSet", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.IconSet, args, _resourceLocator);
                else if (string.Equals(name, "RangeBar", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.RangeBar, args);
                else if (string.Equals(name, "RangeBarProgress", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.RangeBarProgress, args);
                else if (string.Equals(name, "DataBar", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.DataBar, args);
                else if (string.Equals(name, "Gradient", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.Gradient, args);
                else if (string.Equals(name, "Hatch", StringComparison.OrdinalIgnoreCase))
                    return new ur_r.GraphicalRenderers.DataVisualizerInfo(ur_r.GraphicalRenderers.DataVisualizerType.Hatch, args);
                else if (string.Equals(name, "ColorScale3", StringComparison.OrdinalIgnoreCase))
                    return ee.Evaluation.Variant.FromObject(args.Length == 7
                        ? ur_i.ColorScaleRenderer.GetColorScale3(
                            ConvertToDoubleOrDefault(args[0]),
                            ConvertToDoubleOrDefault(args[1]),
                            ConvertToDoubleOrDefault(args[2]),
                            ConvertToDoubleOrDefault(args[3]),
                            (string)args[4],
                            (string)args[5],
                            (string)args[6]
                        )
                        : "Transparent");
                else if (string.Equals(name, "ColorScale2", StringComparison.OrdinalIgnoreCase))
                    return ee.Evaluation.Variant.FromObject(args.Length == 5
                        ? ur_i.ColorScaleRenderer.GetColorScale2(
                            ConvertToDoubleOrDefault(args[0]),
                            ConvertToDoubleOrDefault(args[1]),
                            ConvertToDoubleOrDefault(args[2]),
                            (string)args[3],
                            (string)args[4]
                            )
                        : "Transparent");
                else if (string.Equals(name, "GetFields", StringComparison.OrdinalIgnoreCase))
                    return ee.Evaluation.Variant.FromObject(new ar.Expressions.Remote.GlobalDataTypes.Fields()
                    {
                        AllFields = args.Cast<er.Field>().Select(f => new ar.Expressions.Remote.GlobalDataTypes.Field()
                        {
                            Name = f.Name,
                            Value = f.Value
                        }).ToArray()
                    });
                else if (string.Equals(name, "MapPoint", StringComparison.OrdinalIgnoreCase))
                {
                    // Latitude and longitude are parsed with the invariant culture. A value that
                    // fails to parse becomes 0. Note that GeoPoint takes longitude first.
                    Double.TryParse(args[0].ToString(), Globalization.NumberStyles.Float, Globalization.CultureInfo.InvariantCulture, out var lat);
                    Double.TryParse(args[1].ToString(), Globalization.NumberStyles.Float, Globalization.CultureInfo.InvariantCulture, out var lon);
                    return ee.Evaluation.Variant.FromObject(new ar.Extensibility.Rendering.Components.Map.GeoData.GeoPoint(lon, lat));
                }
                else if (string.Equals(name, "Quarter", StringComparison.OrdinalIgnoreCase) && args.Length == 1)
                {
                    // Quarter and QuarterName apply only with exactly one argument. Other counts
                    // fall through to the custom code. A date that does not parse gives
                    // Variant.Null. Parsing uses the current culture.
                    if (!DateTime.TryParse(args[0].ToString(), out var date))
                        return ee.Evaluation.Variant.Null;
                    return ee.Evaluation.Variant.FromObject(date.GetQuarter());
                }
                else if (string.Equals(name, "QuarterName", StringComparison.OrdinalIgnoreCase) && args.Length == 1)
                    return DateTime.TryParse(args[0].ToString(), out var date) ? ee.Evaluation.Variant.FromObject(date.GetQuarterName(Culture)) : ee.Evaluation.Variant.Null;
                // Names that no built-in function handles go to the custom code object. The result
                // is null when there is none.
                var d = _customCode != null ? _customCode.Value : null;
                var dynamicObject = d as ee.Evaluation.IDynamicObject;
                if (dynamicObject == null)
                {
                    return null;
                }

                return dynamicObject.Invoke(name, args);
            }

            static private double ConvertToDoubleOrDefault(object value)
            {
                double result;
                // The value's string form is parsed with the current culture. Null or text that
                // does not parse gives 0.
                return value != null && double.TryParse(value.ToString(), out result) ? result : 0;
            }

            private static ar.Expressions.Remote.GlobalDataTypes.DataSet CreateDataSet(rm.IDataSet ds, rm.DataSource[] dataSources, ar.Expressions.IEvaluationContext context)
            {
                var result = new ar.Expressions.Remote.GlobalDataTypes.DataSet
                {
                    Name = ds.Name,
                    CommandText = (string)ds.Query.CommandText,
                };

                // The data source is matched by name ignoring case. If none matches,
                // RewrittenCommandText is left unset.
                var dss = dataSources.FirstOrDefault(dSrc => string.Equals(dSrc.Name, ds.Query.DataSourceName, System.StringComparison.OrdinalIgnoreCase));
                if (dss != null)
                    result.RewrittenCommandText = ReportEval.GenerateRewrittenCommandText(
                        dss.ConnectionProperties?.DataProvider,
                        (string)ee.Evaluation.ExpressionExtensions.EvalConst(ds.Query.CommandText, false),
                        ds.Query.QueryParameters,
                        context);

                return result;
            }
        }
    }
}
