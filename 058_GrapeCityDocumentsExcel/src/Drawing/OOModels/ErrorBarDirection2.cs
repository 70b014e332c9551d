/*
 * both is 0 and the default; minus is 1 and plus is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ErrorBarDirection2
    {
        both,
        minus,
        plus
    }
}
