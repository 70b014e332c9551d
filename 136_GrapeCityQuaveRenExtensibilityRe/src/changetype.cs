namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using System;

    /// <summary>
    /// Defines type of refresh caused by changes in IReportItem.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Values rise with the amount of work the change forces.
        /// </summary>
        None = 0,
        Repaint = 1,
        Relayout = 2,
        Reprocess = 3,
        Action = 4,
    }
}
