/*
 * Formula text flavors, general, file and JSON, which ExpressionBase.Format reports.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum FormulaFormat
    {
        General,
        File,
        Json,
    }
}
