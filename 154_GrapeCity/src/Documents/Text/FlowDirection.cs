namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the flow direction of text.
    /// </summary>
    public enum FlowDirection
    {
        /// <summary>
        /// Lines are horizontal, and flow from top to bottom.
        /// </summary>
        HorizontalTopToBottom,

        /// <summary>
        /// Lines are vertical, and flow from right to left. Sideways glyph runs are rotated 90 degrees clockwise, and runs of 2-3 digits are combined horizontally in the upright orientation.
        /// </summary>
        VerticalRightToLeft,
        /// <summary>
        /// Lines are vertical, and flow from left to right. Sideways glyph runs are rotated 90 degrees clockwise, and runs of 2-3 digits are combined horizontally in the upright orientation.
        /// </summary>
        VerticalLeftToRight,
    }
}
