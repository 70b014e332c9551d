namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Unknown is zero, so a default-initialized value means no recognized graphic type.
    /// </summary>
    internal enum SbixTag
    {
        Unknown,
        jpg, // synthetic: to jpeg
        png,
        tiff,
        /// <summary>
        /// A dupe entry carries no image of its own.
        /// </summary>
        dupe, // synthetic: copy from the other glyph,
        // Other names of the members above, as their callers write them.
        unknown = Unknown,
    }
}
