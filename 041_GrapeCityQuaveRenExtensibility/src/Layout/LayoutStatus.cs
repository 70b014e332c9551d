using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Flags that denote layout stages.
    /// </summary>
    [Flags]
    public enum LayoutStatus : byte
    {
        /// <summary>
        /// Undefined layout status.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Layout can continue and no content was placed on the page.
        /// </summary>
        /// <remarks>
        /// Handle this until some content is placed eventually. Example of this status is empty list group before NoRows.
        /// </remarks>
        NoContent = 0x01,
        /// <summary>
        /// Layout can continue and some content was placed on the page.
        /// </summary>
        /// <remarks>
        /// Not necessary multi-page layout. Example of this status is single page multi-column report.
        /// </remarks>
        SomeContent = 0x02,
        /// <summary>
        /// Layout is complete.
        /// </summary>
        Complete = 0x04,
        /// <summary>
        /// Layout is incomplete horizontally.
        /// </summary>
        ContinueHorizontally = 1 << 4,
        /// <summary>
        /// Layout is incomplete vertically.
        /// </summary>
        ContinueVertically = 1 << 5,
        /// <summary>
        /// Page break was forced.
        /// </summary>
        /// <remarks>
        /// Page break means a new physical page for classic report or a new logical page for multi-column report or a new group for fixed page report.
        /// </remarks>
        ForcedVerticalPageBreak = 1 << 6
    }
}
