/*
 * cust is 0 and the default, fixedVal is 1, and stdErr is 4.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ErrorBarAmountType
    {
        cust,
        fixedVal,
        percentage,
        stdDev,
        stdErr
    }
}
