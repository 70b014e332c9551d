/*
 * Two-way cell content kind: Value is 0 (the default) and Formula is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CellContentKind
    {
        Value,
        Formula = 1,
    }
}
