/*
 * Builds the System.Text.Json settings used to turn interactive-rendering state into JSON and
 * back: report and data snapshots, data-tree scopes and regions, parameter info, subreport
 * templates, variants, aggregates and map geometry. Each call constructs a new options object with
 * a fixed list of converters. The converters in this namespace, such as the snapshot, scope and
 * variant converters, pass these same options into their nested JsonSerializer calls, so any value
 * they serialize inside themselves is also handled by this list.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    /// <summary>
    /// Holds no state, and every caller gets its own options instance, so adding a converter here
    /// changes both reading and writing for every caller.
    /// </summary>
    internal static class JsonOptionsFactory
    {
        /// <summary>
        /// formatted only switches indentation on. It does not change which properties are written
        /// or how values are converted, so indented and compact output read back the same way.
        /// </summary>
        public static JsonSerializerOptions GetOptions(bool formatted = false)
        {
            // System.Text.Json tries converters in list order and uses the first whose CanConvert
            // accepts the type, so a converter placed earlier can shadow a more specific one
            // placed later. IgnoreNullValues drops null properties when objects are written by the
            // default serializer. UnsafeRelaxedJsonEscaping leaves characters such as < > & and
            // non-ASCII text literal instead of escaping them. The boolean given to each
            // ObjectJsonConverter is chosen per type and interpreted by that converter.
            return new JsonSerializerOptions
            {
                WriteIndented = formatted,
                IgnoreNullValues = true,
                IgnoreReadOnlyProperties = false,
                AllowTrailingCommas = true,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                Converters =
                {
                    new JsonStringEnumConverter() ,
                    new DictionaryConverterFactory(),
                    new ReadOnlyListConverterFactory(),
                    new DoubleConverter(),
                    new ExpressionInfoConverter(),
                    new GrapeCity.QuaveRen.Core.Rendering.Interactivity.VariantConverter(),
                    new AggregateJsonConverter(),
                    new ObjectConverter(),
                    new ReportSnapshotConverter(),
                    new ReportDataSnapshotConverter(),
                    new ObjectJsonConverter<DataDefinitions.Sort>(false),
                    new ObjectJsonConverter<DataDefinitions.Content>(false),
                    new ObjectJsonConverter<DataDefinitions.Group>(false),
                    new ObjectJsonConverter<DataDefinitions.Filter>(false),
                    new ObjectJsonConverter<DataDefinitions.Parameter>(false),
                    new ObjectJsonConverter<DataDefinitions.TablixMember>(false),
                    new ObjectJsonConverter<DataDefinitions.TablixRow>(false),
                    new ObjectJsonConverter<DataDefinitions.Region>(true),
                    new ObjectJsonConverter<DataTree<object>.DataRegion>(true),
                    new ObjectJsonConverter<DataTree<Aggregate>.DataRegion>(true),
                    new ObjectJsonConverter<DataTree<object>.TablixRow>(false),
                    new ObjectJsonConverter<DataTree<Aggregate>.TablixRow>(false),
                    new ObjectJsonConverter<DataTree<object>.TablixMember>(false),
                    new ObjectJsonConverter<DataTree<Aggregate>.TablixMember>(false),
                    new ObjectJsonConverter<DataTree<object>.Snapshot>(false),
                    new ObjectJsonConverter<DataTree<Aggregate>.Snapshot>(false),
                    new ScopeConverter<object>(),
                    new ScopeConverter<Aggregate>(),
                    new ObjectJsonConverter<ReportParameterInfo<Variant>>(false),
                    new ObjectJsonConverter<ReportParameterInfo<object>>(false),
                    new ObjectJsonConverter<SubreportsInfo>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPoint>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoLine>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoLinearRing>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPolygon>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoTriangle>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoMultiPoint>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoGeometryCollection>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoLineString>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoMultiLineString>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoMultiPolygon>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPolyhedralSurface>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoTin>(false),
                    new ObjectJsonConverter<GrapeCity.QuaveRen.Rendering.GraphicalRenderers.DataVisualizerInfo>(false),
                    new ObjectJsonConverter<DefaultResourceLocator>(false)
                }
            };
        }
    }
}
