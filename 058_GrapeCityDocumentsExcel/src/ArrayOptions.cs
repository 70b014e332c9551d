/*
 * Array access modes; SequentialZOrder is an alias of Default, so both have the value 0.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ArrayOptions
    {
        Default,
        SequentialZOrder = Default,
        RandomAccess,
    }
}
