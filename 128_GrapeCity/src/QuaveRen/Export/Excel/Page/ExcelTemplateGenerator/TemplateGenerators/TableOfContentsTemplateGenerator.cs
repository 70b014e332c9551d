/*
 * Keeps a table of contents out of the Excel template: it writes nothing, returns null instead of
 * a region, contributes no edge coordinates, and reports its region as column 0, row 0.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal sealed class TableOfContentsTemplateGenerator : ReportItemTemplateGenerator
    {
        public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplateGeneratorContext context)
        {
            return null;
        }

        public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
        {
            return Enumerable.Empty<float>();
        }

        public override IEnumerable<float> GetVerticalCoordinates(ReportItem item)
        {
            return Enumerable.Empty<float>();
        }

        public override ItemRegion GetItemRegion(ReportItem item, TemplateGeneratorContext context)
        {
            return new ItemRegion(item, new Region(0, 0));
        }
    }
}
