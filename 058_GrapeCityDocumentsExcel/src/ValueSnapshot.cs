/*
 * Sequential layout keeps the fields in declared order: type flags, then cell value, then number.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.Excel
{
    // Shared between FormulaParser and FormatResult
    [StructLayout(LayoutKind.Sequential)]
    internal struct ValueSnapshot
    {
        public ValueTypeFlags Type;
        public CellValue4 Value;
        public double Number;
    }
}
