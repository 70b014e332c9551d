namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents section of composite layout.
    /// </summary>
    public interface ICompositeLayoutRange : IContentRange
    {
        /// <summary>
        /// Start page number.
        /// </summary>
        int StartPosition { get; set; }

        /// <summary>
        /// End page number.
        /// </summary>
        int EndPosition { get; set; }
        
        /// <summary>
        /// Horizontal offset for subsequent contents.
        /// </summary>
        float HorizontalOffset { get; set; }

        /// <summary>
        /// Vertical offset for subsequent contents.
        /// </summary>
        float VerticalOffset { get; set; }
        
        /// <summary>
        /// Vertical start position.
        /// </summary>
        float VerticalShift { get; set; }
    }
}
