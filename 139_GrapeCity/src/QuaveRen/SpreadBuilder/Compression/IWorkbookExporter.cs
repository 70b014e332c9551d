/*
 * Exports a SpreadBuilder workbook either to a path or into a given output stream.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IWorkbookExporter 
    {
        void Export(GrapeCity.SpreadBuilder.Workbook workbook, string path);
        void Export(GrapeCity.SpreadBuilder.Workbook workbook, System.IO.Stream outputStream);
    }
}
