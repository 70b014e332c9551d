namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Defines directions to anchor the arrow with in the <see cref="Annotation"/>. 
    /// </summary>
    public enum ArrowDirection
    {
        /// <summary>
        /// The arrow is shown at the right part of the <see cref="Annotation"/>.
        /// </summary>
        Left,
        /// <summary>
        /// The arrow is shown at the bottom part of the <see cref="Annotation"/>.
        /// </summary>
        Top,
        /// <summary>
        /// The arrow is shown at the left part of the <see cref="Annotation"/>.
        /// </summary>
        Right,
        /// <summary>
        /// The arrow is shown at the upper part of the <see cref="Annotation"/>.
        /// </summary>
        Bottom,
    }
}
