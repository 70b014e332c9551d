/*
 * Reads a Report by deserializing the JSON design report and converting it with ReportConverter2,
 * and writes by converting back before serializing.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ReportJsonConverter : JsonConverter<Report>
	{
		public override Report Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var report = JsonSerializer.Deserialize<GrapeCity.QuaveRen.Rdl.Json.Design.Report>(ref reader, options);
			return ReportConverter2.ConvertReport(report);
		}

		public override void Write(Utf8JsonWriter writer, Report value, JsonSerializerOptions options)
		{
			var report = ReportConverter2.ConvertReport(value);
			// Serializing by the result's runtime type writes the members of a derived design
			// class too.
			JsonSerializer.Serialize(writer, report, report.GetType(), options);
		}
	}
}
