namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies how the quartiles of a box &amp; whisker series are calculated (the chartex
    /// quartileMethod attribute).
    /// </summary>
    public enum QuartileMethod
    {
        /// <summary>
        /// The median is left out of both halves when the quartiles are calculated ("exclusive").
        /// </summary>
        Exclusive,
        /// <summary>
        /// The median is part of both halves when the quartiles are calculated ("inclusive").
        /// </summary>
        Inclusive
    }
}
