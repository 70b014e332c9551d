/*
 * Byte-sized operator codes numbered 0 to 18; FormulaTokenType2 lists the same operators in this
 * order at 8 to 25, so token minus 7 gives this value.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal enum BinaryOperatorKind : byte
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
        GreaterThanOrEqualTo,
    }
}
