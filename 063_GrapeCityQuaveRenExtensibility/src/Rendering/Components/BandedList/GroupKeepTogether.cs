namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
    /// <summary>
    /// Specifies the conditions when the group must be kept together.
    /// </summary>
    public enum GroupKeepTogether
    {
        /// <summary>
        /// Group is not kept together.
        /// </summary>
        None,
        /// <summary>
        /// Group is always kept together.
        /// </summary>
        All,
        /// <summary>
        /// Only first detail is kept with group header.
        /// </summary>
        FirstDetail,
        /// <summary>
        /// Only last detail is kept with group footer.
        /// </summary>
        LastDetail
    }
}
