/*
 * Tokenizer states with explicit values 0 to 11; TokenStart is 0, so a default value starts there,
 * and End is written in hex as 0xB.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    // Tokenize state
    internal enum TokenKind
    {
        TokenStart      = 0,
        CellReference   = 1,
        Name            = 2,
        Number          = 3,
        Logical         = 4,
        ErrorSymbol     = 5,
        String          = 6,
        StringName      = 7,
        WorkbookIndex   = 8,
        TableItem       = 9,
        Error           = 10,
        End             = 0xB,
    }
}
