/*
 * Scope values under [Flags]; Text, 3, carries both the Function and Sheet bits, so a
 * HasFlag(Sheet) test is also true for Text.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    // Reference Parser Context
    [Flags]
    internal enum NameScope
    {
        General     = 0,
        Function    = 1,
        Sheet       = 2,
        Text    = 3,
    }
}
