/*
 * The six comparison operators, EqualsTo through LessThanOrEqualsTo, with the values 0 to 5.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CompareOp
    {
        EqualsTo,
        NotEqualsTo,
        GreaterThan,
        GreaterThanOrEqualsTo,
        LessThan,
        LessThanOrEqualsTo,
    }
}
