/*
 * Gathers the page header, body and page footer items into one collection, in that order and
 * skipping absent sections. It hands them to the processor with an empty name prefix, starting at
 * row 1, column 1.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal sealed class ReportTemplateGenerator
	{
        public static void GenerateTemplate(Report report, TemplatePage page, TemplateGeneratorProcessor processor)
        {
            var items = new ReportItemCollection();
            if (report.PageHeader != null)
                items.AddRange(report.PageHeader.ReportItems);
            if (report.Body != null)
                items.AddRange(report.Body.ReportItems);
            if (report.PageFooter != null)
                items.AddRange(report.PageFooter.ReportItems);
            processor.GenerateTemplate(items, string.Empty, page, 1, 1);
        }
	}
}
