using System.Linq;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Specifies the order in which multiple columns are filled with data from the report.
    /// </summary>
    public enum ColumnDirection
    {
        /// <summary>
        /// Data is filled from the first column down to the bottom of the page and continues from the top of the page to the next column.
        /// </summary>
        DownAcross,
        /// <summary>
        /// Data is filled across the columns first and then continues down to the next row.
        /// </summary>
        AcrossDown,
    }
}
