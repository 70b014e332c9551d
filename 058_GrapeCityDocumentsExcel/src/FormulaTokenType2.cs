/*
 * Formula token kinds with explicit values 0 to 36, so each number stays fixed even if members are
 * moved.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    // Token type
    internal enum FormulaTokenType2
    {
        /// <summary>
        /// Eof is 0 and therefore the default value.
        /// </summary>
        Eof             = 0,
        Number          = 1,
        Text            = 2,
        Logical         = 3,
        Error           = 4,
        TextName        = 5,
        Reference       = 6,
        Name            = 7,
        /// <summary>
        /// Add through GreaterThanOrEqualto (8 to 25) follow the order of BinaryOperatorKind and
        /// OperatorKind2, offset by 7: Sub, 9 here, is 2 there.
        /// </summary>
        Add             = 8,
        Sub             = 9,
        Mul             = 10,
        Div             = 11,
        Exp             = 12,
        Per             = 13,
        Concat          = 14,
        Range           = 15,
        Union           = 16,
        Intersect       = 17,
        DynamicRange    = 18,
        Single          = 19,
        EqualTo         = 20,
        NotEqualTo      = 21,
        LessThan        = 22,
        LessThanOrEqualTo = 23,
        GreaterThan     = 24,
        GreaterThanOrEqualto = 25,
        Comma           = 26,
        Semicolon       = 27,
        /// <summary>
        /// The bracket pairs sit on consecutive values with the left one even: LeftParenthesis 28
        /// and RightParenthesis 29, through LeftBrace 32 and RightBrace 33.
        /// </summary>
        LeftParenthesis = 28,
        RightParenthesis = 29,
        LeftBracket     = 30,
        RightBracket    = 31,
        LeftBrace       = 32,
        RightBrace      = 33,
        WorkbookIndex = 34,
        WorkbookIndexOrTableColumn = 35,
        TableItem = 36,
    }
}
