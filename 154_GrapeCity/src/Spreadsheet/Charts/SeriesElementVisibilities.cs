using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// The parts of a box and whisker series that are shown (the visibility attributes of a
    /// chartex series layout). MeanMarker | Outliers (20) is Excel's default.
    /// </summary>
    [Flags]
    public enum SeriesElementVisibilities
    {
        None = 0,
        ConnectorLines = 1,
        MeanLine = 2,
        MeanMarker = 4,
        NonOutliers = 8,
        Outliers = 16
    }
}
