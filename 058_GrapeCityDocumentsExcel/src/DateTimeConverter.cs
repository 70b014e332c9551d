using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Internal use only. Methods to convert between <see cref="System.DateTime"/> and serial number used by XLSX and XLS.
    /// </summary>
    [Obsolete("Internal use only. ")]
    public static class DateTimeConverter
    {
        /// <summary>
        /// Internal use only. Use <see cref="DateTime.ToOADate"/> instead.
        /// </summary>
        [Obsolete("Internal use only. Use DateTime.ToOADate instead.")]
        public static double ToOADate(DateTime date)
        {
            // Converts a date to the spreadsheet serial number used by XLSX and XLS.
            return DateSerial.DateTimeToSerial(date);
        }

        /// <summary>
        /// Internal use only. Use <see cref="DateTime.FromOADate"/> instead.
        /// </summary>
        [Obsolete("Internal use only. Use DateTime.FromOADate instead.")]
        public static DateTime FromOADate(double value)
        {
            // Converts a spreadsheet serial number back to a date.
            return DateSerial.SerialToDateTime(value);
        }
    }
}
