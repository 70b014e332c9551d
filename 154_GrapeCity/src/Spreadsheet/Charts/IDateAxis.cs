using GrapeCity.Spreadsheet.API.Charts;
namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the DateAxis. This class is not available.
    /// </summary>
    internal interface IDateAxis
    {
        /// <summary>
        /// Read-only. The unit and limit properties below are settable.
        /// </summary>
        bool IsAutoUnits { get; }

        double MajorUnit { get; set; }

        double MinorUnit { get; set; }

        double Min { get; set; }

        double Max { get; set; }

        TimeUnit MajorTimeUnit { get; set; }

        TimeUnit MinorTimeUnit { get; set; }

        TimeUnit BaseTimeUnit { get; set; }
    }
}
