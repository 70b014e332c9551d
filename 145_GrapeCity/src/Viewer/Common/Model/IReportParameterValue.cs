namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Interface of a value a parameter can accept.
    /// </summary>
    public interface IReportParameterValue
    {
        /// <summary>
        /// The index of the value in the list of available values for its parameter.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Non-machine-friendly display label for this value.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// This value.
        /// </summary>
        object Value { get; }
    }

}
