using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// The ActionType enumeration contains a member for every type of action a
    /// report element can have. The ActionType of a ReportItem can be accessed
    /// programmatically with the Action member of the element. Additional information
    /// about the Action will be found inside the Action object itself.     
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// No action defined or action to be taken cannot be determined .
        /// </summary>
        None = 0,

        /// <summary>
        /// Action type linking to a webpage
        /// </summary>
        HyperLink = 1,

        /// <summary>
        /// Action type linking to a report
        /// </summary>
        DrillThrough = 2,

        /// <summary>
        /// Action type linking to a specific position in a report
        /// </summary>
        BookmarkLink = 3,
    }

    /// <summary>
    /// This enum defines constants defining the type of change in the report item..
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Change doesn't affect the document
        /// </summary>
        None,
        /// <summary>
        /// Value of the report item changed, document should be repainted
        /// </summary>
        Repaint,
        /// <summary>
        /// Style of the report item changed, document should be rebuild
        /// </summary>
        Relayout,
        /// <summary>
        /// Expression of the report item changed,
        /// document should be re-processed and rebuilt
        /// </summary>
        Reprocess,

        /// <summary>
        /// Report item action was added or deleted.
        /// </summary>
        Action
    }
}
