namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Whether item labels repeat on every row. DoNotRepeatLabels is 0 and so is the value a new
    /// variable holds by default.
    /// </summary>
    public enum PivotFieldRepeatLabels
    {
        /// <summary>
        /// Do not repeat item labels.
        /// </summary>
        DoNotRepeatLabels,
        /// <summary>
        /// Items should repeat labels.
        /// </summary>
        RepeatLabels
    }
}
