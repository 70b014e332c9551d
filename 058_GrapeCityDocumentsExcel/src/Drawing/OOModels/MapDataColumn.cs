/*
 * cat is 0 and the default, colorStr is 1, and entityId is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum MapDataColumn
    {
        cat,
        colorStr,
        entityId
    }
}
