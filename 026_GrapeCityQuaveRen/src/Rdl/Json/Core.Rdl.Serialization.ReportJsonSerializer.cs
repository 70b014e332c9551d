/*
 * Saves and loads a page report model as indented JSON through strings, files, streams and text
 * writers or readers. Every public Save, Load, Serialize and Deserialize method narrows down to
 * the internal TextWriter or TextReader overload. Each of those builds a new serializer from
 * CreateSerializer per call, so no serializer state is shared between calls. Each layer disposes
 * what it wraps, so a stream passed to Save or Load is closed when the call returns.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Themes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    public static class ReportJsonSerializer
    {
        public static string Serialize(PageReportModel.Report report)
        {
            // The text collects in the StringBuilder, which stays readable after Save has closed
            // the StringWriter around it.
            var sb = new System.Text.StringBuilder();
            using (TextWriter sw = new StringWriter(sb))
                Save(report, sw);

            return sb.ToString();
        }

        public static PageReportModel.Report Deserialize(string json)
        {
            using (var sr = new StringReader(json))
            {
                return Load(sr);
            }
        }

        public static void Save(PageReportModel.Report report, FileInfo file)
        {
            using (var stream = file.Create())
                Save(report, stream);
        }

        public static void Save(PageReportModel.Report report, Stream output)
        {
            // StreamWriter writes UTF-8 without a byte order mark by default and closes output
            // when it is disposed.
            using (var sw = new StreamWriter(output))
                Save(report, sw);
        }

        internal static void Save(PageReportModel.Report report, TextWriter textWriter)
        {
            // JsonTextWriter closes the underlying TextWriter on dispose by default, so the writer
            // handed in is closed after this call.
            using (var writer = new JsonTextWriter(textWriter) { Formatting = Formatting.Indented })
            {
                var serializer = CreateSerializer();
                serializer.Serialize(writer, report);
            }
        }

        public static PageReportModel.Report Load(FileInfo file)
        {
            using (var stream = file.OpenRead())
                return Load(stream);
        }

        public static PageReportModel.Report Load(Stream input)
        {
            using (var sr = new StreamReader(input))
                return Load(sr);
        }

        internal static PageReportModel.Report Load(TextReader textReader)
        {
            using (var reader = new JsonTextReader(textReader))
            {
                var serializer = CreateSerializer();
                return serializer.Deserialize<PageReportModel.Report>(reader);
            }
        }

        public static JsonSerializer CreateSerializer()
        {
            // Nulls are written out explicitly, and DateParseHandling.None keeps date-like strings
            // as plain strings instead of turning them into DateTime values while reading.
            var serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Include,
                ContractResolver = new RdlContractResolver(),
                DateParseHandling = DateParseHandling.None
            });
            // Json.NET uses the first converter in this list whose CanConvert accepts a type, so
            // the order decides which one wins when two accept the same type.
            serializer.Converters.Add(new StringEnumConverter());
            serializer.Converters.Add(new ExpressionInfoConverter());
            serializer.Converters.Add(new LengthConverter2());
            serializer.Converters.Add(new StyleConverter());
            serializer.Converters.Add(new ReportItemConverter());
            serializer.Converters.Add(new ReportJsonConverter());
            serializer.Converters.Add(new PageConverter());
            // IDataSet cannot be created directly, so this converter creates a DataSet and lets
            // Json.NET fill it from the JSON.
            serializer.Converters.Add(new InterfaceConverter<IDataSet>(() => new DataSet()));
            serializer.Converters.Add(new ReportParameterConverter());
            serializer.Converters.Add(new DataSetArrayConverter());
            serializer.Converters.Add(new VisibilityConverter());
            return serializer;
        }

        /// <summary>
        /// CustomCreationConverter only reads: it creates the object through Create, then populates
        /// it from the JSON, and it does not take part in writing.
        /// </summary>
        private sealed class InterfaceConverter<T> : CustomCreationConverter<T>
        {
            private readonly Func<T> _create;

            public InterfaceConverter(Func<T> create)
            {
                _create = create;
            }

            public override T Create(Type objectType) => _create();
        }
    }
}
