/*
 * Value kinds 0 to 5; Number is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    internal enum ValueKind
    {
        Number = 0,
        String = 1,
        Bool = 2,
        Formula = 3,
        Error = 4,
        Object = 5,
    }
}
