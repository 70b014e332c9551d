using System;

namespace FarPoint.Excel
{
    /// <summary>How RalraNo.SaveExcel writes a workbook.</summary>
    [Flags]
    public enum ExcelSaveFlags
    {
        NoFlagsSet = 0,
        /// <summary>Rows that a filter hides are written too.</summary>
        SaveAsFiltered = 1,
        /// <summary>All sheets go into one file.</summary>
        SaveAsOneFile = 2,
        /// <summary>An .xlsx (Office Open XML) workbook instead of the .xls (BIFF) format.</summary>
        UseOOXMLFormat = 4,
    }
}
