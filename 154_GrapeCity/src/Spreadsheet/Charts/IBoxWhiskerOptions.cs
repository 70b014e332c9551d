namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the box whisker options.
    /// </summary>
    public interface IBoxWhiskerOptions
    {
        /// <summary>
        /// Gets or sets the quartile calculation.
        /// </summary>
        QuartileMethod QuartileCalculation { get; set; }

        /// <summary>
        /// Gets or sets whether the box includes points plotted inside the box.
        /// </summary>
        bool ShowInnerPoints { get; set; }

        /// <summary>
        /// Gets or sets whether to display lines to highlight the mean for each data category.
        /// </summary>
        bool ShowMeanLine { get; set; }

        /// <summary>
        /// Gets or sets whether to display markers to highlight the mean for each data category.
        /// This member only applies to box &amp; whiskers.
        /// </summary>
        bool ShowMeanMarker { get; set; }

        /// <summary>
        /// Gets or sets whether to display markers to highlight the outliers in each data set.
        /// This member only applies to box &amp; whiskers.
        /// </summary>
        bool ShowOutlierPoints { get; set; }
    }
}
