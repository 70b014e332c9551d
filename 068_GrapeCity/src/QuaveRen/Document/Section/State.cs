namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Defines the state of the document.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// The document rendering is in progress.
        /// </summary>
        InProgress,
        /// <summary>
        /// The document is finished rendering.
        /// </summary>
        Finished
    }
}
