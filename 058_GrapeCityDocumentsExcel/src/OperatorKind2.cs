/*
 * Operator codes 0 to 18 in the same order as BinaryOperatorKind, but int-sized rather than
 * byte-sized.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal enum OperatorKind2
    {
        None,
        Add,
        Sub,
        Mul,
        Div,
        Exp,
        Per,
        Concat,
        Range,
        Union,
        Intersect,
        DynamicRange,
        Single,
        EqualTo,
        NotEqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualto,
    }
}
