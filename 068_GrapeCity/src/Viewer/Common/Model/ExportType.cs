/*
 * Export formats with fixed values; Docx is 8, after None at 7.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ExportType
    {
        Csv = 0,
        Image = 1,
        Pdf = 2,
        Html = 3,
        Word = 4,
        Xls = 5,
        Xml = 6,
        None = 7,
        Docx = 8
    }
}
