namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Holds the information for a report parameter.
    /// </summary>
    public class ReportParameterInfo<T>
    {
        /// <summary>
        /// Returns the label object for the report parameter.
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Returns the value for the report parameter.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Creates a new report parameter instance.
        /// </summary>
        /// <param name="label">The label object for the report parameter.</param>
        /// <param name="value">The value for the report parameter.</param>
        public ReportParameterInfo(string label, T value)
        {
            this.Label = label;
            this.Value = value;
        }
    }
}
