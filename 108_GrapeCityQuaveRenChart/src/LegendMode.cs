namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Chooses what each legend entry stands for.
    /// </summary>
    public enum LegendMode
    {
        /// <summary>
        /// Legends for Series - for Non-Xy charts. Scatter points for Xy charts.
        /// </summary>
        Auto,

        /// <summary>
        /// One Legend for each series
        /// </summary>
        Series,

        /// <summary>
        /// If series is of type Points (non xy) then for every it's point there will be a separate legend
        /// </summary>
        Points,
    }
}
