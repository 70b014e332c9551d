/*
 * Bit flags, stored in one byte, choosing which parts of a structured table reference apply.
 */
using System;

namespace GrapeCity.CalcEngine
{
    [Flags]
    internal enum StructuredItemSpecifiers_ : byte
    {
        Default = 0,
        /// <summary>
        /// Equals 142 (4|2|8|128), so ThisRow and RowHeaders stay unset.
        /// </summary>
        All = (StructuredItemSpecifiers_.Data | StructuredItemSpecifiers_.Headers | StructuredItemSpecifiers_.Totals | 128),
        Data = 4,
        Headers = 2,
        Totals = 8,
        ThisRow = 16,        
        RowHeaders = 32,
    }
}
