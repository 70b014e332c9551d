namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    ///  For altering videoPhysicalRectangle.Size, if any.
    ///  Effectively implements align (where there is spare space) and centre (where there isn't).
    /// </summary>
    public enum Position : byte
    {
        /// <summary>
        /// Default functionality.
        /// </summary>
        Auto,

        /// <summary>
        /// Align to Top.
        /// </summary>
        Top,

        /// <summary>
        /// Align Top Left.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Align Top Right.
        /// </summary>
        TopRight,

        /// <summary>
        /// Align to Left.
        /// </summary>
        Left,

        /// <summary>
        /// Centre (no spare space).
        /// </summary>
        Center,

        /// <summary>
        /// Align to Right.
        /// </summary>
        Right,

        /// <summary>
        /// Align Bottom Left.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Align to Bottom.
        /// </summary>
        Bottom,

        /// <summary>
        /// Align Bottom Right.
        /// </summary>
        BottomRight
    }
}
