/*
 * Converts model ReportParameter values through the JSON design ReportParameter class. Reads
 * deserialize the design class and map it with ReportParameterMapper; writes map the other way and
 * serialize the result.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using ReportParameter = GrapeCity.QuaveRen.Rdl.Json.Design.ReportParameter;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ReportParameterJsonConverter : JsonConverter<GrapeCity.QuaveRen.PageReportModel.ReportParameter>
	{
		public override GrapeCity.QuaveRen.PageReportModel.ReportParameter Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var param = JsonSerializer.Deserialize<ReportParameter>(ref reader, options);
			return ReportParameterMapper.ConvertReportParameter(param);
		}

		public override void Write(Utf8JsonWriter writer, GrapeCity.QuaveRen.PageReportModel.ReportParameter value, JsonSerializerOptions options)
		{
			var param = ReportParameterMapper.ConvertReportParameter(value);
			// Passing the runtime type makes the serializer write all members of whatever class
			// the mapper returns.
			JsonSerializer.Serialize(writer, param, param.GetType(), options);
		}
	}
}
