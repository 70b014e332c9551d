/*
 * Writes a chart's extended-chart part as a cx:chartSpace root that declares the a and r prefixes,
 * while the chart's own export fills the body under the cx prefix. Save starts relationship
 * numbering at 1 and hands off to SaveInternal, which takes rId by reference so the export can
 * advance it.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    sealed class ChartExWriter : PackagePartWriter<ChartObjectEx>
    {
        internal void SaveInternal(ChartObjectEx chartObject, PackagePart packagePart, ExportContext context, ref int rId)
        {
            using (var writer = GetWriter(packagePart))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("cx", "chartSpace", "http://schemas.microsoft.com/office/drawing/2014/chartex");
                writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                // The chart's parent must be a GraphicFrame, or this cast throws; the frame is
                // handed to the export.
                var frame = (GraphicFrame)chartObject._parent;
                chartObject.Export(writer, packagePart, context, frame, ref rId, "cx");
                writer.WriteEndElement();
            }
        }

        public override void Save(ChartObjectEx chartObject, PackagePart packagePart, ExportContext context)
        {
            int rId = 1;
            SaveInternal(chartObject, packagePart, context, ref rId);
        }
    }
}
