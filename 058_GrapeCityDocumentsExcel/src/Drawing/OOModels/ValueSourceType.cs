/*
 * auto is 0 and the default; val is 4.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ValueSourceType
    {
        auto,
        cust,
        percent,
        pos,
        val
    }
}
