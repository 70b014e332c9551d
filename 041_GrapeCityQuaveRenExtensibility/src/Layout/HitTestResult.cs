namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Values for result of hit test action
    /// </summary>
    public enum HitTestResult
    {
        /// <summary>
        /// Pointer is on non-interactive area.
        /// </summary>
        NoWhere = 0,
        /// <summary>
        /// Pointer is on interactive only area.
        /// </summary>
        InteractiveArea = 1,
        /// <summary>
        /// Pointer is on non-interactive only area.
        /// </summary>
        NonIteractiveArea = 2,
        /// <summary>
        /// Pointer is on tooltip area.
        /// </summary>
        TooltipArea = 3,
        /// <summary>
        /// Pointer is on tooltip area and interactive only area.
        /// </summary>
        TooltipInteractiveArea = 4
    }
}
