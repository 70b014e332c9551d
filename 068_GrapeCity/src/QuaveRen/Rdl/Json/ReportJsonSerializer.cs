using System;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    /// <summary>
    /// Utility class to serialize and deserialize a report to/from JSON.
    /// </summary>
    public static class ReportJsonSerializer
    {
        /// <summary>
        /// Built once and shared by every call; the converter instances are created a single time,
        /// and the options object must not be changed after its first use by the serializer.
        /// </summary>
        private static readonly JsonSerializerOptions JsonSerializerOptions = GetSerializerOptions();

        /// <summary>
        /// Deserializes a report from a UTF-8 stream.
        /// </summary>
        /// <typeparam name="T">The type of report.</typeparam>
        /// <param name="utf8Stream">The report UTF-8 stream.</param>
        /// <returns>A task that represents the asynchronous deserialize operation.</returns>
        public static async Task<T> DeserializeAsync<T>(Stream utf8Stream)
        {
            // The caller keeps ownership of the stream; it is neither closed nor rewound here, so
            // reading starts at its current position.
            return await JsonSerializer.DeserializeAsync<T>(utf8Stream, JsonSerializerOptions);
        }

        /// <summary>
        /// Serializes a report to a string.
        /// </summary>
        /// <param name="report">Report to serialize.</param>
        /// <returns>JSON representation of the report.</returns>
        public static string Serialize(Report report)
        {
            // The whole report is written into memory before returning, so a large report needs
            // room for the full JSON text at once.
            var sb = new StringBuilder();
            using (var stringWriter = new StringWriter(sb))
            {
                // The writer is disposed before the builder is read; disposing a StringWriter
                // leaves the StringBuilder contents intact.
                Save(report, stringWriter);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Deserializes a report from a string.
        /// </summary>
        /// <param name="json">Report JSON representation.</param>
        /// <returns>Deserialized report.</returns>
        public static Report Deserialize(string json)
        {
            // A null string makes the StringReader constructor throw before any JSON is parsed.
            return Load(new StringReader(json));
        }

        /// <summary>
        /// Serializes a report to file.
        /// </summary>
        /// <param name="report">Instance of Report class.</param>
        /// <param name="file">File where report will be saved.</param>
        public static void Save(Report report, FileInfo file)
        {
            // FileInfo.Create overwrites an existing file, so a failed serialization can leave an
            // empty or partial file behind.
            using (var fs = file.Create())
            {
                Save(report, fs);
            }
        }

        /// <summary>
        /// Serializes a report to stream.
        /// </summary>
        /// <param name="report">Instance of Report class.</param>
        /// <param name="output">Stream to write.</param>
        public static void Save(Report report, Stream output)
        {
            // Disposing the StreamWriter also closes the caller's stream, so the stream cannot be
            // used after this call. The text is written as UTF-8 without a byte order mark.
            using (var writer = new StreamWriter(output))
            {
                Save(report, writer);
            }
        }

        /// <summary>
        /// Serializes a report to a text writer.
        /// </summary>
        /// <param name="report">Instance of Report class.</param>
        /// <param name="textWriter">The writer to write to.</param>
        internal static void Save(Report report, TextWriter textWriter)
        {
            // The full JSON text is built in memory first and written in one call, so nothing
            // reaches the writer if serialization throws.
            string formatted = JsonSerializer.Serialize(report, JsonSerializerOptions);
            textWriter.Write(formatted);
        }

        /// <summary>
        /// Deserializes a report from a file.
        /// </summary>
        /// <param name="file">File to deserialize report from.</param>
        /// <returns>Instance of deserialized Report class.</returns>
        public static Report Load(FileInfo file)
        {
            // The file is opened read-only and closed when loading finishes, even if
            // deserialization throws.
            using (var fs = file.OpenRead())
            {
                return Load(fs);
            }
        }

        /// <summary>
        /// Deserializes a report from a stream.
        /// </summary>
        /// <param name="input">Stream to deserialize report from.</param>
        /// <returns>Instance of deserialized Report class.</returns>
        public static Report Load(Stream input)
        {
            // Disposing the StreamReader closes the caller's stream. The encoding is detected from
            // a byte order mark and falls back to UTF-8.
            using (var reader = new StreamReader(input))
            {
                return Load(reader);
            }
        }

        /// <summary>
        /// Deserializes a report from a text reader.
        /// </summary>
        /// <param name="textReader">Text reader to deserialize report from.</param>
        /// <returns>Instance of deserialized Report class.</returns>
        internal static Report Load(TextReader textReader)
        {
            // The whole input is read into one string before parsing, so memory use grows with the
            // size of the input.
            string reportJson = textReader.ReadToEnd();
            // Empty input or the JSON literal null does not give a report: empty text throws a
            // JsonException, and the literal null returns null.
            var report = JsonSerializer.Deserialize<Report>(reportJson, JsonSerializerOptions);
            return report;
        }

        /// <summary>
        /// Returns serializer options taking into account default values of properties.
        /// </summary>
        /// <param name="formatted">Indented or not.</param>
        /// <returns>Json Serializer Options.</returns>
        public static JsonSerializerOptions GetSerializerOptions(bool formatted = false)
        {
            // The order of the converters matters: for each type the serializer uses the first
            // converter in the list that can handle it, so a specific converter must come before
            // any more general one for the same type. The relaxed encoder leaves characters such
            // as quotes, angle brackets and non-ASCII text unescaped, so the output must not be
            // placed directly inside HTML or script. Because null properties are skipped, reading
            // back a missing property leaves that property at the default value its constructor
            // sets.
            var serializerOptions = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = formatted,
                IgnoreNullValues = true,       //skipping properties with null values
                IgnoreReadOnlyProperties = false,
                AllowTrailingCommas = true,     //enables hand edited json files written with commas after last member to be read in
                Converters =
                {
                    new JsonStringEnumConverter(),
                    new ExpressionInfoConverter(),
                    new ReportConverter2(),
                    new DataSetConverter2(),
                    new PageConverter(),
                    new LengthConverter(),
                    new ReportParameterConverter2(),
                    new StyleConverter(),
                    new VisibilityConverter(),
                    new ReportItemConverter(),
                    new ReflectiveObjectConverter<Border>(),
                    new ReflectiveObjectConverter<DefaultValue>(),
                    new ReflectiveObjectConverter<CustomPropertyDefinition>(),
                    new ReflectiveObjectConverter<Design.ReportItem>(),
                    new ReflectiveObjectConverter<Design.ReportStyle>(),
                    new ReflectiveObjectConverter<Design.CustomPaletteInfo>(),
                    new ReflectiveObjectConverter<Design.ToggleImage>(),
                    new ReflectiveObjectConverter<Design.UserSort>(),
                    new ReflectiveObjectConverter<Design.Filter>(),
                    new ReflectiveObjectConverter<Design.TablixHeader>(),
                    new ReflectiveObjectConverter<Design.TablixMember>(),
                    new ReflectiveObjectConverter<Design.TablixHierarchy>(),
                    new ReflectiveObjectConverter<Design.TablixCell>(),
                    new ReflectiveObjectConverter<Design.TablixRow>(),
                    new ReflectiveObjectConverter<Design.TablixBody>(),
                    new ReflectiveObjectConverter<Design.SortExpression>(),
                    new ReflectiveObjectConverter<Design.Group>(),
                    new ReflectiveObjectConverter<Design.DVBar>(),
                    new ReflectiveObjectConverter<Design.DVGlobalLegend>(),
                    new ReflectiveObjectConverter<Design.DVAxis>(),
                    new ReflectiveObjectConverter<Design.DVLegend>(),
                    new ReflectiveObjectConverter<Design.DVPlotArea>(),
                    new ReflectiveObjectConverter<Design.DVSubfield>(),
                    new ReflectiveObjectConverter<Design.DVEncodingField>(),
                    new ReflectiveObjectConverter<Design.DVAggregateEncoding>(),
                    new ReflectiveObjectConverter<Design.DVDetailEncoding>(),
                    new ReflectiveObjectConverter<Design.DVCategoryEncoding>(),
                    new ReflectiveObjectConverter<Design.DVValueAggregateEncoding>(),
                    new ReflectiveObjectConverter<Design.DVPlotEncodings>(),
                    new ReflectiveObjectConverter<Design.DVTextConfig>(),
                    new ReflectiveObjectConverter<Design.DVTooltipConfig>(),
                    new ReflectiveObjectConverter<Design.DVLineStyle>(),
                    new ReflectiveObjectConverter<Design.DVPlotConfig>(),
                    new ReflectiveObjectConverter<Design.DVPlot>(),
                    new ReflectiveObjectConverter<Design.DVHeaderFooter>(),
                    new ReflectiveObjectConverter<Design.Section>(),
                    new ReflectiveObjectConverter<Design.Page>(),
                    new ReflectiveObjectConverter<Design.Query>(),
                    new ReflectiveObjectConverter<Design.Report>(),
                    new ReflectiveObjectConverter<Design.Layer>(),
                    new ReflectiveObjectConverter<Design.DocumentMap>(),
                    new ReflectiveObjectConverter<Design.FixedPageItem>(),
                    new ReflectiveObjectConverter<Design.TableCell>(),
                    new ReflectiveObjectConverter<Design.TableRow>(),
                    new ReflectiveObjectConverter<Design.TableColumn>(),
                    new ReflectiveObjectConverter<Design.TableHeader>(),
                    new ReflectiveObjectConverter<Design.TableFooter>(),
                    new ReflectiveObjectConverter<Design.TableDetails>(),
                    new ReflectiveObjectConverter<Design.TableGroup>(),
                    new ReflectiveObjectConverter<Design.Code49Options>(),
                    new ReflectiveObjectConverter<Design.DataMatrixOptions>(),
                    new ReflectiveObjectConverter<Design.Ean128Fnc1Options>(),
                    new ReflectiveObjectConverter<Design.GS1CompositeOptions>(),
                    new ReflectiveObjectConverter<Design.MaxiCodeOptions>(),
                    new ReflectiveObjectConverter<Design.MicroPDF417Options>(),
                    new ReflectiveObjectConverter<Design.MicroQRCodeOptions>(),
                    new ReflectiveObjectConverter<Design.Pdf417Options>(),
                    new ReflectiveObjectConverter<Design.QRCodeOptions>(),
                    new ReflectiveObjectConverter<Design.QuietZone>(),
                    new ReflectiveObjectConverter<Design.RssExpandedStacked>(),
                    new ReflectiveObjectConverter<Design.SupplementOptions>(),
                    new ReflectiveObjectConverter<Design.TableOfContentsLevel>(),
                    new ReflectiveObjectConverter<Design.Point>(),
                    new ReflectiveObjectConverter<Design.Action>(),
                    new ReflectiveObjectConverter<Design.Drillthrough>(),
                    new ReflectiveObjectConverter<Design.Parameter>(),
                    new ReflectiveObjectConverter<Design.LocalizationResource>(),
                    new ReflectiveObjectConverter<Design.LocalizationItem>(),
                    new ReflectiveObjectConverter<Design.BandedListBand>(),
                    new ReflectiveObjectConverter<Design.BandedListGroup>()
                },
            };
            // A new instance is returned on every call, so a caller may change it without
            // affecting the shared static options.
            return serializerOptions;
        }
    }
}
