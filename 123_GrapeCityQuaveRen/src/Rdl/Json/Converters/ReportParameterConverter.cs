/*
 * Links model report parameters to the design JSON shape. Reading deserializes a
 * Design.ReportParameter and maps it to the model; writing maps the model parameter and serializes
 * the result by its runtime type.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
    internal class ReportParameterConverter : JsonConverter<ReportParameter>
    {
        public override ReportParameter Read(ref Utf8JsonReader reader, System.Type typeToConvert, JsonSerializerOptions options)
        {
            return Mapper.ReportParameterMapper
                .ConvertReportParameter(JsonSerializer.Deserialize<Design.ReportParameter>(ref reader, options));
        }

        public override void Write(Utf8JsonWriter writer, ReportParameter value, JsonSerializerOptions options)
        {
            var converted = ReportParameterMapper.ConvertReportParameter(value);
            JsonSerializer.Serialize(writer: writer, value: converted, converted.GetType(), options);
        }
    }
}
