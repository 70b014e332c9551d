namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Specifies the type of relayout that needs to be performed on the report
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,
        /// <summary>
        /// Calls repaint.
        /// </summary>
        Repaint = 1,
        /// <summary>
        /// Calls relayout.
        /// </summary>
        Relayout = 2,
        /// <summary>
        /// Reparse.
        /// </summary>
        Reprocess = 3,
        /// <summary>
        /// Calls action.
        /// </summary>
        Action = 4,
    }
}
