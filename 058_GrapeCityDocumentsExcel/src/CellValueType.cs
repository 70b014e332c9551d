/*
 * Kinds of stored cell value, with Empty (0) as the default.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal enum CellValueType
    {
        Empty,
        Int32,
        Boolean,
        DateTime,
        String,
        Double
    }
}
