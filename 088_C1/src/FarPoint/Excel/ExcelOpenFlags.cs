using System;

namespace FarPoint.Excel
{
    /// <summary>How RalraNo.OpenExcel reads a workbook (callers pass numbers; the grid reads values alone).</summary>
    [Flags]
    public enum ExcelOpenFlags
    {
        NoFlagsSet = 0,
    }
}
