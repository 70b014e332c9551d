/*
 * Lists the export formats; None is the last member, after Xml.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ExportType
    {
        Image,
        Pdf,
        Html,
        Word,
        Xls,
        Xml,
        None
    }
}
