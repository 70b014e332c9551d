/*
 * Converts Report objects to and from JSON text with System.Text.Json, using one shared options
 * instance built by GetSerializerOptions. The public overloads for strings, files and streams all
 * pass through the internal TextWriter and TextReader methods. Those methods build or read the
 * whole JSON as a single string rather than streaming it. DeserializeAsync is the exception: it is
 * generic and parses straight from a UTF-8 stream with the same options. The options carry the
 * converter list that decides how each model type is written, so any new model type that needs
 * special handling is registered there.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    using Border = GrapeCity.QuaveRen.PageReportModel.Border;

    /// <summary>
    /// Holds no state apart from the options field, so every method can be called independently and
    /// in any order.
    /// </summary>
    public static class ReportJsonSerializer
    {
        /// <summary>
        /// Built once with formatted set to false, so Serialize and Save always write compact,
        /// unindented JSON. System.Text.Json locks an options instance after its first use, so this
        /// shared instance must not be changed later; callers who want indented output should use
        /// their own result from GetSerializerOptions(true).
        /// </summary>
        private static readonly JsonSerializerOptions JsonSerializerOptions = GetSerializerOptions();

        /// <summary>
        /// Reads the stream asynchronously without disposing it, so the caller keeps ownership. T
        /// can be any type, and the registered converters still apply to any model types it
        /// contains.
        /// </summary>
        public async static Task<T> DeserializeAsync<T>(Stream utf8Stream)
        {
            T deserialized = await JsonSerializer.DeserializeAsync<T>(utf8Stream, JsonSerializerOptions);
            return deserialized;
        }

        /// <summary>
        /// Writes into a StringBuilder through the same Save path used for files and streams, so
        /// string output and file output are identical.
        /// </summary>
        public static string Serialize(Report report)
        {
            var sb = new System.Text.StringBuilder();
            using (var tw = new StringWriter(sb))
            {
                Save(report, tw);
            }
            // Reading the builder after the writer is disposed is fine, because the StringBuilder
            // is a separate object that the writer only appends to.
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same Load path as files, so a string and a file with the same text parse to the
        /// same result.
        /// </summary>
        public static Report Deserialize(string json)
        {
            return Load(new StringReader(json));
        }

        /// <summary>
        /// The file is truncated before writing, so no bytes of any previous content remain after
        /// the new JSON.
        /// </summary>
        public static void Save(Report report, FileInfo file)
        {
            // Disposing this stream at the end of the method is harmless, because the StreamWriter
            // in Save(Report, Stream) has already closed it.
            using var stream = file.Open(FileMode.Create, FileAccess.Write);
            Save(report, stream);
        }

        /// <summary>
        /// Disposing the StreamWriter also closes the output stream, so the caller cannot keep
        /// writing to it afterwards. The writer's default encoding is UTF-8 without a byte order
        /// mark.
        /// </summary>
        public static void Save(Report report, Stream output)
        {
            using (var textWriter = new StreamWriter(output))
            {
                Save(report, textWriter);
            }
        }

        internal static void Save(Report report, TextWriter textWriter)
        {
            // The whole report is serialized into memory before any text is written, so a failed
            // serialization leaves the writer untouched.
            var json = JsonSerializer.Serialize(report, JsonSerializerOptions);
            textWriter.Write(json);
        }

        public static Report Load(FileInfo file)
        {
            // Both the stream and the StreamReader inside Load(Stream) close the file, so the file
            // handle is released once the report is returned.
            using var stream = file.OpenRead();
            return Load(stream);
        }

        public static Report Load(Stream input)
        {
            // StreamReader detects the encoding from a byte order mark and falls back to UTF-8
            // when there is none; disposing it also closes the input stream.
            using (var reader = new StreamReader(input))
                return Load(reader);
        }

        internal static Report Load(TextReader textReader)
        {
            // Reads all remaining text first. Malformed JSON then throws a JsonException, and the
            // literal null returns null instead of a Report.
            var json = textReader.ReadToEnd();
            return JsonSerializer.Deserialize<Report>(json, JsonSerializerOptions);;
        }

        /// <summary>
        /// Returns a new instance on every call, so callers can change their copy without touching
        /// the shared field.
        /// </summary>
        public static JsonSerializerOptions GetSerializerOptions(bool formatted = false)
        {
            // UnsafeRelaxedJsonEscaping writes characters such as <, > and non-ASCII letters
            // unescaped. IgnoreNullValues leaves null properties out of the output. MaxDepth of
            // 256 allows much deeper nesting than the default of 64. System.Text.Json uses the
            // first converter in the list whose CanConvert accepts a type, so the specific
            // converters placed before the reflective ones take precedence for any type both could
            // handle.
            return new JsonSerializerOptions
            {
                Encoder =  JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = formatted,
                IgnoreNullValues = true,
                IgnoreReadOnlyProperties = false,
                AllowTrailingCommas =  true,
                MaxDepth = 256,
                Converters =
                {
                    new JsonStringEnumConverter(),

                    new ExpressionInfoJsonConverter(),
                    new ReportJsonConverter(),
                    new DataSetJsonConverter(),
                    new PageJsonConverter(),
                    new LengthJsonConverter(),
                    new ReportParameterJsonConverter(),
                    new StyleJsonConverter(),
                    new VisibilityJsonConverter(),
                    new CoderJsonConverter<PartItem>(PartItemMapping.Instance),
                    new ReportItemJsonConverter(),

                    new ReflectiveJsonConverter<Border>(),
                    new ReflectiveJsonConverter<DefaultValue>(),
                    new ReflectiveJsonConverter<CustomPropertyDefinition>(),
                    new ReflectiveJsonConverter<BackgroundImage>(),
                    new ReflectiveJsonConverter<Design.ReportItem>(),
                    new ReflectiveJsonConverter<Design.ReportStyle>(),
                    new ReflectiveJsonConverter<Design.CustomPaletteInfo>(),
                    new ReflectiveJsonConverter<Design.ToggleImage>(),
                    new ReflectiveJsonConverter<Design.UserSort>(),
                    new ReflectiveJsonConverter<Design.Filter>(),
                    new ReflectiveJsonConverter<Design.TablixHeader>(),
                    new ReflectiveJsonConverter<Design.TablixMember>(),
                    new ReflectiveJsonConverter<Design.TablixHierarchy>(),
                    new ReflectiveJsonConverter<Design.TablixCell>(),
                    new ReflectiveJsonConverter<Design.TablixRow>(),
                    new ReflectiveJsonConverter<Design.TablixBody>(),
                    new ReflectiveJsonConverter<Design.SortExpression>(),
                    new ReflectiveJsonConverter<Design.Group>(),
                    new ReflectiveJsonConverter<Design.DVBar>(),
                    new ReflectiveJsonConverter<Design.DVGlobalLegend>(),
                    new ReflectiveJsonConverter<Design.DVAxis>(),
                    new ReflectiveJsonConverter<Design.DVLegend>(),
                    new ReflectiveJsonConverter<Design.DVPlotArea>(),
                    new ReflectiveJsonConverter<Design.DVSubfield>(),
                    new ReflectiveJsonConverter<Design.DVEncodingField>(),
                    new ReflectiveJsonConverter<Design.DVAggregateEncoding>(),
                    new ReflectiveJsonConverter<Design.DVDetailEncoding>(),
                    new ReflectiveJsonConverter<Design.DVCategoryEncoding>(),
                    new ReflectiveJsonConverter<Design.DVValueAggregateEncoding>(),
                    new ReflectiveJsonConverter<Design.DVPlotEncodings>(),
                    new ReflectiveJsonConverter<Design.DVTextConfig>(),
                    new ReflectiveJsonConverter<Design.DVTooltipConfig>(),
                    new ReflectiveJsonConverter<Design.DVLineStyle>(),
                    new ReflectiveJsonConverter<Design.DVPlotConfig>(),
                    new ReflectiveJsonConverter<Design.DVPlot>(),
                    new ReflectiveJsonConverter<Design.DVHeaderFooter>(),
                    new ReflectiveJsonConverter<Design.Section>(),
                    new ReflectiveJsonConverter<Design.Page>(),
                    new ReflectiveJsonConverter<Design.Query>(),
                    new ReflectiveJsonConverter<Design.Report>(),
                    new ReflectiveJsonConverter<Design.Layer>(),
                    new ReflectiveJsonConverter<Design.DocumentMap>(),
                    new ReflectiveJsonConverter<Design.FixedPageItem>(),
                    new ReflectiveJsonConverter<Design.TableCell>(),
                    new ReflectiveJsonConverter<Design.TableRow>(),
                    new ReflectiveJsonConverter<Design.TableColumn>(),
                    new ReflectiveJsonConverter<Design.TableHeader>(),
                    new ReflectiveJsonConverter<Design.TableFooter>(),
                    new ReflectiveJsonConverter<Design.TableDetails>(),
                    new ReflectiveJsonConverter<Design.TableGroup>(),
                    new ReflectiveJsonConverter<Design.Code49Options>(),
                    new ReflectiveJsonConverter<Design.DataMatrixOptions>(),
                    new ReflectiveJsonConverter<Design.Ean128Fnc1Options>(),
                    new ReflectiveJsonConverter<Design.GS1CompositeOptions>(),
                    new ReflectiveJsonConverter<Design.MaxiCodeOptions>(),
                    new ReflectiveJsonConverter<Design.MicroPDF417Options>(),
                    new ReflectiveJsonConverter<Design.MicroQRCodeOptions>(),
                    new ReflectiveJsonConverter<Design.Pdf417Options>(),
                    new ReflectiveJsonConverter<Design.QRCodeOptions>(),
                    new ReflectiveJsonConverter<Design.AztecOptions>(),
                    new ReflectiveJsonConverter<Design.QuietZone>(),
                    new ReflectiveJsonConverter<Design.RssExpandedStacked>(),
                    new ReflectiveJsonConverter<Design.SupplementOptions>(),
                    new ReflectiveJsonConverter<Design.TableOfContentsLevel>(),
                    new ReflectiveJsonConverter<Design.Point>(),
                    new ReflectiveJsonConverter<Design.Action>(),
                    new ReflectiveJsonConverter<Design.Drillthrough>(),
                    new ReflectiveJsonConverter<Design.Parameter>(),
                    new ReflectiveJsonConverter<Design.LocalizationResource>(),
                    new ReflectiveJsonConverter<Design.LocalizationItem>(),
                    new ReflectiveJsonConverter<Design.BandedListBand>(),
                    new ReflectiveJsonConverter<Design.BandedListGroup>(),
                }
            };
        }
    }
}
