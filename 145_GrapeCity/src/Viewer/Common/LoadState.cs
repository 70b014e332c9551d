namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Enumeration of document load states.
    /// </summary>
    public enum LoadState
    {
        /// <summary>
        /// Initial state, no load request sent yet.
        /// </summary>
        NotStarted = 0,
        /// <summary>
        /// Load request has been initiated.
        /// </summary>
        InProgress = 1,
        /// <summary>
        /// Load request has been serviced, the loaded object bound.
        /// </summary>
        Completed = 2,
        /// <summary>
        /// Load in progress, user requested cancellation on UI interactise.
        /// </summary>
        Cancelling = 3,
        /// <summary>
        /// Load operation cancelled.
        /// </summary>
        Cancelled = 4,
        /// <summary>
        /// Load attempt failed.
        /// </summary>
        Error = 5
    }
}
