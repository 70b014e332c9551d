/*
 * major is 0, minor 1 and none 2, so none is not the default.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum GridlineType
    {
        major,
        minor,
        none
    }
}
