/*
 * Two part writers serialize a chart's style and its color style into their own package parts.
 * Each opens a writer on the part and casts the chart's parent to a GraphicFrame. It then leaves
 * the whole document, root included, to the style object's Export.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    sealed class ChartStyleWriter : PackagePartWriter<ChartObject>
    {

        public override void Save(ChartObject instance, PackagePart packagePart, ExportContext context)
        {
            using (var writer = GetWriter(packagePart))
            {
                var frame = (GraphicFrame)instance._parent;
                instance.Style.Export(writer, packagePart, context, frame);
            }
        }
    }
    sealed class ChartColorStyleWriter : PackagePartWriter<ChartObject>
    {
        public override void Save(ChartObject instance, PackagePart packagePart, ExportContext context)
        {
            using (var writer = GetWriter(packagePart))
            {
                var frame = (GraphicFrame)instance._parent;
                instance.ColorStyle.Export(writer, packagePart, context, frame);
            }
        }
    }
}
