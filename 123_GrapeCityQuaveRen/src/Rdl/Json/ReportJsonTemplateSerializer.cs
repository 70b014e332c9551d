using System.IO;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Rdl.Json
{
    /// <summary>
    /// Writes a report as one JSON document together with the subreports, theme and images it
    /// references (the template ReportJsonTemplateBuilder gathers), in ReportJsonSerializer's shape.
    /// </summary>
    public static class ReportJsonTemplateSerializer
    {
        public static void Save(PageReport report, Stream output)
        {
            var template = ReportJsonTemplateBuilder.BuildReportTemplate(report.Report, report.ResourceLocator);
            using (var textWriter = new StreamWriter(output))
            {
                textWriter.Write(JsonSerializer.Serialize(template, ReportJsonSerializer.GetSerializerOptions()));
            }
        }
    }
}
