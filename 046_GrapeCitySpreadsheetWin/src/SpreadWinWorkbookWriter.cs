/*
 * Moves the workbook part's first relationship index past the relationships held by document
 * caching. Before the base writer saves, the export context is asked to compute that start index.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.Win
{
    class SpreadWinWorkbookWriter : WorkbookWriter
    {
        internal override int GetStartRelationshipIndex(Workbook workbook)
        {
            // part offset
            var offset = base.GetStartRelationshipIndex(workbook);
            var wb = workbook as SpreadWorkbook;
            // Added only for a SpreadWorkbook that has caching on and a cache object; e.g. a base
            // of 1 plus a startRelationIndex of 4 gives 5.
            if (wb != null && wb.isDocumentCaching && wb.documentCaching != null)
            {
                offset += wb.documentCaching.startRelationIndex;
            }
            return offset;
        }

        public override void Save(Workbook workbook, PackagePart packagePart, ExportContext context)
        {
            (context as SpreadWinBaseExportContext).CalculateStartRelationIndex();
            base.Save(workbook, packagePart, context);
        }
    }
}
