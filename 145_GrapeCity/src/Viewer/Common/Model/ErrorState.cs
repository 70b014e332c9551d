namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    ///   Represents a parameter error state.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        ///   No error.
        /// </summary>
        Ok,

        /// <summary>
        ///   Experssion parameter does not equal new value.
        /// </summary>
        ExpectValue,

        /// <summary>
        ///   Parameter value depends on other parameter value.
        /// </summary>
        HasOutstandingDependencies,

        /// <summary>
        ///   Other problem with value.
        /// </summary>
        ValidationFailed,

        /// <summary>
        ///   List of parameter values couldn't retrieved from server.
        /// </summary>
        DynamicValuesUnavailable,

        /// <summary>
        ///   Server couldn't retrieve a data in tmiout.
        /// </summary>
        Communicating
    }
}
