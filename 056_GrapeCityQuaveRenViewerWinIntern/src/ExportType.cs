/*
 * Enumerates the export formats the viewer can target, with None meaning no format.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    internal enum ExportType
    {
        Rdf,
        Image,
        Pdf,
        Html,
        Word,
        Xls,
        Xml,
        Csv,
        Json,
        None,
    }
}
