/*
 * Reference kinds; Signal is 0 and MultiRange is implicitly 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ReferenceKind
    {
        Signal,
        Range = 1,
        MultiRange,
    }
}
