/*
 * Byte-sized parsed token kinds, numbered 0 to 12; Number is 0 and so the default.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal enum ParsedTokenKind : byte
    {
        Number,
        String,
        StringName,
        Reference,
        Name,
        Add,
        Sub,
        Mul,
        Div,
        Colon,
        Space,
        Function,
        Parenthesis,
    }
}
