namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Enumeration of standart mouse buttons.
    /// </summary>
    public enum MouseButton
    {
        /// <summary>
        /// Values start at 1.
        /// </summary>
        Left=1,
        Right=2,
        Center=3
    }
}
